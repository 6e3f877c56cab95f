/*
 * UserCatData.size values (an int field): 0 normal (large), 1 small.
 */
public static class CatSizeType
{
    public const int Normal = 0;
    public const int Small = 1;
}

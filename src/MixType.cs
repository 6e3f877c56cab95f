/*
 * UserCatData.mix: 0 single, 1 paired for coupling, 2 a baby still growing.
 */
public enum MixType
{
    None = 0,
    Fusion = 1,
    Child = 2,
}

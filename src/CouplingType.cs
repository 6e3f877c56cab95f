/*
 * The same UserCatData.mix values as MixType, named from the pairing side.
 */
public enum CouplingType
{
    Single = (int)MixType.None,
    Couple = (int)MixType.Fusion,
}

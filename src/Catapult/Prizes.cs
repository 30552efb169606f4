namespace Catapult
{
    /// <summary>
    /// Kinds of lucky dip prize; LuckyDipScreen reads any type but Character as a tube.
    /// </summary>
    public enum Prizes
    {
        Character = 0,
        Tube
    }
}

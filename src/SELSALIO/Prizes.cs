namespace Catapult
{
    /// <summary>
    /// Kinds of lucky dip prize; LuckyDipScreen reads type 0 as a character, any other as a tube.
    /// </summary>
    public enum Prizes
    {
        Character = 0,
        Tube
    }
}

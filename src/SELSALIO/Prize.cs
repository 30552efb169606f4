namespace SELSALIO
{
    /// <summary>
    /// One lucky dip draw: the item's kind (Catapult.Prizes as int), its index into that kind's
    /// data list, its name, and whether it can be won and was new when drawn.
    /// </summary>
    public class Prize
    {
        public int type;
        public int index;
        public string name;
        public bool IsWinnable;
        public bool isNew;
    }
}

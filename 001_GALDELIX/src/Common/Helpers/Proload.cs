namespace GALDELIX.Common.Helpers
{
    /// <summary>
    /// Paging state: whether more can load and the offset to continue from.
    /// </summary>
    public sealed class Proload
    {
        public bool Can;
        public int Offset;
    }
}

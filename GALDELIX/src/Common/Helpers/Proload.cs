namespace GALDELIX.Common.Helpers
{
    /// <summary>
    /// Paging state: whether more can load and the offset to continue from.
    /// </summary>
    public sealed class Proload
    {
        public bool Can;
        public int Offset;
        /// <summary>
        /// The offset of the load now running; -1 while no load runs.
        /// </summary>
        public int Load_Id = -1;
        /// <summary>
        /// The kind of the load now running, handed on to whatever shows its result.
        /// </summary>
        public int Session;
        /// <summary>
        /// Whether the full list has been loaded; a search clears it.
        /// </summary>
        public bool Loaded;
    }
}

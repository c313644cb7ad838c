namespace GALDELIX.Common.Helpers
{
    /// <summary>
    /// Pairs a conversation id with its kind.
    /// </summary>
    public sealed class ConvId
    {
        public string Id { get; set; }
        public ConvType Type { get; set; }
    }
}

namespace GALDELIX.Common.Helpers
{
    /// <summary>
    /// Small helpers that belong to no one screen.
    /// </summary>
    public static class RandomThings
    {
        /// <summary>
        /// The Segoe UI Symbol glyph at the given code point, e.g. 57361 (0xE011) as text.
        /// </summary>
        public static string GetSegoeGlyph(int code)
        {
            return char.ConvertFromUtf32(code);
        }
    }
}

namespace GALDELIX.Interface.Messages
{
    /// <summary>
    /// Puts a conversation the messages page keeps in its cache back on the page.
    /// </summary>
    public static class CacheManager
    {
        /// <summary>
        /// Shows the cached copy of the page's conversation (MessagesOperations.LoadCache) and tells
        /// whether there was one; cur is then the number of rows it put back, top the offset older
        /// messages load from.
        /// </summary>
        public static bool ApplyCachedConversation(MessagesPage page, out int cur, out int top)
        {
            bool applied = MessagesOperations.LoadCache(page);
            cur = page.items_body.ItemsCollection.Count;
            top = page.proload_body.Offset;
            return applied;
        }
    }
}

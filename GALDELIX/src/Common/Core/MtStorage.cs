using Windows.Storage;

namespace GALDELIX.Common.Core
{
    /// <summary>
    /// Storage of the "mt" uploads (the uploader's transfer group when a request is not sent
    /// on its own).
    /// </summary>
    public static class MtStorage
    {
        /// <summary>
        /// A file handed on together with its size, so the size can be checked without asking
        /// the file's properties again.
        /// </summary>
        public class ProxiedFile
        {
            public StorageFile File { get; private set; }
            public ulong Size { get; private set; }

            public ProxiedFile(StorageFile file, ulong size)
            {
                File = file;
                Size = size;
            }
        }
    }
}

/*
 * Holds an index, an album as a string array with a count, and photos as string arrays.
 */
using System.Collections.Generic;

namespace GALDELIX.Common.Helpers
{
    public sealed class PhotoTag
    {
        public int Index;

        public string[] Album;
        public int AlbumCount;

        public List<string[]> Photos = new List<string[]>();
    }
}

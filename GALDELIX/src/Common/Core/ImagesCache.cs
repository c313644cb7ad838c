/*
 * Turns short image names or full URIs into BitmapImage objects and keeps one per URI in a static
 * dictionary for reuse; while App.IsSharing is set, it skips the cache and returns new images.
 */
using System;
using Windows.UI.Xaml.Media.Imaging;
using System.Collections.Generic;
using GALDELIX.Common.Controls;

namespace GALDELIX.Common.Core
{
    public static class ImagesCache
    {
        /// <summary>
        /// Empty
        /// </summary>
        public static BitmapImage Empty { get { return App.IsSharing ? new BitmapImage() : _empty; } }
        private static readonly Dictionary<string, BitmapImage> Cache = new Dictionary<string, BitmapImage>();
        private static readonly BitmapImage _empty = new BitmapImage();

        /// <summary>
        /// Get
        /// </summary>
        public static BitmapImage Get(string uri, bool reload = false)
        {
            if (uri == null)
                return Empty;

            // A name without '/' such as "flag" becomes "ms-appx:/Resources/Logos/flag.png"; a
            // name with '/' goes under Assets/Images/.
            if (!uri.Contains("://"))
                uri = "ms-appx:/" + (uri.Contains("/") ? "Assets/Images/" : "Resources/Logos/") + uri + ".png";

            if (!reload && !App.IsSharing && Cache.ContainsKey(uri))
                return Cache[uri];

            var bi = new BitmapImage(new Uri(uri));

            if (!App.IsSharing)
            {
                // Removing first lets a reload replace the entry, since Add throws on a duplicate
                // key.
                if (Cache.ContainsKey(uri))
                    Cache.Remove(uri);

                Cache.Add(uri, bi);

                // Rewritten local paths begin "ms-appx:/" with one slash, so they pass this test,
                // while URIs passed in with "://" do not.
                if (!uri.Contains("://"))
                    ImageRender.Go(bi);
            }

            return bi;
        }
    }
}

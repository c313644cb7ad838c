using GALDELIX.Common.Core;

namespace GALDELIX.Common.Helpers
{
    /// <summary>
    /// Reads the settings the app keeps across launches (StaticObjects.AppSet).
    /// </summary>
    public static class SettingsHelper
    {
        /// <summary>
        /// The key of the setting that keeps a search's results listed while a video plays (see
        /// VideosSearch.BoxOnTextChanged); unset means off.
        /// </summary>
        public const string StreamingSafeMode = "Settings_StreamingSafeMode";

        /// <summary>
        /// The stored value of the key, or value when none of type T is stored under it.
        /// </summary>
        public static T GetValueOrDefault<T>(string key, T value)
        {
            object stored;
            return StaticObjects.AppSet.TryGetValue(key, out stored) && stored is T ? (T)stored : value;
        }
    }
}

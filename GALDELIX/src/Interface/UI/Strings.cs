using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GALDELIX.Common.Core;

namespace GALDELIX.UI
{
    /// <summary>
    /// Texts of the interface's own search lists: the query as they match it and their labels.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// The name of the app's dictionary of styles, for ResourceDictionary.Get.
        /// </summary>
        public const string Styles = "Styles";

        /// <summary>
        /// The query as a search matches it against lower-cased names: trimmed, lower case, each
        /// run of white space made one space. "  Ivan   Pe " gives "ivan pe"; a blank box gives "".
        /// </summary>
        public static Task<string> FormatSearchQuery(string query)
        {
            return Task.FromResult(Regex.Replace(query, @"\s+", " ").Trim().ToLower());
        }

        /// <summary>
        /// The label of a search's result count, as in Localizations.
        /// </summary>
        public static string ResultSearch
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Результаты поиска";
                    case "en": return "Search results";
                    case "uk": return "Результати пошуку";
                    case "be": return "Вынікі пошуку";
                    default: return "";
                }
            }
        }
    }
}

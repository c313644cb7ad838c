/*
 * Keeps a per-page registry of popups that were open when added, so ChangeAll can open or close
 * every popup registered for one page at once.
 */
using System.Collections.Generic;
using System.Linq;
using GALDELIX.Common.Controls;

namespace GALDELIX.Common.Core
{
    public static class Overlays
    {
        /// <summary>
        /// Each page maps to its registered popups without duplicates, and a page key exists only
        /// while its list is non-empty.
        /// </summary>
        private static readonly Dictionary<AdvancedPage, List<AdvancedPopup>> List = new Dictionary<AdvancedPage, List<AdvancedPopup>>();

        public static void Add(AdvancedPage page, AdvancedPopup p)
        {
            if (page == null || !p.IsOpen)
                return;
            if (!List.Keys.Contains(page))
                List.Add(page, new List<AdvancedPopup> { p });
            else
            {
                if (List[page].Contains(p))
                    return;
                List[page].Add(p);
            }
        }

        public static void Remove(AdvancedPage page, AdvancedPopup p)
        {
            if (page == null || !List.Keys.Contains(page))
                return;
            // A page holding a single popup is dropped as a whole, so no empty list is left
            // behind.
            if (List[page].Count == 1)
                List.Remove(page);
            else
                List[page].Remove(p);
        }

        public static void ChangeAll(AdvancedPage page, bool result)
        {
            if (page == null || !List.Keys.Contains(page))
                return;
            for (var i = 0; i < List[page].Count; i++)
                List[page][i].IsOpen = result;
        }
    }
}

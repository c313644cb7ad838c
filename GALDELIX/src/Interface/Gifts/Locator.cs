using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Interface.Profile;

namespace GALDELIX.Interface.Gifts
{
    /// <summary>
    /// Finds the page of an owner by its id: a user's, or a community's ("-" before the id).
    /// </summary>
    public static class Locator
    {
        /// <summary>
        /// Opens the profile of the owner with this id. A page handed in is shown as that profile,
        /// as AdvancedFrame.Navigate takes it; with null a new one is made.
        /// </summary>
        public static void Show(string id, AdvancedPage page)
        {
            StaticObjects.RootFrame.Navigate(typeof(ProfilePage), id, page);
        }
    }
}

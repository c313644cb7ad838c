using System;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Services.Menu;

namespace GALDELIX.Interface.Messages
{
    /// <summary>
    /// Steps the messages page takes on arrival before its own work, and the frame it is shown in.
    /// </summary>
    public static class GeneralProperties
    {
        /// <summary>
        /// The app's frame, the one the pages are shown in.
        /// </summary>
        public static AdvancedFrame Frame
        {
            get { return StaticObjects.RootFrame; }
        }

        /// <summary>
        /// Waits, looking every step milliseconds, until the menu bar exists: the page's back
        /// button and its keys go through it.
        /// </summary>
        public static async Task GeneralInitialization(int step)
        {
            while (Bar.Current == null)
                await Task.Delay(step);
        }

        /// <summary>
        /// Gives the shown pages of this type the app's language (API.Lang), in which their
        /// dates and numbers are written.
        /// </summary>
        public static Task LanguageInitialization(Type page)
        {
            foreach (var description in StaticObjects.RootFrame.Pages.Where(p => p.Type == page && p.Page != null))
                description.Page.Language = API.Lang;
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// What the messages page shows of a conversation before its own data has come.
    /// </summary>
    public static class CoreTypes
    {
        public static class ConversationModelDefault
        {
            /// <summary>
            /// No title until the conversation's own is known.
            /// </summary>
            public static string Title
            {
                get { return ""; }
            }

            /// <summary>
            /// The placeholder picture of a user.
            /// </summary>
            public static string Photo
            {
                get { return "Holders/user100"; }
            }
        }
    }
}

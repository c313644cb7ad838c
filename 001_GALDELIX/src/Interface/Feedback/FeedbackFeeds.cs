using Bing.Maps;
using HockeyApp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel.DataTransfer;
using Windows.Data.Json;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using GALDELIX.Interface.Messages;
using GALDELIX.Interface.Profile;
using Windows.UI.Xaml.Navigation;
using GALDELIX.Common.Core.Structures;

namespace GALDELIX.Interface.Feedback
{
    /// <summary>
    /// Методы постройки элементов и раскладок
    /// </summary>
    public static class FeedbackFeeds
    {
        /// <summary>
        /// Opens the media viewer for a post owned by oid with the given id; comms is passed
        /// through as the comment count. Only the tag mode and topic-start flag vary per call.
        /// </summary>
        private static void AvasFeedPost(string tag_mode, string oid, string id, int comms, bool need_topic_start)
        {
            new MediaView.MediaViewPage().Show(
                                    oid, id, comms, null,
                                    tag_mode, null, null, need_topic_start,
                                    "unknown", false, true, "unknown");
        }

        /// <summary>
        /// Expects a Grid whose first child holds the item's contents; any other element type
        /// throws on the cast, and an empty Grid throws on the index. Collapsing only hides the
        /// child, it does not remove it.
        /// </summary>
        private static readonly Action<FrameworkElement> exiting = e =>
        {
            (((Grid)e).Children[0]).Visibility = Visibility.Collapsed;
        };
    }
}

using System.Collections.Generic;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using Newtonsoft.Json.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Interface.Videos
{
    /// <summary>
    /// The parts of the page that the search (VideosSearch.BoxOnTextChanged) reads and sets.
    /// </summary>
    public sealed partial class VideosPage
    {
        /// <summary>
        /// Set while a search request runs; a text or filter change meanwhile is dropped.
        /// </summary>
        public bool IsLoading;
        /// <summary>
        /// Set, like IsLoading, while a search runs.
        /// </summary>
        public bool paused;
        /// <summary>
        /// When set, the next search keeps its results in HistoryData instead of listing them,
        /// unless SettingsHelper.StreamingSafeMode is on; the search clears it.
        /// </summary>
        public bool played;
        /// <summary>
        /// The results the last search kept while played was set.
        /// </summary>
        public List<JArray> HistoryData;
        /// <summary>
        /// How many videos the last search found.
        /// </summary>
        public int NumberResults;
        /// <summary>
        /// The number of results beside the header while a search shows.
        /// </summary>
        public TextBlock txt_results;

        public TextBox searchBox => searcher.Box;

        /// <summary>
        /// Whose videos a search looks in: 0 all videos (on your own page), 1 your own videos
        /// only, else the id of the owner whose page this is.
        /// </summary>
        public int owner_id => uid == API.UserId ? 0 : int.Parse(uid);

        /// <summary>
        /// The owner's videos and albums, hidden while search results are listed.
        /// </summary>
        public ScrollViewer stream => viewer;

        /// <summary>
        /// The loading bar, hidden once a search's results are in.
        /// </summary>
        public ProgressBar stream_8 => progress_b;

        /// <summary>
        /// The list of the search results.
        /// </summary>
        public ItemsView VideoListView => list_search;

        /// <summary>
        /// The page's views taken as tabs, as the search reads them.
        /// </summary>
        public Tabs tabs => new Tabs(this);

        public sealed class Tabs
        {
            private readonly VideosPage page;

            internal Tabs(VideosPage page)
            {
                this.page = page;
            }

            /// <summary>
            /// 3 while the search results show, 0 while the owner's videos do.
            /// </summary>
            public int SelectedIndex => page.viewer_search.Visibility == Visibility.Visible ? 3 : 0;
        }
    }
}

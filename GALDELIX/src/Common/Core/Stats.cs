/*
 * Buffers usage events in static lists and turns them into one JSON array string for the
 * stats.trackEvents call. The track methods only append, except video_play, which also calls
 * ExpressSending at once. GetStats builds the array from all buffers and then empties them, so
 * each call drains what was recorded since the previous one.
 */
using System.Collections.Generic;
using System.Linq;
// ReSharper disable UnusedMember.Global

namespace GALDELIX.Common.Core
{
    public static class Stats
    {
        /// <summary>
        /// User and group ids are written into the JSON unquoted, while post and repost ids are
        /// wrapped in quotes.
        /// </summary>
        private static readonly List<string> base_open_user = new List<string>();
        private static readonly List<string> base_open_group = new List<string>();
        private static readonly List<string> base_view_post = new List<string>();
        private static readonly List<string> base_view_post_repost = new List<string>();
        /// <summary>
        /// The audio and video buffers hold finished JSON objects, one per play, not bare ids.
        /// </summary>
        private static readonly List<string> base_audio_play = new List<string>();
        private static readonly List<string> base_video_play = new List<string>();

        public static string GetStats()
        {
            // Objects are appended in a fixed order: open_user, open_group, each audio play, each
            // video play, then one view_post object. A comma goes before an object only when the
            // string already holds more than the opening bracket. With nothing buffered the result
            // is "[]".
            var return_var = "[";
            //base_open_user
            if (base_open_user.Count > 0)
            {
                var res_open_user = "{\"e\":\"open_user\",\"user_ids\":[" + base_open_user.Aggregate("", (current, s) => Functions.AddToPoint(current, s, ",")) + "]}";
                if (return_var != "[")
                    return_var += ",";
                return_var += res_open_user;
            }
            //base_open_group
            if (base_open_group.Count > 0)
            {
                var res_open_group = "{\"e\":\"open_group\",\"group_ids\":[" + base_open_group.Aggregate("", (current, s) => Functions.AddToPoint(current, s, ",")) + "]}";
                if (return_var != "[")
                    return_var += ",";
                return_var += res_open_group;
            }
            //base_audio_play
            foreach (var s in base_audio_play)
            {
                if (return_var != "[")
                    return_var += ",";
                return_var += s;
            }
            //base_video_play
            foreach (var s in base_video_play)
            {
                if (return_var != "[")
                    return_var += ",";
                return_var += s;
            }
            //base_view_post
            if (base_view_post.Count > 0 || base_view_post_repost.Count > 0)
            {
                var res_view_post = "{\"e\":\"view_post\"";
                var res_view_post_post = base_view_post.Aggregate("", (current, s) => Functions.AddToPoint(current, "\"" + s + "\"", ","));
                var res_view_post_repost = base_view_post_repost.Aggregate("", (current, s) => Functions.AddToPoint(current, "\"" + s + "\"", ","));
                // Each ids key is written only when its list is non-empty, so with only reposts
                // buffered the object reads {"e":"view_post","repost_ids":[...]}.
                if (res_view_post_post != "")
                    res_view_post += ",\"post_ids\":[" + res_view_post_post + "]";
                if (res_view_post_repost != "")
                    res_view_post += ",\"repost_ids\":[" + res_view_post_repost + "]";
                res_view_post += "}";
                if (return_var != "[")
                    return_var += ",";
                return_var += res_view_post;
            }
            return_var += "]";
            // Clearing happens after the string is built, so events recorded afterwards go into
            // the next call.
            base_open_user.Clear();
            base_open_group.Clear();
            base_view_post.Clear();
            base_view_post_repost.Clear();
            base_audio_play.Clear();
            base_video_play.Clear();
            return return_var;
        }

        public static void open_user(string user_id)
        {
            base_open_user.Add(user_id);
        }

        public static void open_group(string group_id)
        {
            base_open_group.Add(group_id);
        }

        public static void view_post(string post_id)
        {
            base_view_post.Add(post_id);
        }

        public static void view_post_repost(string repost_id)
        {
            base_view_post_repost.Add(repost_id);
        }

        public static void audio_play(string audio_id, string source)
        {
            base_audio_play.Add("{\"e\":\"audio_play\",\"audio_id\":\"" + audio_id + "\",\"source\":\"" + source + "\"}");
        }

        public static void video_play(string video_id, string quality, string position, string source)
        {
            base_video_play.Add("{\"e\":\"video_play\",\"video_id\":\"" + video_id + "\",\"quality\":\"" + quality + "\",\"position\":\"" + position + "\",\"source\":\"" + source + "\"}");
            // A video play sends the whole buffer right away, including events recorded by the
            // other methods.
            ExpressSending();
        }

        private static async void ExpressSending()
        {
            // Any exception is caught and ignored, so a failed send never reaches the caller of
            // video_play; GetStats has already emptied the buffers before the request is made.
            try
            {
                var stats = GetStats();
                // When nothing is buffered, the script only sets stat to an empty array instead of
                // calling trackEvents. Otherwise the JSON, passed through
                // Functions.PrepareForExecute, goes into a quoted events string. The reply is
                // discarded.
                var _ = await API.execute.run("var stat=" + (stats == "[]" ? "[]" : "API.stats.trackEvents({events:\"" + Functions.PrepareForExecute(stats) + "\"})") + ";return[stat];");
            }
            catch
                // ReSharper disable once EmptyGeneralCatchClause
            { }
        }
    }
}

/*
 * Wraps two board methods as thin async forwarders. Each one puts its string arguments into a
 * dictionary keyed by parameter name, awaits RunAsync with the dotted method name, and returns
 * that string result unchanged.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {    
        public static partial class board
        {
            public static async Task<string> deleteComment(string group_id, string topic_id, string comment_id)
            {
                return await RunAsync("board.deleteComment", new Dictionary<string, string>() { { "group_id", group_id }, { "topic_id", topic_id }, { "comment_id", comment_id } });
            }

            /// <summary>
            /// count, offset and extended are passed on as text, with no range or format check at
            /// this point.
            /// </summary>
            public static async Task<string> getTopics(string group_id, string count, string offset, string extended)
            {
                return await RunAsync("board.getTopics", new Dictionary<string, string>() { { "group_id", group_id }, { "count", count }, { "offset", offset }, { "extended", extended } });
            }
        }
    }
}

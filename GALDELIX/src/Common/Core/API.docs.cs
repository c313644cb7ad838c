/*
 * Exposes the docs methods in the same way. Each wrapper puts its string arguments into a fresh
 * dictionary under fixed key names, passes the dotted method name to RunAsync and awaits it. No
 * argument is validated, and null values are stored as they are, since Dictionary accepts null
 * values.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {
        public static class docs
        {
            public static async Task<string> add(string owner_id, string doc_id)
            {
                return await RunAsync("docs.add", new Dictionary<string, string>() { { "owner_id", owner_id }, { "doc_id", doc_id } });
            }

            public static async Task<string> delete(string owner_id, string doc_id)
            {
                return await RunAsync("docs.delete", new Dictionary<string, string>() { { "owner_id", owner_id }, { "doc_id", doc_id } });
            }

            /// <summary>
            /// The dictionary keys carry the meaning, so the argument order here does not matter
            /// once the entries are built.
            /// </summary>
            public static async Task<string> get(string count, string offset, string owner_id)
            {
                return await RunAsync("docs.get", new Dictionary<string, string>() { { "count", count }, { "offset", offset }, { "owner_id", owner_id } });
            }

            /// <summary>
            /// docs is sent as a single value, so combining several identifiers into this one
            /// string is up to the caller.
            /// </summary>
            public static async Task<string> getById(string docs)
            {
                return await RunAsync("docs.getById", new Dictionary<string, string>() { { "docs", docs } });
            }

            public static async Task<string> getUploadServer()
            {
                // An empty dictionary is passed rather than null, so RunAsync always gets a
                // collection even for a call with no parameters.
                return await RunAsync("docs.getUploadServer", new Dictionary<string, string>() {  });
            }

            public static async Task<string> getWallUploadServer(string group_id)
            {
                return await RunAsync("docs.getWallUploadServer", new Dictionary<string, string>() { { "group_id", group_id } });
            }

            /// <summary>
            /// file and title are sent as plain dictionary strings like every other argument, and
            /// no content is read or uploaded here.
            /// </summary>
            public static async Task<string> save(string file, string title)
            {
                return await RunAsync("docs.save", new Dictionary<string, string>() { { "file", file }, { "title", title } });
            }
        }
    }
}

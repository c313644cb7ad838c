/*
 * Forwards three execute methods to RunAsync. debug and getStats send empty parameter
 * dictionaries, and run sends one entry.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {
        public static partial class execute
        {
            public async static Task<string> debug()
            {
                return await RunAsync("execute.debug", new Dictionary<string, string>());
            }

            public async static Task<string> getStats()
            {
                return await RunAsync("execute.getStats", new Dictionary<string, string>());
            }

            /// <summary>
            /// code goes through verbatim as the only "code" entry, and nothing here inspects,
            /// escapes or limits it.
            /// </summary>
            public async static Task<string> run(string code)
            {
                return await RunAsync("execute.run", new Dictionary<string, string>() { { "code", code } });
            }

        }
    }
}

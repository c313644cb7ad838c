using System.Threading.Tasks;
using System.Collections.Generic;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {
        public static partial class execute
        {
            /// <summary>
            /// debug and getStats send no parameters and differ only in the method name.
            /// </summary>
            public async static Task<string> debug()
            {
                return await RunAsync("execute.debug", new Dictionary<string, string>());
            }

            public async static Task<string> getStats()
            {
                return await RunAsync("execute.getStats", new Dictionary<string, string>());
            }

            public async static Task<string> isDebugUser(string user_id)
            {
                return await RunAsync("execute.isDebugUser", new Dictionary<string, string>() { { "user_id", user_id } });
            }

            /// <summary>
            /// The code string is sent verbatim as the code parameter; this class does not check or
            /// escape it.
            /// </summary>
            public async static Task<string> run(string code)
            {
                return await RunAsync("execute.run", new Dictionary<string, string>() { { "code", code } });
            }

            /// <summary>
            /// The four visitor fields are passed as given under fixed keys; none is checked or
            /// filled in here.
            /// </summary>
            public async static Task<string> trackVisitor(string system, string app, string localization, string input_mode)
            {
                return await RunAsync("execute.trackVisitor", new Dictionary<string, string>() { { "system", system }, { "app", app }, { "localization", localization }, { "input_mode", input_mode } });
            }
        }
    }
}

/*
 * Wraps the single call "utils.resolveScreenName", sending the given screen name as the only
 * dictionary entry to API.RunAsync and returning its awaited string reply.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALDELIX.Common.Core;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {
        public static class utils
        {
            public static async Task<string> resolveScreenName(string screen_name)
            {
                return await API.RunAsync("utils.resolveScreenName",
                    new Dictionary<string, string>() {
                        { "screen_name", screen_name }
                                    });
            }
        }
    }
}

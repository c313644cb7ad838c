/*
 * Forwards a stock-item query to API.RunAsync as the method name "store.getStockItems" plus a
 * dictionary of its three string arguments, and hands back the awaited string reply unchanged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALDELIX.Common.Core;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {
        public static partial class store
        {
            /// <summary>
            /// All three arguments go in as given, so a null argument stays in the dictionary as a
            /// null value under its key rather than being dropped.
            /// </summary>
            public static async Task<string> getStockItems(string type, string product_ids, string no_inapp)
            {
                return await API.RunAsync("store.getStockItems",
                    new Dictionary<string, string>() {
                        { "type", type },
                        { "product_ids", product_ids },
                        { "no_inapp", no_inapp }
                                    });
            }
        }
    }
}

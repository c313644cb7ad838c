using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GALDELIX.Common.Types
{
    /// <summary>
    /// Items of an API list, made from their JSON by DoParse.
    /// </summary>
    public sealed class ApiList<T> : List<T>
    {
        public Func<JToken, T> DoParse;
    }

    /// <summary>
    /// The items of a list method's reply, as JSON.
    /// </summary>
    public sealed class ApiItems
    {
        public readonly List<JToken> items;

        /// <summary>
        /// Reads the "items" of a reply's "response".
        /// </summary>
        public ApiItems(JToken response)
        {
            items = response["items"].ToList();
        }
    }
}

using System.Threading.Tasks;
using System.Collections.Generic;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {
        /// <summary>
        /// The city lookup is the only method in this class and returns the unparsed response.
        /// </summary>
        public static class database
        {
            /// <summary>
            /// Возвращает список населенных пунктов.
            /// </summary>                                                                        
            /// <param name="country_id"> - идентификатор страны, информацию о городах которой необходимо вернуть.Получить необходимые идентификаторы стран можно методом getCountries</param>
            /// <param name="q"> - строка поискового запроса.Например, «Красно».</param>
            /// <returns></returns>
            public static async Task<string> getCities(string country_id, string q)
            {
                // The q search text is sent as given; an empty or null value is passed to RunAsync
                // unchanged.
                return await RunAsync("database.getCities", new Dictionary<string, string>() { { "country_id", country_id }, { "q", q } });
            }
        }
    }
}

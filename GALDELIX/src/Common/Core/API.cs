/*
 * Wraps the VK API's account methods as static async calls and keeps the connection settings they
 * share. The static constructor reads these settings from StaticObjects.AppSet: API version, user
 * agent, access token, user id, secret, HTTPS flag and domain. Missing values fall back to the
 * last listed debug version and user agent, false for HTTPS and api.vk.com for the domain. Each
 * account method packs its arguments into a name-to-value dictionary and passes it, with the
 * remote method name, to API.RunAsync, returning the string that call yields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.Foundation;
using GALDELIX.Interface.Settings;

namespace GALDELIX.Common.Core
{
    /// <summary>
    /// Класс API. Методы позволяют получить доступ к данным на сервере ВКонтакте.
    /// </summary>
    public static partial class API
    {
        /// <summary>
        /// Gets the HttpClient object
        /// </summary>
        public static HttpClient Client
        {
            get
            {
                // The client is built on first access with the current UserAgent, so later changes
                // to UserAgent do not reach an existing client's header.
                if (_client == null)
                {
                    _client = new HttpClient();
                    _client.DefaultRequestHeaders.Add("user-agent", UserAgent);
                }
                return _client;
            }
        }
        private static HttpClient _client;

        /// <summary>
        /// The static constructor does not set Lang, so it stays null until assigned elsewhere.
        /// </summary>
        public static string Lang = null;
        public static string Version;
        public static string UserAgent;
        public static string AccessToken;
        public static string UserId;
        public static string Secret;
        public static bool Https;
        public static string APIDomain;

        /// <summary>
        /// Initializes the static members of the <see cref="API"/> class.
        /// </summary>
        static API()
        {
            // Get settings
            Version = (string)StaticObjects.AppSet["Debug_ApiVersion"] ?? SettingsDebug.apiversions.Last();
            // The default is the final entry of the debug list, and Last() throws if that list is
            // empty.
            UserAgent = (string)StaticObjects.AppSet["Debug_UserAgent"] ?? SettingsDebug.useragents.Last();
            AccessToken = (string)StaticObjects.AppSet["Account_AccessToken"];
            UserId = (string)StaticObjects.AppSet["Account_UserId"];
            Secret = (string)StaticObjects.AppSet["Account_Secret"];
            // A missing setting casts to null and becomes false, but a stored value of another
            // type makes the cast throw.
            Https = (bool?)StaticObjects.AppSet["Account_Https"] ?? false;
            APIDomain = (string)StaticObjects.AppSet["Debug_APIDomain"] ?? "api.vk.com";
        }

        /// <summary>
        /// The lowercase class and method names match the remote account.* method names.
        /// </summary>
        public static class account
        {

    public async static Task<string> banUser(string user_id)
    {
        return await API.RunAsync("account.banUser", new Dictionary<string, string>() { {"user_id", user_id} });
    }

    public async static Task<string> changePassword(string old_password, string new_password)
    {
        return await API.RunAsync("account.changePassword", new Dictionary<string, string>() { {"old_password", old_password}, {"new_password", new_password} });
    }

    public async static Task<string> getPushSettings(string token)
    {
        return await API.RunAsync("account.getPushSettings", new Dictionary<string, string>() { {"token", token} });
    }

    /// <summary>
    /// All seven keys are always added, even when an argument is null.
    /// </summary>
    public async static Task<string> registerDevice(string token, string no_text, string subscribe, string system_version, string app_version, string device_model, string device_id)
    {
        return await API.RunAsync("account.registerDevice", new Dictionary<string, string>() { {"token", token}, {"no_text", no_text}, {"subscribe", subscribe}, {"system_version", system_version}, {"app_version", app_version}, {"device_model", device_model}, {"device_id", device_id} });
    }

    public async static Task<string> setOffline()
    {
        // This sends an empty dictionary rather than null.
        return await API.RunAsync("account.setOffline", new Dictionary<string, string>() { });
    }

    public async static Task<string> setSilenceMode(string token, string user_id, string chat_id, string time, string sound)
    {
        return await API.RunAsync("account.setSilenceMode", new Dictionary<string, string>() { {"token", token}, {"user_id", user_id}, {"chat_id", chat_id}, {"time", time}, {"sound", sound} });
    }

    public async static Task<string> unbanUser(string user_id)
    {
        return await API.RunAsync("account.unbanUser", new Dictionary<string, string>() { {"user_id", user_id} });
    }

    public async static Task<string> unregisterDevice(string token)
    {
        return await API.RunAsync("account.unregisterDevice", new Dictionary<string, string>() { {"token", token} });
    }

        }
    }
}

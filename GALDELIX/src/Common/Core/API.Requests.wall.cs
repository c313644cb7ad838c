/*
 * Sends signed requests to the API and reads a few kinds of reply. RunAsync builds each API call:
 * it drops null parameters, adds the token, language, version and https flags, signs the query,
 * and sends it by GET or, for long addresses, by POST. The reply then passes through
 * Validations.CaptchaWork. Execute, Call and the wall wrappers go through RunAsync. Sign-in
 * instead goes straight to the OAuth token endpoint. Replies stay raw JSON strings except where
 * this code parses them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.UI.Xaml;
using GALDELIX.Common.Services;

namespace GALDELIX.Common.Core
{
    public static partial class API
    {
        internal static async Task<string> RunAsync(string method, Dictionary<string, string> pars)
        {
            // ToDictionary builds a new dictionary, so the caller's dictionary is never changed.
            // Entries with a null value are dropped, which lets wrappers pass unused arguments as
            // null.
            pars = pars.Where(f => f.Value != null).ToDictionary(x => x.Key, x => x.Value);
            // Add throws if the caller already passed access_token, lang, v, https or sig, because
            // these keys are always added here.
            pars.Add("access_token", AccessToken);
            pars.Add("lang", Lang);
            // A version of a single space means no version, and then no v parameter is sent.
            if (Version != " ")
                pars.Add("v", Version);
            if (Https)
                pars.Add("https", "1");
            // The signed string is the path plus the query with unescaped values, followed by
            // Secret. Its keys are read in the same way as for the address built below.
            var shapka = $"/method/{method}?{pars.Keys.Aggregate("", (current, s) => current.AddToPoint($"{s}={pars[s]}", "&"))}" + Secret;
            var md5 = CryptographicBuffer.EncodeToHexString(HashAlgorithmProvider.OpenAlgorithm("MD5").HashData(CryptographicBuffer.ConvertStringToBinary(shapka, BinaryStringEncoding.Utf8)));
            // sig is added only after hashing, so it is not part of the string it signs, yet it is
            // sent with the other parameters.
            pars.Add("sig", md5);
            var url = $"http{(Https ? "s" : "")}://{APIDomain}/method/{method}?{pars.Keys.Aggregate("", (current, s) => current.AddToPoint($"{s}={WebUtility.UrlEncode(pars[s])}", "&"))}";
            string result;
            // The limit is counted in UTF-16 bytes, two per character. An address of 5000
            // characters is 10000 bytes, so that request goes by POST.
            if (Encoding.Unicode.GetByteCount(url) < 8192)
            {
                var response = await Client.GetAsync(url);
                result = await response.Content.ReadAsStringAsync();
            }
            else
            {
                // The form body carries the same parameters as the GET query, sig included. The
                // signature still covers the /method/ path and query as they were signed.
                var response = await Client.PostAsync(
                    $"{(Https ? "https" : "http")}://{APIDomain}/method/" + method,
                    new FormUrlEncodedContent(pars));
                result = await response.Content.ReadAsStringAsync();
            }
            // CaptchaWork gets the method and parameters along with the reply, and its result is
            // what callers receive.
            return (string)await Validations.CaptchaWork(result, method, pars, StaticObjects.AuthSession);
        }

        async static Task<string> AuthSessionAsync(string login, string password, string captcha_key = null, string captcha_sid = null)
        {
            // Sign-in uses the password grant, with the app's id and secret read from the
            // application resources. Login and password are escaped for the address, and the
            // version is added only when it is not a single space.
            var url =
                $"https://oauth.vk.com/token?grant_type=password&scope=nohttps&client_id={Application.Current.Resources["AppId"]}&client_secret={Application.Current.Resources["AppSecret"]}&username={WebUtility.UrlEncode(login)}&password={WebUtility.UrlEncode(password)}&{((Version != " ") ? "v=" + Version + "&" : "")}lang={Lang}";
            // The captcha pair is appended only when a key is given. The sid is expected from the
            // earlier failed reply.
            if (captcha_key != null)
                url += $"&captcha_sid={captcha_sid}&captcha_key={captcha_key}";
            var response = await Client.GetAsync(url);
            var requestresult = await response.Content.ReadAsStringAsync();
            return requestresult;
        }

        /// <summary>
        /// Signs in with a login and password; the reply holds the token or the error (see
        /// AuthSessionAsync).
        /// </summary>
        public static Task<string> Authorize(string login, string password, string captcha_key = null, string captcha_sid = null) => AuthSessionAsync(login, password, captcha_key, captcha_sid);

        /// <summary>
        /// Runs a method whose reply is only a success: true when the reply carries no error.
        /// The error's text is shown while the page that asked is still the one on screen.
        /// </summary>
        public static async Task<bool> Execute(Controls.AdvancedPage page, Dictionary<string, string> pars, string method)
        {
            string error;
            try
            {
                // A failed request, a reply that is not JSON, or a missing error_msg all end in
                // the catch. That shows the connection error text.
                var reply = Newtonsoft.Json.Linq.JToken.Parse(await RunAsync(method, pars));
                if (reply["error"] == null)
                    return true;
                error = (string)reply["error"]["error_msg"];
            }
            catch
            {
                error = Localizations.ServerConnectionError;
            }

            // The message appears only if the user is still on the page that asked. False is
            // returned either way.
            if (StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Page == page)
                await Functions.GetSimpleMessage(error).ShowAsync();
            return false;
        }

        /// <summary>
        /// Uploads a picture, such as the clipboard's bitmap, as a message photo: the upload
        /// server, the upload, photos.saveMessagesPhoto. The result holds the saved photo under
        /// "photo" (owner_id, id, access_key).
        /// </summary>
        public static async Task<Newtonsoft.Json.Linq.JObject> PhotoCopy(Windows.Foundation.IAsyncOperation<Windows.Storage.Streams.RandomAccessStreamReference> bitmap)
        {
            var picture = await bitmap;
            // GenerateUniqueName keeps several copies at once from overwriting one another's
            // temporary file.
            var file = await Windows.Storage.ApplicationData.Current.TemporaryFolder.CreateFileAsync("clipboard.png", Windows.Storage.CreationCollisionOption.GenerateUniqueName);
            using (var input = await picture.OpenReadAsync())
            using (var output = await file.OpenStreamForWriteAsync())
                await input.AsStreamForRead().CopyToAsync(output);

            var server = Newtonsoft.Json.Linq.JToken.Parse(await photos.getMessagesUploadServer())["response"];
            // Progress is ignored and the new token source is never cancelled. The upload reply
            // holds server, photo and hash, which the save step needs.
            var uploaded = await Uploader.Run(file, p => { }, Uploader.SizeLimits.mb200, (string)server["upload_url"], "photo", new System.Threading.CancellationTokenSource(), true);
            var result = Newtonsoft.Json.Linq.JToken.Parse(uploaded);
            var saved = Newtonsoft.Json.Linq.JToken.Parse(await photos.saveMessagesPhoto((string)result["server"], (string)result["photo"], (string)result["hash"], null));
            // The temporary file is removed only after the photo has been saved.
            await file.DeleteAsync();
            return new Newtonsoft.Json.Linq.JObject { ["photo"] = saved["response"][0] };
        }

        /// <summary>
        /// Calls a method written as in an address: "name.json?" and then the parameters of value
        /// ("q=rock&count=30"), each value escaped as in an address. The form
        /// execute("name.json")?id=… runs the method inside execute code with the same parameters,
        /// those after the ? among them.
        /// </summary>
        public static async Task<string> Call(string url, string value)
        {
            // The url must contain '?', or Remove(-1) throws. "video.search.json?q=rock" gives the
            // method video.search.
            var method = url.Remove(url.IndexOf('?')).Replace(".json", "");
            var pars = new Dictionary<string, string>();
            // With url "video.search.json?q=rock" and value "count=30", the pairs are q=rock and
            // count=30. Parts without '=' are skipped. A key repeated in value overwrites the one
            // from url.
            foreach (var par in (url.Substring(url.IndexOf('?') + 1) + "&" + value).Split('&').Where(p => p.Contains("=")))
                pars[par.Remove(par.IndexOf('='))] = Uri.UnescapeDataString(par.Substring(par.IndexOf('=') + 1));
            if (!method.StartsWith("execute(\""))
                return await RunAsync(method, pars);
            // execute("video.search") names video.search.
            method = method.Substring(9, method.Length - 11);
            // For the example above this builds: return API.video.search({q:"rock",count:"30"});
            // with each value first passed through PrepareForExecute.
            return await execute.run("return API." + method + "({" + string.Join(",", pars.Select(p => p.Key + ":\"" + p.Value.PrepareForExecute() + "\"")) + "});");
        }

        /// <summary>
        /// Reads a reply that holds a page of videos: the total count and this page's items.
        /// </summary>
        public static Models.video_model ParseVideo(string json)
        {
            var response = Newtonsoft.Json.Linq.JToken.Parse(json)["response"];
            // Both casts expect a response object that holds count and items.
            return new Models.video_model { count = (int)response["count"], items = (Newtonsoft.Json.Linq.JArray)response["items"] };
        }

        public static partial class wall
        {
            /// <summary>
            /// Each wrapper below passes its arguments under the API's own parameter names. Any
            /// left null are dropped by RunAsync, so callers give only what they need.
            /// </summary>
            public async static Task<string> reportPost(string owner_id, string post_id, string reason)
            {
                var result = await RunAsync("wall.reportPost", new Dictionary<string, string>
                { {"owner_id", owner_id},{"post_id", post_id},{"reason", reason} });
                return result;
            }

            public async static Task<string> reportComment(string owner_id, string comment_id, string reason)
            {
                var result = await RunAsync("wall.reportComment", new Dictionary<string, string>
                { {"owner_id", owner_id},{"comment_id", comment_id},{"reason", reason} });
                return result;
            }

            public async static Task<string> delete(string owner_id, string post_id) =>
                await RunAsync("wall.delete", new Dictionary<string, string> { { "owner_id", owner_id }, { "post_id", post_id } });

            public async static Task<string> deleteComment(string owner_id, string comment_id) =>
                await RunAsync("wall.deleteComment", new Dictionary<string, string> { { "owner_id", owner_id }, { "comment_id", comment_id } });

            public async static Task<string> post(string owner_id, string friends_only, string message,
                            string attachments, string services, string lat, string @long, string from_group,
                            string signed) =>
                await RunAsync("wall.post", new Dictionary<string, string>
                {
                    {"owner_id", owner_id},{"friends_only", friends_only},{"message", message},
                    {"attachments", attachments}, {"services", services}, {"lat", lat}, {"long", @long},
                    {"from_group", from_group}, {"signed", signed}
                });

            /// <summary>
            /// The C# parameter is named _object, and it is sent under the API's parameter name
            /// "object".
            /// </summary>
            public async static Task<string> repost(string _object, string message, string group_id) =>
                await RunAsync("wall.repost", new Dictionary<string, string>
                { {"object", _object}, {"message", message}, {"group_id", group_id} });

            public async static Task<string> pin(string owner_id, string post_id) =>
                await RunAsync("wall.pin", new Dictionary<string, string>
                { {"owner_id", owner_id},{"post_id", post_id}});

            public async static Task<string> unpin(string owner_id, string post_id) =>
                await RunAsync("wall.unpin", new Dictionary<string, string>
                { {"owner_id", owner_id},{"post_id", post_id}});
        }
    }

    /// <summary>
    /// Replies of the API read into types (see API.ParseVideo).
    /// </summary>
    public static class Models
    {
        /// <summary>
        /// A page of videos: how many there are in all, and the items of this page.
        /// </summary>
        public sealed class video_model
        {
            /// <summary>
            /// The total number of videos, which can be more than the items on this page.
            /// </summary>
            public int count;
            /// <summary>
            /// Kept as raw JSON items, not parsed into types.
            /// </summary>
            public Newtonsoft.Json.Linq.JArray items;
        }
    }
}

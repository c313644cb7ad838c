using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using Newtonsoft.Json.Linq;
using Windows.Security.Authentication.Web;
using Windows.System;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace GALDELIX.Common.Core
{
    /// <summary>
    /// Answers the checks the server puts in front of a request: a captcha (API error 14 or the
    /// sign-in's "need_captcha") is shown to the user and the request is sent again with the typed
    /// code; a validation (API error 17 or the sign-in's "need_validation") opens the server's page
    /// and the request is sent again once it is passed. Any other reply is handed back as it is.
    /// </summary>
    public static class Validations
    {
        private const string BlankPage = "https://oauth.vk.com/blank.html";

        /// <summary>
        /// For an API method, returns the reply of the repeated request (a string). For the
        /// sign-in (method null, login and password in pars), returns the repeated sign-in's reply,
        /// or string[] { token, user id, secret } when the validation page signed the user in. A
        /// reply whose session has ended meanwhile, or a check the user cancels, comes back as it
        /// is.
        /// </summary>
        public static async Task<object> CaptchaWork(string result, string method, Dictionary<string, string> pars, int session)
        {
            JToken error;
            try
            {
                error = JToken.Parse(result)["error"];
            }
            catch
            {
                return result;
            }
            if (error == null)
                return result;

            // The sign-in names its check by a string; API methods carry an object with a code.
            var kind = error.Type == JTokenType.String ? (string)error : (string)error["error_code"] == "14" ? "need_captcha" : (string)error["error_code"] == "17" ? "need_validation" : null;
            var details = error.Type == JTokenType.Object ? error : JToken.Parse(result);

            if (kind == "need_captcha")
            {
                var sid = (string)details["captcha_sid"];
                var key = await AskCaptcha((string)details["captcha_img"]);
                if (key == null || session != StaticObjects.AuthSession)
                    return result;

                if (method == null)
                    return await API.Authorize(pars["login"], pars["password"], key, sid);

                var again = pars.Where(p => p.Key != "captcha_sid" && p.Key != "captcha_key" && p.Key != "sig" && p.Key != "access_token" && p.Key != "lang" && p.Key != "v" && p.Key != "https").ToDictionary(p => p.Key, p => p.Value);
                again["captcha_sid"] = sid;
                again["captcha_key"] = key;
                return await API.RunAsync(method, again);
            }

            if (kind == "need_validation")
            {
                var redirect = (string)details["redirect_uri"];
                if (redirect == null)
                    return result;

                WebAuthenticationResult answer;
                try
                {
                    answer = await WebAuthenticationBroker.AuthenticateAsync(WebAuthenticationOptions.None, new Uri(redirect), new Uri(BlankPage));
                }
                catch
                {
                    return result;
                }
                if (answer.ResponseStatus != WebAuthenticationStatus.Success || session != StaticObjects.AuthSession)
                    return result;

                // The page comes back to blank.html with the result in its fragment.
                var data = answer.ResponseData;
                var fragment = data.Contains("#") ? data.Substring(data.IndexOf('#') + 1) : "";
                var values = fragment.Split('&').Where(p => p.Contains("=")).ToDictionary(p => p.Remove(p.IndexOf('=')), p => WebUtility.UrlDecode(p.Substring(p.IndexOf('=') + 1)));

                if (method == null)
                {
                    string token;
                    if (values.TryGetValue("access_token", out token))
                    {
                        string uid, secret;
                        values.TryGetValue("user_id", out uid);
                        values.TryGetValue("secret", out secret);
                        return new[] { token, uid, secret };
                    }
                    return result;
                }

                if (!values.ContainsKey("success") && !values.ContainsKey("access_token"))
                    return result;
                var again = pars.Where(p => p.Key != "sig" && p.Key != "access_token" && p.Key != "lang" && p.Key != "v" && p.Key != "https").ToDictionary(p => p.Key, p => p.Value);
                return await API.RunAsync(method, again);
            }

            return result;
        }

        /// <summary>
        /// Shows the captcha picture over the window and waits for the code; null when the user
        /// closes it.
        /// </summary>
        private static async Task<string> AskCaptcha(string image)
        {
            string code = null;
            var done = false;

            var popup = new AdvancedPopup();
            var back = new Grid { Width = StaticObjects.Window.Width, Height = StaticObjects.Window.Height, Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102) };
            var border = new Border { Width = 300, BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26), BorderThickness = new Thickness(2), Background = Brushes.VK_White, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            var panel = new StackPanel { Margin = new Thickness(20) };
            var box = new TextBox { Margin = new Thickness(0, 14, 0, 0) };
            var ok = new Button { Content = Localizations.Confirm, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 14, 0, 0) };
            var cancel = new Button { Content = Localizations.Cancel, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8, 14, 0, 0) };

            panel.Children.Add(new TextBlock { Text = Localizations.TypeTheCodeFromThePicture, FontSize = 14.667, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_58_72_89, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(new Image { Source = ImagesCache.Get(image, true), Stretch = Stretch.None, Margin = new Thickness(0, 14, 0, 0), HorizontalAlignment = HorizontalAlignment.Left });
            panel.Children.Add(box);
            panel.Children.Add(new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Children = { ok, cancel } });
            border.Child = panel;
            back.Children.Add(border);

            ok.Click += (o, e) => { if (box.Text.Trim() != "") { code = box.Text.Trim(); done = true; } };
            cancel.Click += (o, e) => done = true;
            box.KeyDown += (o, e) => { if (e.Key == VirtualKey.Enter && box.Text.Trim() != "") { code = box.Text.Trim(); done = true; } };
            popup.Closed += (o, e) => done = true;

            popup.Child = back;
            popup.IsOpen = true;
            box.Focus(FocusState.Programmatic);

            while (!done)
                await Task.Delay(50);

            popup.RunDestruction();
            return code;
        }
    }
}

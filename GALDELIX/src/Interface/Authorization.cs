/*
 * Builds a sign-in page in code that trades a login and password for an access token. The button
 * and the Enter key in either field share one path into Auth. Auth hides the button, shows the
 * progress ring and disables the fields, then ends in one of three ways. It stores the token, user
 * id and secret in API and StaticObjects.AppSet and moves to the news page; or it hands a captcha
 * or validation reply to Validations.CaptchaWork and calls itself with the answer; or it restores
 * the controls and shows a timed error. The input pane handler reshapes the scroll viewer so the
 * form stays reachable above the keyboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Windows.Foundation;
using Windows.System;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using Windows.UI.ViewManagement;

namespace GALDELIX.Interface
{
    /// <summary>
    /// The whole tree is built by InitializeComponent rather than markup, and back navigation is
    /// refused, so the page stays until Auth navigates away.
    /// </summary>
    public sealed class Authorization : AdvancedPage
    {
        /// <summary>
        /// The tree is built before subscribing, so layout and block already exist when the first
        /// pane event arrives.
        /// </summary>
        public Authorization()
        {
            InitializeComponent();
            InputPane input = InputPane.GetForCurrentView();
            input.Showing += InputOnShowing;
            // One handler serves both events. When hiding, OccludedRect has height 0, which
            // restores the centred, non-scrolling layout.
            input.Hiding += InputOnShowing;
        }
        
        /// <summary>
        /// Fixed 340 px column holding every form control in one cell, each placed by its top
        /// margin. It is the scroll viewer's content and the target of the slide-in animation.
        /// </summary>
        private Grid block;
        private Grid general;
        /// <summary>
        /// Scrolling stays disabled until the input pane covers part of the view.
        /// </summary>
        private ScrollViewer layout;
        /// <summary>
        /// Sits at top 294, between the password box (245 to 285) and the button.
        /// </summary>
        private TextBlock error;
        private TextBlock terms;
        /// <summary>
        /// Drawn over the button's area and shown in its place while a request runs.
        /// </summary>
        private ProgressRing progress;
        private PasswordBox password;
        private TextBox login;
        private Button button;
        private readonly HoverPressed hoverPressed = new HoverPressed();
        
        /// <summary>
        /// Fixed vertical order by top margin: logo, login label at 142, login box 165 to 205,
        /// password label at 222, password box 245 to 285, error at 294, button 314 to 360, then
        /// the two links side by side at 384. It must run before OnNavigatedTo or InputOnShowing,
        /// which dereference these fields.
        /// </summary>
        private void InitializeComponent()
        {
            this.general = new Grid()
            {
                Background = Brushes.VK_71_116_168,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            {
                this.layout = new ScrollViewer()
                {
                    Style = (Style)Application.Current.Resources["ViewerVertical"],
                    VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    VerticalScrollMode = ScrollMode.Disabled
                };
                {
                    this.block = new Grid()
                    {
                        Width = 340,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(0, -20, 0, 0)
                    };
                    this.block.Children.Add(new Image()
                    {
                        Stretch = Stretch.None,
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Source = ImagesCache.Get("logoAuth")
                    });
                    this.block.Children.Add(new TextBlock()
                    {
                        Text = Localizations.PhoneNumberOrEmail,
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Foreground = Brushes.VK_184_206_229,
                        Margin = new Thickness(0, 142, 0, 0),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    });
                    this.block.Children.Add(new TextBlock()
                    {
                        Text = Localizations.Password,
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Foreground = Brushes.VK_184_206_229,
                        Margin = new Thickness(0, 222, 0, 0),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    });
                    this.error = new TextBlock()
                    {
                        Visibility = Visibility.Collapsed,
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiLight,
                        Foreground = Brushes.VK_184_206_229,
                        Margin = new Thickness(0, 294, 0, 0),
                        TextAlignment = TextAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    };
                    this.progress = new ProgressRing()
                    {
                        Visibility = Visibility.Collapsed,
                        Height = 40,
                        Width = 40,
                        IsActive = true,
                        Foreground = Brushes.VK_184_206_229,
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Margin = new Thickness(0, 317, 0, 0)
                    };
                    var scopeLogin = new InputScope();
                    scopeLogin.Names.Add(new InputScopeName(InputScopeNameValue.EmailSmtpAddress));
                    this.login = new TextBox()
                    {
                        IsEnabled = false,
                        IsColorFontEnabled = false,
                        Style = (Style)Application.Current.Resources["TextBoxStyle"],
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        IsSpellCheckEnabled = false,
                        IsTextPredictionEnabled = false,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(0, 165, 0, 0),
                        Height = 40,
                        BorderThickness = new Thickness(0),
                        PreventKeyboardDisplayOnProgrammaticFocus = true,
                        InputScope = scopeLogin
                    };
                    this.password = new PasswordBox()
                    {
                        IsEnabled = false,
                        Style = (Style)Application.Current.Resources["PasswordBoxStyle"],
                        FontSize = 21.333,
                        CharacterSpacing = 10,
                        FontWeight = FontWeights.Light,
                        IsPasswordRevealButtonEnabled = true,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(0, 245, 0, 0),
                        Height = 40,
                        BorderThickness = new Thickness(0)
                    };
                    this.button = new Button()
                    {
                        Content = Localizations.LogIn,
                        Height = 46,
                        Style = (Style)Application.Current.Resources["AuthButtonStyle"],
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(-3, 314, -3, 0)
                    };
                    TextBlock regB = new TextBlock()
                    {
                        Text = Localizations.SignIn,
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiBold,
                        Foreground = Brushes.VK_184_206_229,
                        TextAlignment = TextAlignment.Left,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Top,
                        IsTapEnabled = true,
                        Margin = new Thickness(0, 384, 170, 0)
                    };
                    TextBlock resB = new TextBlock()
                    {
                        Text = Localizations.ForgotPassword_,
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiBold,
                        Foreground = Brushes.VK_184_206_229,
                        TextAlignment = TextAlignment.Left,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Top,
                        IsTapEnabled = true,
                        Margin = new Thickness(170, 384, 0, 0)
                    };
                    this.terms = new TextBlock()
                    {
                        Text = Localizations.TermsOfService,
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiBold,
                        Foreground = Brushes.VK_184_206_229,
                        TextAlignment = TextAlignment.Left,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        IsTapEnabled = true,
                        Margin = new Thickness(0, 0, 0, 35)
                    };
                    this.layout.Content = this.block;
                    this.block.Children.Add(this.error);
                    this.block.Children.Add(this.progress);
                    this.block.Children.Add(this.login);
                    this.block.Children.Add(this.password);
                    this.block.Children.Add(this.button);
                    this.block.Children.Add(regB);
                    this.block.Children.Add(resB);
                    this.Content = this.general;
                    this.general.Children.Add(this.layout);
                    this.general.Children.Add(this.terms);
                    
                    this.login.KeyDown += this.Login_OnKeyDown;
                    this.password.KeyDown += this.Login_OnKeyDown;
                    this.button.Click += this.ButtonBase_OnClick;
                    regB.Tapped += Reg_OnTapped;
                    resB.Tapped += Res_OnTapped;
                    this.terms.Tapped += TermsOnTapped;
                    
                    CursorEffect.Set(this.button, null); CursorEffect.Set(regB, null); CursorEffect.Set(resB, null); CursorEffect.Set(this.terms, null);
                    this.hoverPressed.Set(regB, Communities.CommunitiesPage.UIElement_OnPointerEntered, Communities.CommunitiesPage.UIElement_OnPointerExited, Communities.CommunitiesPage.UIElement_OnPointerPressed);
                    this.hoverPressed.Set(resB, Communities.CommunitiesPage.UIElement_OnPointerEntered, Communities.CommunitiesPage.UIElement_OnPointerExited, Communities.CommunitiesPage.UIElement_OnPointerPressed);
                    this.hoverPressed.Set(this.terms, Communities.CommunitiesPage.UIElement_OnPointerEntered, Communities.CommunitiesPage.UIElement_OnPointerExited, Communities.CommunitiesPage.UIElement_OnPointerPressed);
                }
            }
        }
        
        /// <summary>
        /// Opens the terms page. A "m." host prefix is added only when StaticObjects.InputMode is
        /// "touch", and the two link handlers below follow the same rule.
        /// </summary>
        private static void TermsOnTapped(object sender, TappedRoutedEventArgs e)
        {
            Links.OpenLink(new Uri("https://" + (StaticObjects.InputMode != "touch" ? "" : "m.") + "vk.com/terms"), true);
        }
        
        /// <summary>
        /// This is async void, so the caller does not wait for the fields to be enabled.
        /// </summary>
        public override async void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
        {
            // One storyboard drives four animations: block and terms each slide TranslateY from 20
            // to 0 and fade Opacity from 0 to 1.
            var anim1 = new Storyboard();
            // 447 ms is both the duration and the single key frame's time, so each animation
            // reaches its value exactly at its end.
            var time = new TimeSpan(0, 0, 0, 0, 447);
            // Fresh transforms are assigned before SetTarget, because the slide animations target
            // these transform objects directly.
            this.block.RenderTransform = new CompositeTransform { TranslateY = 20, TranslateX = 0 };
            this.terms.RenderTransform = new CompositeTransform { TranslateY = 20, TranslateX = 0 };
            var anim11 = new DoubleAnimationUsingKeyFrames {EnableDependentAnimation = true, Duration = new Duration(time)};
            // The spline control points (0.1, 0.9) and (0.2, 1) make the curve rise steeply and
            // then flatten, so most of the 20 px travel happens early.
            anim11.KeyFrames.Add(new SplineDoubleKeyFrame {KeyTime = KeyTime.FromTimeSpan(time), Value = 0, KeySpline = new KeySpline {ControlPoint1 = new Point(0.1, 0.9), ControlPoint2 = new Point(0.2, 1)}});
            Storyboard.SetTarget(anim11, this.block.RenderTransform);
            Storyboard.SetTargetProperty(anim11, "TranslateY");
            anim1.Children.Add(anim11);
            // Starting 160 ms in and running 447 ms, the fade reaches 1 at 607 ms, after the slide
            // has finished.
            var anim2 = new DoubleAnimationUsingKeyFrames {EnableDependentAnimation = true, BeginTime = new TimeSpan(0, 0, 0, 0, 160), Duration = time};
            anim2.KeyFrames.Add(new SplineDoubleKeyFrame {KeyTime = KeyTime.FromTimeSpan(time), Value = 1, KeySpline = new KeySpline {ControlPoint1 = new Point(0.1, 0.9), ControlPoint2 = new Point(0.2, 1)}});
            Storyboard.SetTarget(anim2, this.block);
            Storyboard.SetTargetProperty(anim2, "Opacity");
            anim1.Children.Add(anim2);
            // The same slide and fade are repeated for terms, so both elements move together.
            var anim3 = new DoubleAnimationUsingKeyFrames {EnableDependentAnimation = true, Duration = new Duration(time)};
            anim3.KeyFrames.Add(new SplineDoubleKeyFrame {KeyTime = KeyTime.FromTimeSpan(time), Value = 0, KeySpline = new KeySpline {ControlPoint1 = new Point(0.1, 0.9), ControlPoint2 = new Point(0.2, 1)}});
            Storyboard.SetTarget(anim3, this.terms.RenderTransform);
            Storyboard.SetTargetProperty(anim3, "TranslateY");
            anim1.Children.Add(anim3);
            var anim4 = new DoubleAnimationUsingKeyFrames {EnableDependentAnimation = true, BeginTime = new TimeSpan(0, 0, 0, 0, 160), Duration = time};
            anim4.KeyFrames.Add(new SplineDoubleKeyFrame {KeyTime = KeyTime.FromTimeSpan(time), Value = 1, KeySpline = new KeySpline {ControlPoint1 = new Point(0.1, 0.9), ControlPoint2 = new Point(0.2, 1)}});
            Storyboard.SetTarget(anim4, this.terms);
            Storyboard.SetTargetProperty(anim4, "Opacity");
            anim1.Children.Add(anim4);
            // Both elements start hidden. Opacity rises to 1 after a 160 ms delay, while the 20 px
            // slide up runs over 447 ms.
            this.block.Opacity = this.terms.Opacity = 0;
            // Begin returns at once, and the delay below overlaps the running animation.
            anim1.Begin();
            await Task.Delay(100);
            // The inputs are created disabled and are enabled only 100 ms after the animation
            // starts, then the login box is focused.
            this.password.IsEnabled = this.login.IsEnabled = true;
            // The login box was built with PreventKeyboardDisplayOnProgrammaticFocus, so this
            // focus does not raise the touch keyboard.
            this.login.Focus(FocusState.Programmatic);
        }
        
        /// <summary>
        /// The viewer's bottom margin takes whatever height Functions.GetInputPaneHeight derives
        /// from the occluded rectangle.
        /// </summary>
        private void InputOnShowing(InputPane sender, InputPaneVisibilityEventArgs e)
        {
            this.layout.Margin = new Thickness(0, 0, 0, Functions.GetInputPaneHeight(e.OccludedRect));
            // With the keyboard up, the block moves down and the viewer is shrunk by the pane
            // height.
            this.block.Margin = e.OccludedRect.Height > 0 ? new Thickness (0, 56, 0, 26) : new Thickness (0, -18, 0, 0);
            // The bar stays hidden even while scrolling is allowed.
            this.layout.VerticalScrollBarVisibility = e.OccludedRect.Height == 0 ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Hidden;
            this.layout.VerticalScrollMode = e.OccludedRect.Height == 0 ? ScrollMode.Disabled : ScrollMode.Auto;
            // Layout must be updated first so ScrollableHeight is current before scrolling to the
            // bottom, keeping the button above the keyboard.
            this.layout.UpdateLayout();
            this.layout.ChangeView(null, this.layout.ScrollableHeight, null);
        }
        
        /// <summary>
        /// Only Back is refused. Forward navigation, such as the one Auth starts after sign-in,
        /// goes through.
        /// </summary>
        public override void OnNavigatingFrom(AdvancedFrame.NavigatingCancelEventArgs e)
        {
            // Back navigation is always cancelled, so the user cannot go back from sign-in.
            if (e != null && e.NavigationMode == NavigationMode.Back) e.Cancel = true;
        }
        
        /// <summary>
        /// Checked by ShowError's timer before it fades the message out. Auth sets it to true at
        /// the start of each attempt.
        /// </summary>
        private bool can_error_hide = true;
        
        /// <summary>
        /// Shared by both boxes. When both fields are empty, the login box gets focus first.
        /// </summary>
        private void Login_OnKeyDown(object sender, KeyRoutedEventArgs e)
        {
            // A null e means the call came from Auth rather than a key press.
            if (e == null || e.Key == VirtualKey.Enter)
            {
                // Only an exactly empty string counts as missing, so whitespace-only input is
                // sent.
                if (this.login.Text == "" || this.password.Password == "")
                {
                    if (this.login.Text == "") this.login.Focus(FocusState.Programmatic);
                    else this.password.Focus(FocusState.Programmatic);
                }
                else this.ButtonBase_OnClick(null, null);
                // Marked handled only for a real key event, so Enter is not processed further.
                if (e != null) e.Handled = true;
            }
        }
        
        /// <summary>
        /// Opens the password-restore page.
        /// </summary>
        private static void Res_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            Links.OpenLink(new Uri("https://" + (StaticObjects.InputMode != "touch" ? "" : "m.") + "vk.com/restore"), true);
        }
        
        /// <summary>
        /// Opens the registration page.
        /// </summary>
        private static void Reg_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            Links.OpenLink(new Uri("https://" + (StaticObjects.InputMode != "touch" ? "" : "m.") + "vk.com/join"), true);
        }
        
        /// <summary>
        /// Always starts a fresh attempt with a null result, which makes Auth call API.Authorize.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.Auth(null);
        }
        
        /// <summary>
        /// A null result means ask the server. A non-null result is a reply supplied by the
        /// validation path. uid and secret come only from the array branch of CaptchaWork.
        /// </summary>
        private async void Auth(string result, string uid = null, string secret = null)
        {
            // The key handler with null args just focuses whichever field is empty. Nothing is
            // sent.
            if (this.login.Text == "" || this.password.Password == "") this.Login_OnKeyDown(null, null);
            else
                try
                {
                    // Clears the previous message before the new attempt.
                    this.error.Visibility = Visibility.Collapsed;
                    this.can_error_hide = true;
                    this.button.Visibility = Visibility.Collapsed;
                    this.progress.Visibility = Visibility.Visible;
                    // With the button hidden and the fields disabled, no second attempt can start
                    // while this request is pending.
                    this.password.IsEnabled = this.login.IsEnabled = false;
                    // result holds the raw reply string used by every check below.
                    if (result == null) result = await API.Authorize(login.Text, password.Password);
                    JToken resp = null;
                    // A reply that is not valid JSON throws here and ends in the catch block,
                    // which restores the controls.
                    if (uid == null) resp = JToken.Parse(result);
                    // Three success shapes are accepted: a uid passed in from validation, a JSON
                    // reply with access_token, or a result prefixed with "token". When uid is set,
                    // resp stays null, and the uid check short-circuits before resp is indexed.
                    if (uid != null || (object) resp["access_token"] != null || (result != null && result.StartsWith("token")))
                    {
                        // Strips the marker so only the token is stored. For example,
                        // "tokenabc123" becomes "abc123".
                        if (result != null && result.StartsWith("token")) result = result.Remove(0, "token".Length);
                        // When uid is given, result holds the bare token rather than JSON, so the
                        // token comes from result instead of resp.
                        StaticObjects.AppSet["Account_AccessToken"] = API.AccessToken = uid != null ? result : (string) resp["access_token"];
                        // The user id comes from the validation answer when it is given, otherwise
                        // from the JSON reply. The secret follows the same rule on the next line.
                        StaticObjects.AppSet["Account_UserId"]      = API.UserId      = uid ?? (string) resp["user_id"];
                        StaticObjects.AppSet["Account_Secret"]      = API.Secret      = secret ?? (string) resp["secret"];
                        // 0 != 0 evaluates to false, so this path always stores Https as false.
                        StaticObjects.AppSet["Account_Https"]       = API.Https       = 0 != 0;
                        // Reset before SetOnliner so the wait below blocks until that call sets
                        // the public can_next back to true.
                        this.can_next = false;
                        // The page is passed in, so SetOnliner can reach the public can_next
                        // field.
                        App.SetOnliner(true, this);
                        
                        // Polls every 1 ms. Navigation to the feed happens only after can_next
                        // turns true, and the loop never ends if it is never set.
                        while (!can_next)
                        {
                            // Each delay yields the UI thread, so the page stays responsive while
                            // waiting.
                            await Task.Delay(1);
                        }
                        
                        // The stack is cleared first so the news page becomes the root.
                        Functions.ClearStack(typeof(News.NewsPage));
                        // The third argument passed here is true; its effect is not shown in this
                        // code.
                        Functions.NavigateMenu(typeof(News.NewsPage), null, true);
                    }
                    else if ((string) resp["error"] == "need_captcha" || (string) resp["error"] == "need_validation")
                    {
                        // The same credentials are passed along so the request can be repeated
                        // with the captcha or validation answer.
                        var v = await Validations.CaptchaWork(result, null, new Dictionary<string, string>
                        {
                            ["login"]    = this.login.Text,
                            ["password"] = this.password.Password
                        }, StaticObjects.AuthSession);
                        // A string result is a new server reply and goes through the whole parse
                        // again. Otherwise the result is read as a string array of token, uid and
                        // secret.
                        if (v.GetType() == typeof(string))
                        {
                            // Not awaited, so this outer call goes on to clear resp and return
                            // while the nested attempt runs. Another captcha reply would repeat
                            // this branch.
                            this.Auth((string) v);
                        }
                        else
                        {
                            // The array holds the token at 0, the user id at 1 and the secret at
                            // 2.
                            string[] name = (string[]) v;
                            // The "token" prefix plus a non-null uid sends the recursive call
                            // straight into the success branch without parsing JSON.
                            this.Auth("token" + name[0], name[1], name[2]);
                        }
                    }
                    else
                    {
                        // Reached for any parsed reply that has no access_token and neither error
                        // code, so the user can edit and retry.
                        this.button.Visibility = Visibility.Visible;
                        this.progress.Visibility = Visibility.Collapsed;
                        this.password.IsEnabled = this.login.IsEnabled = true;
                        this.ShowError(Localizations.WrongLoginOrPassword);
                    }
                    // Reached after every branch of the try, including after the recursive calls
                    // have started.
                    resp = null;
                }
                catch
                {
                    // Catches any exception from Authorize, parsing, CaptchaWork or the array
                    // cast, and restores the same controls as the wrong-password branch.
                    this.button.Visibility = Visibility.Visible;
                    this.progress.Visibility = Visibility.Collapsed;
                    this.password.IsEnabled = this.login.IsEnabled = true;
                    // A null result, or one without need_validation, is reported as a connection
                    // error. An empty result or a failed validation is reported as a confirmation
                    // error.
                    this.ShowError(result == null || (result != "" && !result.Contains("need_validation")) ? Localizations.ServerConnectionError : Localizations.LogInConfirmationError);
                }
        }
        
        /// <summary>
        /// A counter that ShowError uses to tell the latest message from older ones.
        /// </summary>
        private int session = 0;

        /// <summary>
        /// Async void, so the caller resumes at the first await. Auth's branches finish at once
        /// while the 3 s timer runs.
        /// </summary>
        private async void ShowError(string text)
        {
            this.error.Text = text;
            this.error.Visibility = Visibility.Visible;
            // The message fades in over 300 ms.
            Animations.FadeIn(this.error, 300);
            // Each call takes a new number. Only the most recent message may hide itself after 3
            // s, so an older timer cannot hide a newer error.
            this.session++;
            // This local copy is compared with the field once the delay ends.
            int session = this.session;
            await Task.Delay(3000);
            // A newer message, a hide by Auth, or an already collapsed error each skip the fade.
            if (this.session == session)
                if (this.can_error_hide && this.error.Visibility != Visibility.Collapsed)
                {
                    // Cleared during the fade-out, and Auth sets it back to true when it hides the
                    // error itself.
                    this.can_error_hide = false;
                    // The element is collapsed only when the 400 ms fade completes, so the text
                    // stays laid out while it fades.
                    Animations.FadeOut(this.error, 400).Completed += (o, a) => this.error.Visibility = Visibility.Collapsed;
                    this.can_error_hide = true;
                }
        }
        
        /// <summary>
        /// Public so code outside the page can release Auth's wait. Auth sets it to false just
        /// before calling SetOnliner.
        /// </summary>
        public bool can_next = false;
    }
}

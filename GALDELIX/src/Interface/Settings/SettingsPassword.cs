/*
 * Lets the user change their account password from a flyout that builds its controls in code after
 * a short delay. Save is enabled only while all three password boxes are filled. Pressing Enter or
 * Save checks that the two new entries match and have at least six characters before calling the
 * account API. On success the returned token, and the secret if one is sent, go into app settings
 * and the API, and the flyout hides and opens a settings page chosen by the constructor's back
 * mode. Failures show a red message that fades out after three seconds unless a newer message
 * replaced it.
 */
using System;
using System.Threading.Tasks;
using Windows.System;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Settings
{
    public sealed class SettingsPassword : AdvancedFlyout
    {
        private TextBlock error;
        private PasswordBox tx1;
        private PasswordBox tx2;
        private PasswordBox tx3;
        private Button save;
        private ProgressRing progress;
        /// <summary>
        /// Back mode from the constructor: after a successful save, 1 opens SettingsPage(1) and
        /// every other value opens SettingsPage(2).
        /// </summary>
        private readonly int bck;
        /// <summary>
        /// Counts calls to ShowError, so a delayed hide can tell whether a newer message was shown
        /// meanwhile.
        /// </summary>
        private int session;
        private bool can_error_hide = true;

        public SettingsPassword(int back_mode)
        {
            type = typeof(SettingsPassword);
            bck = back_mode;
            Title = Localizations.PasswordChanging;

            // The back handler is attached and FromRight turned off only for modes 1 and 2; any
            // other mode gets neither, though a successful save still opens SettingsPage(2).
            if (back_mode == 1 || back_mode == 2)
            {
                FromRight = false;
                BackClick += async delegate
                {
                    await Task.Delay(100);
                    if (bck == 1)
                    {
                        new SettingsPage(1).Show();
                    }
                    else { new SettingsPage(2).Show(); }
                };
            }

            // Initialize is async void and not awaited, so the constructor returns before the
            // controls exist and the fields stay null for about 500 ms.
            Initialize();
        }

        /// <summary>
        /// All controls share one grid cell and are placed by top margins: labels at 3, 75 and 147,
        /// boxes at 26, 98 and 170, the button at 224 and the error text at 286.
        /// </summary>
        private async void Initialize()
        {
            //Task Delay
            await Task.Delay(500);

            //Content
            var content = new Grid
            {
                Background = Brushes.VK_White,
                Margin = new Thickness(40, 34, 40, 34)
            };
            
            //Current Password
            var lcurrent = new TextBlock
            {
                Text = Localizations.CurrentPassword,
                FontSize = 14.667,
                FontWeight = FontWeights.SemiLight,
                CharacterSpacing = 20,
                Margin = new Thickness(0, 3, 0, 0),
                Foreground = Brushes.VK_139_143_148
            };

            //New Password
            var lnew1 = new TextBlock
            {
                Text = Localizations.NewPassword,
                FontSize = 14.667,
                FontWeight = FontWeights.SemiLight,
                CharacterSpacing = 20,
                Margin = new Thickness(0, 75, 0, 0),
                Foreground = Brushes.VK_139_143_148
            };

            //Repeat New Password
            var lnew2 = new TextBlock
            {
                Text = Localizations.RepeatPassword,
                FontSize = 14.667,
                FontWeight = FontWeights.SemiLight,
                CharacterSpacing = 20,
                Margin = new Thickness(0, 147, 0, 0),
                Foreground = Brushes.VK_139_143_148
            };

            //passwordBox1
            tx1 = new PasswordBox
            {
                Height = 32,
                Margin = new Thickness(0, 26, -116, 0),
                VerticalAlignment = VerticalAlignment.Top,
                Style = (Style)Application.Current.Resources["PasswordBoxStyleLight"],
                IsPasswordRevealButtonEnabled = true
            };

            //passwordBox2
            tx2 = new PasswordBox
            {
                Height = 32,
                Margin = new Thickness(0, 98, -116, 0),
                VerticalAlignment = VerticalAlignment.Top,
                Style = (Style)Application.Current.Resources["PasswordBoxStyleLight"],
                IsPasswordRevealButtonEnabled = true
            };

            //passwordBox3
            tx3 = new PasswordBox
            {
                Height = 32,
                Margin = new Thickness(0, 170, -116, 0),
                VerticalAlignment = VerticalAlignment.Top,
                Style = (Style)Application.Current.Resources["PasswordBoxStyleLight"],
                IsPasswordRevealButtonEnabled = true
            };

            //Error
            error = new TextBlock
            {
                FontSize = 14.667,
                CharacterSpacing = 20,
                Width = 266,
                FontWeight = FontWeights.SemiLight,
                Margin = new Thickness(0, 286, -170, 0),
                Foreground = Brushes.VK_235_94_94,
                Visibility = Visibility.Collapsed,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                TextWrapping = TextWrapping.Wrap,
                LineHeight = 20
            };

            //Save
            save = new Button
            {
                Content = Localizations.ChangePassword,
                Height = 38,
                Margin = new Thickness(-3, 224, 0, 0),
                Style = (Style)Application.Current.Resources["ButtonStyle"],
                VerticalAlignment = VerticalAlignment.Top,
                IsEnabled = false
            };

            //Progress
            progress = new ProgressRing
            {
                Height = 15,
                Width = 15,
                Margin = new Thickness(13, 233, 0, 0),
                IsActive = true,
                Foreground = Brushes.VK_88_133_184,
                VerticalAlignment = VerticalAlignment.Top,
                Visibility = Visibility.Collapsed,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            
            // Children order sets drawing order, so the error text, added last, draws above the
            // others.
            content.Children.Add(lcurrent);
            content.Children.Add(lnew1);
            content.Children.Add(lnew2);
            content.Children.Add(tx1);
            content.Children.Add(tx2);
            content.Children.Add(tx3);
            content.Children.Add(save);
            content.Children.Add(progress);
            content.Children.Add(error);
            Content = content;

            //Animations
            Animations.EnterContent(content, 100);
            
            //Handlers
            tx1.PasswordChanged += Tx1OnPasswordChanged;
            // One handler serves all three boxes, since the save button's state depends on every
            // field at once.
            tx2.PasswordChanged += Tx1OnPasswordChanged;
            tx3.PasswordChanged += Tx1OnPasswordChanged;
            tx1.KeyDown += Tx1OnKeyDown;
            tx2.KeyDown += Tx1OnKeyDown;
            tx3.KeyDown += Tx1OnKeyDown;
            save.Click += SaveOnClick;

            //Cursors
            CursorEffect.Set(save);

            //Columns && Rows
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // A span of int.MaxValue lets these elements cover both auto columns, while save sits
            // in column 0 and the progress ring in column 1 beside it.
            Grid.SetColumnSpan(lcurrent, int.MaxValue);
            Grid.SetColumnSpan(lnew1, int.MaxValue);
            Grid.SetColumnSpan(lnew2, int.MaxValue);
            Grid.SetColumnSpan(tx1, int.MaxValue);
            Grid.SetColumnSpan(tx2, int.MaxValue);
            Grid.SetColumnSpan(tx3, int.MaxValue);
            Grid.SetColumnSpan(error, int.MaxValue);
            Grid.SetColumn(save, 0);
            Grid.SetColumn(progress, 1);

            // Focus is requested on Loaded because the box must be in the visual tree before it
            // can take keyboard focus.
            content.Loaded += (o, e) =>
            {
                tx1.Focus(FocusState.Keyboard);
            };
        }

        /// <summary>
        /// Enter moves focus to the first empty box in order; only when all three are filled does
        /// it run the save with null arguments, which SaveOnClick never reads.
        /// </summary>
        private void Tx1OnKeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key != VirtualKey.Enter)
                return;
            if (tx1.Password == "")
            {
                tx1.Focus(FocusState.Keyboard);
                return;
            }
            if (tx2.Password == "")
            {
                tx2.Focus(FocusState.Keyboard);
                return;
            }
            if (tx3.Password == "")
            {
                tx3.Focus(FocusState.Keyboard);
                return;
            }
            SaveOnClick(null, null);
        }

        private void Tx1OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // The button turns on only when none of the three passwords is an empty string.
            save.IsEnabled = tx1.Password != "" && tx2.Password != "" && tx3.Password != "";
        }

        private async void SaveOnClick(object sender, RoutedEventArgs e)
        {
            // Resets the flag so a message shown by this attempt can be hidden by its own timer.
            can_error_hide = true;
            var isError = false;
            // Checks run before any request: new "abcdef" with repeat "abcdeg" fails the match
            // check, and "abc" twice passes it but fails the six-character minimum.
            if (tx2.Password != tx3.Password)
            {
                ShowError(Localizations.Long_ChangingPasswordRepeatedWrong);
                return;
            }
            if (tx2.Password.Length < 6)
            {
                ShowError(Localizations.Long_ChangingPasswordLeastSix);
                return;
            }

            //Запускаем прогресс
            try
            {
                progress.Visibility = Visibility.Visible;
                // Inputs stay locked during the request; ShowError unlocks them, while a
                // successful save leaves them locked as the flyout closes.
                save.IsEnabled = tx1.IsEnabled = tx2.IsEnabled = tx3.IsEnabled = false;
                var result = await API.account.changePassword(tx1.Password, tx2.Password);
                // The raw reply is searched for this text before any parsing, so this case gets
                // its own message instead of the generic one.
                if (result.Contains("old password is incorrect"))
                {
                    //Неверный текущий пароль
                    ShowError(Localizations.Long_ChangingPasswordCurrentWrong);
                    return;
                }

                // If the reply is not JSON, Parse throws; if it lacks "response", indexing the
                // null token throws; both end in the generic error below.
                var response = Newtonsoft.Json.Linq.JToken.Parse(result)["response"];
                StaticObjects.AppSet["Account_AccessToken"] = API.AccessToken = (string)response["token"];

                // The stored secret is replaced only when the reply carries one; otherwise the
                // earlier value stays.
                if (response["secret"] != null)
                {
                    StaticObjects.AppSet["Account_Secret"] = API.Secret = (string)response["secret"];
                }

                // Same 100 ms pause and page choice as the back handler in the constructor.
                Hide();
                await Task.Delay(100);
                if (bck == 1)
                {
                    new SettingsPage(1).Show();
                }
                else { new SettingsPage(2).Show(); }
            }
            catch { isError = true; }
            // Any exception from the request, parsing or storing lands here as the generic
            // change-password error.
            if (isError)
            {
                ShowError(Localizations.Long_ChangingPasswordError);
            }
        }

        /// <summary>
        /// Shows the message and restores the form, then hides the message after three seconds
        /// unless ShowError ran again meanwhile.
        /// </summary>
        private async void ShowError(string text)
        {
            progress.Visibility = Visibility.Collapsed;
            save.IsEnabled = tx1.IsEnabled = tx2.IsEnabled = tx3.IsEnabled = true;
            error.Text = text;
            error.Visibility = Visibility.Visible;
            Animations.FadeIn(error, 300);
            // Example: an error at 0 s takes session 1 and another at 1 s takes session 2; at 3 s
            // the first wait sees 2 and returns, and the second fades the text out at 4 s.
            session++;
            var se = session;
            await Task.Delay(3000);
            if (session != se) return;
            if (!can_error_hide || error.Visibility == Visibility.Collapsed) return;
            can_error_hide = false;
            var sb = Animations.FadeOut(error, 400);
            // The text is collapsed only after the 400 ms fade finishes, so the fade stays
            // visible.
            sb.Completed += (o, a) => error.Visibility = Visibility.Collapsed;
            can_error_hide = true;
        }
    }
}

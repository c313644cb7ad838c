/*
 * Builds the About flyout: after a short delay it creates a grid of text blocks showing the app
 * name, version, service links and a developer list. Each tappable block either navigates inside
 * the app or opens an external page, and then hides the flyout. The constructor records the back
 * mode and, for modes 1 and 2, makes the back button reopen the matching settings page. Initialize
 * runs from the constructor without being awaited, so the flyout exists before its content does.
 * Users whose debug level is above zero also get an image that opens the debug settings and
 * carries the same back mode forward.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Windows.System;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Communities;
using GALDELIX.Interface.Profile;
using static GALDELIX.Common.Core.API;

namespace GALDELIX.Interface.Settings
{
	public sealed class SettingsAbout : AdvancedFlyout
	{
		/// <summary>
		/// Back mode from the constructor, kept so the debug flyout opened from the image can
		/// return with the same mode.
		/// </summary>
		readonly int bck;
		readonly HoverPressed hoverPressed = new HoverPressed();

		public SettingsAbout(int back_mode)
		{
			type = typeof(SettingsAbout);
			bck = back_mode;
			Title = Localizations.About;
			// Only modes 1 and 2 attach a back handler here; any other value leaves BackClick and
			// FromRight untouched by this constructor.
			if (back_mode == 1 || back_mode == 2)
			{
				FromRight = false;
				// The 100 ms pause lets this flyout start closing before the settings page is
				// rebuilt with the same mode, so mode 2 reopens SettingsPage(2).
				BackClick += async (o, e) => {
					await Task.Delay(100);
					if (back_mode == 1)
						new SettingsPage(1).Show();
					else
						new SettingsPage(2).Show();
				};
			}
			Initialize();
		}
	    /// <summary>
	    /// Waits 500 ms before building anything, so the flyout first appears empty; being async
	    /// void, nothing awaits it and the constructor returns at once.
	    /// </summary>
	    async void Initialize()
		{
			await Task.Delay(500);
			// Both inner grids share root's single cell, and every text block is placed by its top
			// margin rather than by rows, so vertical order comes from Margin.Top and not from the
			// order of Children.Add.
			Grid root = new Grid
			{
				Background = (Brush) Brushes.VK_White,
				Margin = new Thickness(40, 34, 40, 34)
			}, vk = new Grid {VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Stretch}, right = new Grid
			{
				VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Stretch
			};
			var tblVK = new TextBlock
			{
				Text = Localizations.VKAppForWindows,
				Foreground = (Brush) Brushes.VK_58_72_89,
				FontWeight = FontWeights.SemiBold,
				FontSize = 14.667,
				CharacterSpacing = 20,
				Margin = new Thickness(0, 3, 0, 0)
			};
			var tblVersion = new TextBlock
			{
				Foreground = (Brush) Brushes.VK_Black,
				Text = Localizations.Version + " " + Functions.GetAppVersion(), FontSize = 14.667,
				FontWeight = FontWeights.SemiLight, CharacterSpacing = 20, Margin = new Thickness(0, 23, 0, 0)
			};
			// The link rows step by 20 px to match LineHeight 20: official community at 163,
			// privacy policy at 183, rate the app at 203 and support at 223.
			var tbl_OfficialCommunity = new TextBlock
			{
				Text = Localizations.OfficialCommunity, CharacterSpacing = 20,
				Margin = new Thickness(0, 163, 0, 0),
				FontWeight = FontWeights.SemiLight, VerticalAlignment = VerticalAlignment.Top, IsTapEnabled = true,
				LineHeight = 20, FontSize = 14.667, Foreground = (Brush) Brushes.VK_71_116_168
			};
			var tbl_RateTheApp = new TextBlock
			{
				Text = Localizations.RateTheApp, CharacterSpacing = 20,
				Margin = new Thickness(0, 203, 0, 0),
				FontWeight = FontWeights.SemiLight, VerticalAlignment = VerticalAlignment.Top, IsTapEnabled = true,
				LineHeight = 20, FontSize = 14.667, Foreground = (Brush) Brushes.VK_71_116_168
			};
			var tbl_Support = new TextBlock
			{
				Text = Localizations.Support, CharacterSpacing = 20,
				Margin = new Thickness(0, 223, 0, 0),
				FontWeight = FontWeights.SemiLight, VerticalAlignment = VerticalAlignment.Top, IsTapEnabled = true,
				LineHeight = 20, FontSize = 14.667, Foreground = (Brush) Brushes.VK_71_116_168
			};
			var tbl_PrivacyPolicy = new TextBlock
			{
				Text = Localizations.PrivacyPolicy, CharacterSpacing = 20,
				Margin = new Thickness(0, 183, 0, 0),
				FontWeight = FontWeights.SemiLight, VerticalAlignment = VerticalAlignment.Top, IsTapEnabled = true,
				LineHeight = 20, FontSize = 14.667, Foreground = (Brush) Brushes.VK_71_116_168
			};
			// The heading sits at 73 and the two names below it at 93 and 113, following the same
			// 20 px step.
			var tbl_Developers = new TextBlock
			{
				Text = Localizations.Developers + ":",
				Foreground = (Brush) Brushes.VK_58_72_89,
				FontWeight = FontWeights.SemiBold,
				FontSize = 14.667,
				CharacterSpacing = 20,
				Margin = new Thickness(0, 73, 0, 0)
			};
			var tbl_DevSM = new TextBlock
			{
				Text = Localizations.Dev_SergeySysaren, CharacterSpacing = 20,
				Margin = new Thickness(0, 93, 0, 0),
				FontWeight = FontWeights.SemiLight, VerticalAlignment = VerticalAlignment.Top, IsTapEnabled = true,
				LineHeight = 20, FontSize = 14.667, Foreground = (Brush) Brushes.VK_71_116_168
			};
			var tbl_DevML = new TextBlock
			{
				Text = Localizations.Dev_MikhailCyvonix, CharacterSpacing = 20,
				Margin = new Thickness(0, 113, 0, 0),
				FontWeight = FontWeights.SemiLight, VerticalAlignment = VerticalAlignment.Top, IsTapEnabled = true,
				LineHeight = 20, FontSize = 14.667, Foreground = (Brush) Brushes.VK_71_116_168
			};
			tbl_OfficialCommunity.Tapped += (o, e) =>
			{
				// Opens ProfilePage inside the app with a fixed id string, then closes the flyout;
				// both developer entries below use the same pattern.
				StaticObjects.RootFrame.Navigate(typeof(ProfilePage), "-55666643");
				Hide();
			};
			tbl_RateTheApp.Tapped += async (o, e) =>
			{
				// The store review URI is built from the PackageFamilyName app resource, and the
				// flyout hides only after the launch call completes.
				await Launcher.LaunchUriAsync(new Uri("ms-windows-store:REVIEW?PFN=" +
			                                                        Windows.UI.Xaml.Application.Current.Resources["PackageFamilyName"]));
				Hide();
			};
			tbl_Support.Tapped += (o, e) =>
			{
				// Https chooses between the secure and plain scheme for this external page.
				Links.OpenLink(new Uri("http" + (Https ? "s" : "") + "://vk.com/support?act=new_mobile"));
				Hide();
			};
			tbl_PrivacyPolicy.Tapped += (o, e) =>
			{
				// The mobile host prefix is added only when InputMode equals "touch"; any other
				// value, including null, opens the desktop host.
				Links.OpenLink(new Uri("http" + (Https ? "s" : "") + "://" +
			                                        (StaticObjects.InputMode != "touch" ? "" : "m.") + "vk.com/privacy"));
				Hide();
			};
			tbl_DevSM.Tapped += (o, e) =>
			{
				StaticObjects.RootFrame.Navigate(typeof(ProfilePage), "19187792");
				Hide();
			};
			tbl_DevML.Tapped += (o, e) =>
			{
				StaticObjects.RootFrame.Navigate(typeof(ProfilePage), "52826694");
				Hide();
			};
			// All six links get the cursor effect and the same enter, exit and press handlers
			// borrowed from CommunitiesPage, so they react like the links on that page.
			CursorEffect.Set(tbl_OfficialCommunity);
			CursorEffect.Set(tbl_Support);
			CursorEffect.Set(tbl_PrivacyPolicy);
			CursorEffect.Set(tbl_DevSM);
			CursorEffect.Set(tbl_DevML);
			CursorEffect.Set(tbl_RateTheApp);
			hoverPressed.Set(tbl_RateTheApp, CommunitiesPage.UIElement_OnPointerEntered, CommunitiesPage.UIElement_OnPointerExited, CommunitiesPage.UIElement_OnPointerPressed);
			hoverPressed.Set(tbl_OfficialCommunity, CommunitiesPage.UIElement_OnPointerEntered, CommunitiesPage.UIElement_OnPointerExited, CommunitiesPage.UIElement_OnPointerPressed);
			hoverPressed.Set(tbl_DevSM, CommunitiesPage.UIElement_OnPointerEntered, CommunitiesPage.UIElement_OnPointerExited, CommunitiesPage.UIElement_OnPointerPressed);
			hoverPressed.Set(tbl_DevML, CommunitiesPage.UIElement_OnPointerEntered, CommunitiesPage.UIElement_OnPointerExited, CommunitiesPage.UIElement_OnPointerPressed);
			hoverPressed.Set(tbl_PrivacyPolicy, CommunitiesPage.UIElement_OnPointerEntered, CommunitiesPage.UIElement_OnPointerExited, CommunitiesPage.UIElement_OnPointerPressed);
			hoverPressed.Set(tbl_Support, CommunitiesPage.UIElement_OnPointerEntered, CommunitiesPage.UIElement_OnPointerExited, CommunitiesPage.UIElement_OnPointerPressed);
			vk.Children.Add(tblVK);
			vk.Children.Add(tblVersion);
			vk.Children.Add(tbl_Support);
			vk.Children.Add(tbl_PrivacyPolicy);
			vk.Children.Add(tbl_RateTheApp);
			vk.Children.Add(tbl_OfficialCommunity);
			right.Children.Add(tbl_Developers);
            right.Children.Add(tbl_DevML);
			right.Children.Add(tbl_DevSM);
			// Content is assigned before the inner grids are attached, and children added
			// afterwards still appear because root is already the displayed content.
			Content = root;
			root.Children.Add(vk);
			root.Children.Add(right);
			Animations.EnterContent(root, 100, 0, true, 1200, 400);
			// The image and its handlers exist only when IsDebugUser is above zero; at zero or
			// below, building ends after the animation call.
			if (SettingsDebug.IsDebugUser > 0)
			{
				var img = new Image
				{
					Stretch = Windows.UI.Xaml.Media.Stretch.None,
					Source = ImagesCache.Get("Others/dog"),
					VerticalAlignment = VerticalAlignment.Top,
					HorizontalAlignment = HorizontalAlignment.Left,
					Margin = new Thickness(0, 276, 0, 0)
				};
				// At 276, the image sits below the last link at 223.
				root.Children.Add(img);
				img.Tapped += async (o, e) =>
				{
					// Hides first and waits 100 ms before showing SettingsDebug, which receives
					// bck so its back action follows this flyout's mode.
					Hide();
					await Task.Delay(100);
					new SettingsDebug {bck = bck}.Show();
				};
				CursorEffect.Set(img);
				// Opacity gives press feedback: 0.8 on hover, back to 1 on exit, and 0.4 while
				// pressed.
				hoverPressed.Set(img, e => { img.Opacity = 0.8; }, e => { img.Opacity = 1; }, e => { img.Opacity = 0.4; });
				// The hint reads the first constructor argument of AssemblyDescriptionAttribute,
				// which the SDK writes from the project file's Description.
				Functions.AddHint(img, "VK_" + (string) typeof(App).GetTypeInfo().Assembly.CustomAttributes
									   .FirstOrDefault(ca => ca.AttributeType == typeof(AssemblyDescriptionAttribute))
									   .ConstructorArguments[0].Value);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Profile;
using Newtonsoft.Json.Linq;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Common.Services.Menu
{
    /// <summary>
    /// The full menu with the titles of the sections. It stands twice: down the left side in the
    /// Left popup (300 wide, opened by the Menu key on a wide window) and across the top in the
    /// Top bar, which is the top bar of every page while the window is too narrow for the Bar.
    /// Child 0 is the scroller of gen, the list of the sections.
    /// </summary>
    public sealed class Full : Grid
    {
        public static AdvancedBar Top;
        public static AdvancedPopup Left;

        public readonly bool IsLeft;
        public readonly StackPanel gen;
        public readonly ScrollViewer audio;
        public StackPanel audio_content = new StackPanel { Orientation = Orientation.Horizontal };
        public FrameworkElement bdays;

        private readonly BImage ava;
        private readonly TextBlock name;
        private readonly List<Grid> sections = new List<Grid>();
        private readonly HoverPressed hoverPressed = new HoverPressed();

        public Full(bool left)
        {
            IsLeft = left;
            Background = Brushes.VK_45_56_69;
            if (left)
            {
                Width = 300;
                Height = StaticObjects.Window.Height;
            }
            else
                Height = 182;

            gen = new StackPanel { Orientation = left ? Orientation.Vertical : Orientation.Horizontal };
            Children.Add(new ScrollViewer
            {
                Content = gen,
                Margin = new Thickness(0, 0, 0, left ? 82 : 0),
                Height = left ? double.NaN : 100,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalScrollMode = left ? ScrollMode.Disabled : ScrollMode.Enabled,
                HorizontalScrollBarVisibility = left ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Hidden,
                VerticalScrollMode = left ? ScrollMode.Enabled : ScrollMode.Disabled,
                VerticalScrollBarVisibility = left ? ScrollBarVisibility.Hidden : ScrollBarVisibility.Disabled
            });

            // The user's avatar and name open the profile.
            var profile = new StackPanel { Orientation = Orientation.Horizontal, Height = left ? 90 : 100, Background = Brushes.VK_Transparent, IsTapEnabled = true };
            profile.Children.Add(ava = new BImage(true) { Width = 50, Height = 50, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(20, 0, 0, 0) });
            profile.Children.Add(name = new TextBlock { FontSize = 14.667, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_White, VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis, MaxWidth = 200, Margin = new Thickness(14, 0, 20, 0) });
            profile.Tapped += (o, e) =>
            {
                HideAll(false);
                if (API.AccessToken != null) Functions.NavigateMenu(typeof(ProfilePage), API.UserId, true, true);
            };
            CursorEffect.Set(profile);
            gen.Children.Add(profile);

            foreach (var section in Bar.Sections)
                gen.Children.Add(GetButton(section));

            Children.Add(audio = Bar.GetAudioViewer());

            SetAva();
            SetInds();
        }

        /// <summary>
        /// Builds the two menus once the root grid holds the Bar: the top bar and the left popup.
        /// </summary>
        public static void Create()
        {
            Top = new AdvancedBar { ContentVerticalAlignment = VerticalAlignment.Top, ContentBackground = Brushes.VK_45_56_69 };
            Top.Content = new Full(false);
            Left = new AdvancedPopup { IsLightDismissEnabled = true, Child = new Full(true) };
        }

        /// <summary>
        /// Opens the left menu, sliding in from the edge, at the window's present height.
        /// </summary>
        public static void ShowLeft()
        {
            if (Left == null || Left.IsOpen)
                return;

            Left.Child.Height = StaticObjects.Window.Height;
            Left.IsOpen = true;
            Animations.ShowEdgeUI(Left.Child, -300, 0);
        }

        /// <summary>
        /// Closes both menus; express closes the top one without its slide.
        /// </summary>
        public static void HideAll(bool express)
        {
            if (Top != null && Top.IsOpen)
                Top.ShowCloseWithAnim(false, express, true);
            if (Left != null)
                Left.IsOpen = false;
        }

        public static void CheckAva()
        {
            foreach (var f in All())
                f.SetAva();
        }

        public static void UpdateInds()
        {
            foreach (var f in All())
                f.SetInds();
        }

        /// <summary>
        /// Shows the friends whose birthday is today after the sections.
        /// </summary>
        public void UpdateBDays(List<JToken> list)
        {
            if (bdays != null)
                gen.Children.Remove(bdays);
            bdays = null;

            if (list.Count == 0)
                return;

            bdays = Bar.GetBDays(list, true);
            bdays.Width = IsLeft ? 300 : 220;
            gen.Children.Add(bdays);
        }

        private static IEnumerable<Full> All()
        {
            if (Left != null) yield return (Full)Left.Child;
            if (Top != null) yield return (Full)Top.Content;
        }

        private void SetAva()
        {
            var data = (string[])StaticObjects.AppSet["Account_Data"];
            ava.Source = data == null ? null : ImagesCache.Get(data[2], false);
            name.Text = data == null ? "" : data[0];
        }

        private void SetInds()
        {
            foreach (var button in sections)
                Bar.SetBadge((TextBlock)button.Children[3], (int)((object[])((TextBlock)button.Children[3]).Tag)[0]);
        }

        /// <summary>
        /// A section of the full menu: child 0 is the selection mark, the Tag is the code.
        /// </summary>
        private Grid GetButton(object[] section)
        {
            var button = new Grid { Height = IsLeft ? 60 : 100, Width = IsLeft ? 300 : 110, IsTapEnabled = true, Background = Brushes.VK_Transparent, Tag = section[0] };
            button.Children.Add(new Grid { Width = IsLeft ? 4 : double.NaN, Height = IsLeft ? double.NaN : 4, HorizontalAlignment = IsLeft ? HorizontalAlignment.Left : HorizontalAlignment.Stretch, VerticalAlignment = IsLeft ? VerticalAlignment.Stretch : VerticalAlignment.Bottom, Background = Brushes.VK_157_167_178, Visibility = Visibility.Collapsed });
            button.Children.Add(new TextBlock { Text = (string)section[1], FontFamily = StaticObjects.SegoeUISymbol, FontSize = 22, Foreground = Brushes.VK_157_167_178, HorizontalAlignment = IsLeft ? HorizontalAlignment.Left : HorizontalAlignment.Center, VerticalAlignment = IsLeft ? VerticalAlignment.Center : VerticalAlignment.Top, Margin = IsLeft ? new Thickness(30, 0, 0, 0) : new Thickness(0, 24, 0, 0) });
            button.Children.Add(new TextBlock { Text = ((Func<string>)section[2])(), FontSize = 14.667, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_157_167_178, TextTrimming = TextTrimming.CharacterEllipsis, HorizontalAlignment = IsLeft ? HorizontalAlignment.Left : HorizontalAlignment.Center, VerticalAlignment = IsLeft ? VerticalAlignment.Center : VerticalAlignment.Top, Margin = IsLeft ? new Thickness(70, 0, 60, 0) : new Thickness(6, 60, 6, 0) });
            // The badge keeps the counter slot in its own Tag, since the button's Tag is the code.
            button.Children.Add(new TextBlock { FontSize = 12, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_White, HorizontalAlignment = IsLeft ? HorizontalAlignment.Right : HorizontalAlignment.Center, VerticalAlignment = IsLeft ? VerticalAlignment.Center : VerticalAlignment.Top, Margin = IsLeft ? new Thickness(0, 0, 30, 0) : new Thickness(40, 14, 0, 0), Visibility = Visibility.Collapsed, Tag = new object[] { section[4] } });

            CursorEffect.Set(button);
            hoverPressed.Set(button, e => button.Background = Brushes.VK_50_62_77, e => button.Background = Brushes.VK_Transparent, e => button.Background = Brushes.VK_41_51_64);
            button.Tapped += (o, e) => Bar.Open(section);
            sections.Add(button);
            return button;
        }
    }
}

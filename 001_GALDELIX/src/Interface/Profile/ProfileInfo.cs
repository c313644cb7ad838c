using Newtonsoft.Json.Linq;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Audios;
using GALDELIX.Interface.Communities;
using GALDELIX.Interface.Documents;
using GALDELIX.Interface.Friends;
using GALDELIX.Interface.Gifts;
using GALDELIX.Interface.MediaView;
using GALDELIX.Interface.Photos;
using GALDELIX.Interface.Videos;

namespace GALDELIX.Interface.Profile
{
    public static class ProfileInfo
    {
        /// <summary>
        /// Builds a 310x48 tile with the title on the left and the count right-aligned, trimmed
        /// with an ellipsis when it does not fit. Tapping runs the given action.
        /// </summary>
        public static Grid GetMicroBlock( string title, string count, Action task, ProfilePage page )
        {
            var grid = new Grid()
            {
                Width = 310,
                Height = 48,
                MinHeight = 48,
                Background = Brushes.VK_White,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness( 0, 0, 10, 10 )
            };
            grid.ColumnDefinitions.Add( new ColumnDefinition { Width = GridLength.Auto } );
            grid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) } );
            var head = new TextBlock()
            {
                Text = title,
                IsColorFontEnabled = false,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_71_116_168,
                Margin = new Thickness( 20, 12, 0, 0 )
            };
            var head_count = new TextBlock()
            {
                Text = count != "0" ? count.AsLongNumber() : "",
                Margin = new Thickness( 10, 18, 20, 0 ),
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_139_143_148,
                TextTrimming = TextTrimming.CharacterEllipsis,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            Grid.SetColumn( head, 0 );
            Grid.SetColumn( head_count, 1 );
            grid.Children.Add( head );
            grid.Children.Add( head_count );
            CursorEffect.Set( grid, null );
            grid.Tapped +=
                ( o, e ) =>
                {
                    task();
                };
            // The three callbacks set the text opacity to 0.8, 1 and 0.4 for the three hover and
            // press states in the order hoverPressed.Set passes them.
            page.hoverPressed.Set( grid,
                e =>
                {
                    head.Opacity = head_count.Opacity = 0.8;
                },
                e =>
                {
                    head.Opacity = head_count.Opacity = 1;
                },
                e =>
                {
                    head.Opacity = head_count.Opacity = 0.4;
                }
            );
            return grid;
        }
    }
}

/*
 * Stretches video grids and list panels so their content fills the window height. CheckHeights
 * resets every non-decorative ItemsView item to a base height and relays out, then grows the last
 * item of each column that is shorter than the space. CheckListsSpoiler shows all list tiles, then
 * either hides tiles from the end until the panel fits and shows lists_morer, or stretches the
 * last tile into the leftover space.
 */
using System.Linq;
using Windows.ApplicationModel.DataTransfer;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using Newtonsoft.Json;

namespace GALDELIX.Interface.Videos
{
    public static class VideosCompress
    {
        public static void CheckHeights(ItemsView itmz, string mode, double m1, double m2, bool album = false, int sz1 = 206, int sz2 = 208)
        {
            //Проверка ItemsView высоты
            if (itmz.ItemsCollection.Count == 0) return;

            foreach (ItemsViewItem i in itmz.ItemsCollection.Where(v => !v.IsDecorative))
            {
                i.FixedHeight = sz2;
                ((FrameworkElement)i.Content).Height = album || mode == "items" || mode == "list_search" ? sz1 : sz2;
            }
            // Relayout here so CalculatedHeight reflects the reset heights before the gaps are
            // measured.
            itmz.RearrangeAllItems();

            // Available height is the window height minus both margins and 3, e.g. 900 - 100 - 40
            // - 3 = 757.
            double ld = (double)StaticObjects.Window.Height - m1 - m2 - 3;
            foreach (ItemsViewColumn col in itmz.VirtColumns)
            {
                if (col.CalculatedHeight < ld && col.VirtItems.Count > 0)
                {
                    ItemsViewItem it = col.VirtItems[col.VirtItems.Count - 1];
                    // A column reaching 700 with ld at 757 gets 57 added to its last item; the
                    // content is then set 2 shorter for album, items and list_search modes.
                    it.FixedHeight += ld - col.CalculatedHeight;
                    ((FrameworkElement)it.Content).Height = it.FixedHeight - (album || mode == "items" || mode == "list_search" ? 2 : 0);
                }
            }
            itmz.RearrangeAllItems();
        }

        public static void CheckListsSpoiler(VideosPage page)
        {
            if (page.lists_cc.Visibility == Visibility.Collapsed || page.lists.Children.Count == 0) return;

            // Resetting every tile to visible and 208 keeps an earlier pass's hiding or stretching
            // out of the measurement.
            foreach (FrameworkElement f in page.lists.Children) { f.Visibility = Visibility.Visible; f.Height = 208; }
            page.lists_morer.Visibility = Visibility.Collapsed;
            page.lists.UpdateLayout();
            if (page.lists.ActualHeight > (double)StaticObjects.Window.Height - page.viewer.Margin.Top - page.viewer_content.Margin.Bottom - 38)
            {
                page.lists_morer.Visibility = Visibility.Visible;
                int i = page.lists.Children.Count - 1;
                page.lists.UpdateLayout();
                // This loop uses a margin of 50, stricter than the 38 that started trimming, and
                // hides tiles from the last one backwards, relaying out after each.
                while (page.lists.ActualHeight > (double)StaticObjects.Window.Height - page.viewer.Margin.Top - page.viewer_content.Margin.Bottom - 50)
                {
                    page.lists.Children[i].Visibility = Visibility.Collapsed;
                    page.lists.UpdateLayout();
                    i--;
                }
            }
            else
            {
                FrameworkElement f = (FrameworkElement)page.lists.Children[page.lists.Children.Count - 1];
                // The last tile takes the remaining space less 50, e.g. 800 available with a 650
                // panel adds 100.
                f.Height += (double)StaticObjects.Window.Height - page.viewer.Margin.Top - page.viewer_content.Margin.Bottom - page.lists.ActualHeight - 50;
            }
        }
    }
}

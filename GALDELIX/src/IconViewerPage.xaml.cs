/*
 * Fills an observable list with one entry per public static string field of IconFont, pairing the
 * field name with its glyph, and binds the page to itself so its XAML can show each glyph as a
 * 32-unit black FontAwesome image.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using IconPicker;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SQLite;

namespace GALDELIX
{
    public class IconInfo
    {
        public string Name { get; set; }
        public string Glyph { get; set; }
        /// <summary>
        /// Builds a new image source on every read, so it always reflects the current Glyph.
        /// </summary>
        public FontImageSource IconSource => new FontImageSource
        {
            Glyph = Glyph,
            FontFamily = "FontAwesome",
            Size = 32,
            Color = Colors.Black
        };
    }

    public partial class IconViewerPage : ContentPage
    {
        public ObservableCollection<IconInfo> Icons { get; set; } = new ObservableCollection<IconInfo>();

        public IconViewerPage()
        {
            InitializeComponent();
            BindingContext = this;
            LoadIcons();
        }

        private void LoadIcons()
        {
            var fields = typeof(IconFont).GetFields(BindingFlags.Public | BindingFlags.Static);

            foreach (var field in fields)
            {
                // Fields holding anything other than a string are skipped.
                if (field.GetValue(null) is string glyph)
                {
                    Icons.Add(new IconInfo { Name = field.Name, Glyph = glyph});
                }
            }
        }
    }
}

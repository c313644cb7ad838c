// Stand-in for the Bing.Maps map control (Map, MapLayer, Location, MapType), which no registry here serves: a plain panel that keeps a centre and zoom and arranges children at their MapLayer positions; it draws no imagery and fetches nothing.
using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace Bing.Maps
{
    public enum MapType { Road, Aerial }

    /// <summary>
    /// A point on the map in degrees.
    /// </summary>
    public sealed class Location
    {
        public Location() { }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>
    /// The attached position of a map child.
    /// </summary>
    public static class MapLayer
    {
        public static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached("Position", typeof(Location), typeof(MapLayer), new PropertyMetadata(null, PositionChanged));

        public static void SetPosition(DependencyObject element, Location location) => element.SetValue(PositionProperty, location);

        public static Location GetPosition(DependencyObject element) => (Location)element.GetValue(PositionProperty);

        private static void PositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element && element.Parent is Map map)
                map.InvalidateArrange();
        }
    }

    /// <summary>
    /// A plain map surface: it keeps its centre and zoom and keeps children on their positions
    /// with the Web Mercator projection (256 pixels a tile at the whole zoom level).
    /// </summary>
    public class Map : Panel, IDisposable
    {
        private const double TileSize = 256;
        private const double MaxLatitude = 85.05112878;

        private Location center = new Location(0, 0);
        private double zoom = 1;

        public Map()
        {
            Background = new SolidColorBrush(Windows.UI.Color.FromArgb(255, 229, 227, 223));
        }

        public MapType MapType { get; set; }

        public double MinZoomLevel => 1;

        public double MaxZoomLevel => 20;

        public double ZoomLevel => zoom;

        public void SetView(Location location) => SetView(location, zoom);

        public void SetView(Location location, double zoomLevel)
        {
            center = new Location(location.Latitude, location.Longitude);
            zoom = Clamp(zoomLevel, MinZoomLevel, MaxZoomLevel);
            InvalidateArrange();
        }

        public void SetZoomLevel(double zoomLevel)
        {
            zoom = Clamp(zoomLevel, MinZoomLevel, MaxZoomLevel);
            InvalidateArrange();
        }

        /// <summary>
        /// The location under a point of this control, or false while it has no size.
        /// </summary>
        public bool TryPixelToLocation(Point pixel, out Location location)
        {
            location = null;
            if (ActualWidth <= 0 || ActualHeight <= 0)
                return false;
            var scale = WorldSize();
            var c = ToWorld(center);
            var x = c.X + pixel.X - ActualWidth / 2;
            var y = c.Y + pixel.Y - ActualHeight / 2;
            var lon = x / scale * 360 - 180;
            var n = Math.PI - 2 * Math.PI * y / scale;
            var lat = 180 / Math.PI * Math.Atan(Math.Sinh(n));
            location = new Location(Clamp(lat, -MaxLatitude, MaxLatitude), lon - 360 * Math.Floor((lon + 180) / 360));
            return true;
        }

        /// <summary>
        /// The point of this control that shows a location.
        /// </summary>
        public Point LocationToPixel(Location location)
        {
            var c = ToWorld(center);
            var p = ToWorld(location);
            return new Point(p.X - c.X + ActualWidth / 2, p.Y - c.Y + ActualHeight / 2);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (var child in Children)
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        /// <summary>
        /// A child with a position is put with its top left corner on that point (its margin then
        /// moves it, e.g. so a pin's tip marks the spot); one without fills the map.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (var child in Children)
            {
                var location = MapLayer.GetPosition(child);
                if (location == null)
                    child.Arrange(new Rect(0, 0, finalSize.Width, finalSize.Height));
                else
                {
                    var point = LocationToPixel(location);
                    child.Arrange(new Rect(point, child.DesiredSize));
                }
            }
            Clip = new RectangleGeometry { Rect = new Rect(0, 0, finalSize.Width, finalSize.Height) };
            return finalSize;
        }

        public void Dispose()
        {
            Children.Clear();
            Background = null;
        }

        private double WorldSize() => TileSize * Math.Pow(2, Math.Round(zoom));

        private Point ToWorld(Location location)
        {
            var scale = WorldSize();
            var lat = Clamp(location.Latitude, -MaxLatitude, MaxLatitude) * Math.PI / 180;
            var x = (location.Longitude + 180) / 360 * scale;
            var y = (1 - Math.Log(Math.Tan(lat) + 1 / Math.Cos(lat)) / Math.PI) / 2 * scale;
            return new Point(x, y);
        }

        private static double Clamp(double value, double min, double max) => value < min ? min : value > max ? max : value;
    }
}

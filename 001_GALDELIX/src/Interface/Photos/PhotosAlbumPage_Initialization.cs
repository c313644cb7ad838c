using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Imaging;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Interface.Photos
{
	public sealed partial class PhotosAlbumPage
	{
		private Grid viewer_content;
		private Grid filter_btn;
		private Grid list_bck;
		private ProgressBar progress_b;
		private TextBlock nuller;
		private TextBlock headers;
		private TextBlock filter_btn_hint;
		private ScrollViewer viewer;

		public ItemsView lists;

		public BarButton btn_edit;
		public BarButton btn_delete;
		public BarButton btn_cover;
		public BarButton btn_clear;
		public BarButton btn_move;

		private void Header_dop_OnTapped(object sender, TappedRoutedEventArgs y)
		{
			// Opens the upload flow for this album and passes the handlers it needs for resize and
			// keyboard input.
			PhotosAlbumOperations.AddingPhotos(album_id, this, PhotosAlbumOperations.UploadSizeChanged,
				PhotosAlbumOperations.DispatcherOnAcceleratorKeyActivated, hoverPressed, filter_btn);
		}

		private void Header_OnHover(FrameworkElement e) { headers.Opacity = 0.8; }

		private void Header_OnNormal(FrameworkElement e) { headers.Opacity = 1; }

		private void Header_OnPressed(FrameworkElement e) { headers.Opacity = 0.4; }

		private void Btn_edit_OnClick(object o, RoutedEventArgs e) { PhotosAlbumOperations.Btn_edit_OnClick(this); }

		private void Btn_delete_OnClick(object o, RoutedEventArgs e) { PhotosAlbumOperations.Btn_delete_OnClick(this, o); }

		private void Btn_cover_OnClick(object o, RoutedEventArgs e) { PhotosAlbumOperations.Btn_cover_OnClick(this); }

		private void Btn_move_OnClick(object o, RoutedEventArgs e) { PhotosAlbumOperations.Btn_move_OnClick(this); }

		/// <summary>
		/// Builds a tile from the "x" size as its thumbnail plus the largest size; only the owner's
		/// real albums get editable tiles.
		/// </summary>
		ItemsViewItem CreatePhotoItem(Newtonsoft.Json.Linq.JToken a)
		   => PhotosObjects.GetPhoto((string)a["owner_id"], (string)a["id"], ImagesCache.Get(Functions.GetSize(a["sizes"], "x")[0], false), Functions.GetMaxPhotoSize(a["sizes"]), hoverPressed,
			   owner_id == API.UserId && album_id != "_all" && album_id != "_user", this, lists, owner_id, album_id, this, a, false, false);
	}
}

#region

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

#endregion

namespace GALDELIX.Interface.Documents
{
	public sealed partial class DocumentsPage
	{
		private BarButton btn_delete;
		private BarButton btn_add;
		private BarButton btn_clear;

		/// <summary>
		/// Lays the bar out for the current selection: with nothing selected it closes again; the
		/// owner's own documents can be deleted, anyone else's added to the signed-in user's
		/// documents, and the selection can always be cleared.
		/// </summary>
		public void AppBar_OnOpened(object sender, object e)
		{
			if (selected.Count == 0)
			{
				BottomAppBar.ShowCloseWithAnim(false, true, false);
				return;
			}

			// The buttons are made the first time the bar has something to show.
			if (btn_clear == null)
			{
				appbar_cont.Children.Add(btn_delete = new BarButton { Tag = Localizations.Delete, Column = 0, Content = "\uE107" });
				appbar_cont.Children.Add(btn_add = new BarButton { Tag = Localizations.AddToMe, Column = 0, Content = "\uE109" });
				appbar_cont.Children.Add(btn_clear = new BarButton { Tag = Localizations.ClearSelection, Column = 1, Content = "\uE26A" });
				btn_delete.Click += Btn_delete_OnClick;
				btn_add.Click += Btn_add_OnClick;
				btn_clear.Click += (o, a) => ClearSelection();
			}

			btn_delete.Visibility = uid == API.UserId ? Visibility.Visible : Visibility.Collapsed;
			btn_add.Visibility = uid == API.UserId ? Visibility.Collapsed : Visibility.Visible;
		}

		/// <summary>
		/// Right deselects an item it is given again, so each pass shrinks the selection.
		/// </summary>
		private void ClearSelection()
		{
			while (selected.Count > 0)
				Right(selected[0]);
		}

		/// <summary>
		/// After confirmation the selected documents leave the list at once, the paging offset
		/// drops by their number, and then each is deleted on the server; failures are ignored.
		/// </summary>
		private void Btn_delete_OnClick(object sender, RoutedEventArgs e)
		{
			Button confirm = DeleteAcception.Show(Localizations.YouAreAboutToDeleteThisDocument, Localizations.DeleteDocument, 272, 144,
				Functions.GetRealRect((FrameworkElement)sender), new Thickness(Common.Services.Menu.Bar.Current.Visibility == Visibility.Visible ? 95 : 5, StaticObjects.Window.Height - 253, 0, 0), 5);
			confirm.Click += async (o, a) =>
			{
				var removed = selected.ToList();
				// The Tag of a document grid is {owner id, document id}, as GetDoc sets it.
				var ids = removed.Select(item => (string[])item.Content.Tag).ToList();
				Animations.ElementRemovedAnimation(removed);
				ClearSelection();
				await Task.Delay(200);
				list.RemoveItems(removed);
				proload.Offset -= removed.Count;
				CheckNuller();
				foreach (var id in ids)
				{
					try
					{
						await API.docs.delete(id[0], id[1]);
					}
					catch
					{
					}
				}
			};
		}

		/// <summary>
		/// Copies the selected documents of another owner into the signed-in user's documents.
		/// </summary>
		private async void Btn_add_OnClick(object sender, RoutedEventArgs e)
		{
			var ids = selected.Select(item => (string[])item.Content.Tag).ToList();
			ClearSelection();
			foreach (var id in ids)
			{
				try
				{
					await API.docs.add(id[0], id[1]);
				}
				catch
				{
				}
			}
		}
	}
}

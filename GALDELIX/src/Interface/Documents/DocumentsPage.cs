/*
 * Shows a user's documents as a paged, horizontally scrolling list of tiles, with the whole layout
 * built in code. On first navigation the page takes the user id from the navigation parameter and
 * calls RunProload. RunProload fetches one batch sized by partion from proload.Offset, turns each
 * item into a tile through GetDoc, appends the tiles and retries every 500 ms after a failure.
 * Scrolling and window resizes ask for further batches only while proload.Can is true, and they
 * clear it first so that only one load runs at a time. Right toggles a tile's selection; while
 * selected is non-empty, tapping a tile toggles it instead of opening it.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Common.Services;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

#endregion

namespace GALDELIX.Interface.Documents
{
	public sealed partial class DocumentsPage : AdvancedPage
	{
		#region Vars

		/// <summary>
		/// Batch size from Functions.GetPartion(50), recomputed on every resize; it is sent as the
		/// request count and added to proload.Offset after each batch.
		/// </summary>
		public int partion;
		public bool upload_inited;
		/// <summary>
		/// Keeps a single resize wait loop running; resizes that arrive during the wait only
		/// recompute partion.
		/// </summary>
		private bool is_size_change_need;
		public Canvas upload_popup;
		public ScrollViewer viewer;
		public ItemsView list;
		public readonly HoverPressed hoverPressed = new HoverPressed();
		private TextBlock nuller;
		public TextBlock filter_btn_hint;
		public TextBlock headers;
		private TextBlock proheader;
		/// <summary>
		/// Starts as the signed-in user and is replaced by the navigation parameter on first
		/// navigation; requests and tile tags use it.
		/// </summary>
		public string uid = API.UserId;
		public readonly Proload proload = new Proload();
		public Grid viewer_content;
		public Grid filter_btn;
		public Grid appbar_cont;
		public ProgressBar progress_b;
		/// <summary>
		/// Tiles toggled on by Right, in selection order.
		/// </summary>
		public readonly List<ItemsViewItem> selected = new List<ItemsViewItem>();

		#endregion

		public DocumentsPage()
		{
			InitializeComponent();
			StaticObjects.Window.Changed += CurrentOnSizeChanged;
			// Runs once at construction with null arguments so the content is sized and the first
			// resize check starts.
			this.CurrentOnSizeChanged(null, null);
		}

		private void InitializeComponent()
		{
			Grid header_grid;
			ImageButton add_btn;
			Grid a = new Grid()
			{
				Background = Brushes.VK_237_242_247,

				#region Grid

				Children = {
					(header_grid = new Grid()
					{
						VerticalAlignment = VerticalAlignment.Top,
						HorizontalAlignment = HorizontalAlignment.Stretch,
						Margin = new Thickness(79, 47, 0, 0),
						ColumnDefinitions = {
							new ColumnDefinition()
							{
								Width =
							                new GridLength(1, GridUnitType.Star)
							},
							new ColumnDefinition()
							{
								Width =
							                GridLength.Auto
							}
						},
						Children = {
							(headers = new TextBlock()
							{
								Text = Localizations.Documents,
								FontSize = 36.667,
								CharacterSpacing = 10,
								FontWeight =
								FontWeights.Light,
								Foreground = Brushes.VK_58_72_89,
								VerticalAlignment = VerticalAlignment.Top,
								HorizontalAlignment = HorizontalAlignment.Left
							}),
							(filter_btn = new Grid()
							{
								VerticalAlignment = VerticalAlignment.Top,
								HorizontalAlignment = HorizontalAlignment.Right,
								Margin = new Thickness(0, 6, 60, 0),
								IsTapEnabled = true,
								Background = Brushes.VK_Transparent,
								Children =
								{
									(filter_btn_hint = new TextBlock()
									{
										VerticalAlignment = VerticalAlignment.Top,
										Margin = new Thickness(0, 8, 39, 0),
										Foreground =
											Brushes.VK_58_72_89,
										HorizontalAlignment = HorizontalAlignment.Right,
										CharacterSpacing = 20,
										FontSize = 12,
										FontWeight = FontWeights.SemiLight,
										Text = Localizations.AddDocument
									}),

									(add_btn = new ImageButton()
									{
										HorizontalAlignment = HorizontalAlignment.Right
									})
								}
							}),

							(proheader = new TextBlock()
							{
								IsColorFontEnabled = false,
								FontSize = 21.333,
								CharacterSpacing = 10,
								FontWeight = FontWeights.Light,
								Foreground = Brushes.VK_139_143_148,
								VerticalAlignment = VerticalAlignment.Top,
								HorizontalAlignment = HorizontalAlignment.Left,
								Margin = new Thickness(20, 14, 0, 0)
							})
						}
					}),

					(progress_b = new ProgressBar()
					{
						MinHeight = 5,
						Margin = new Thickness(0, 2, 0, 0),
						IsIndeterminate = true,
						VerticalAlignment = VerticalAlignment.Top,
						Style = (Style) Windows.UI.Xaml.Application.Current.Resources["ProgressBarStyleCustom"]
					}),
				(viewer = new ScrollViewer()
						{
							Margin = new Thickness(0, 110, 0, 0),
							Style = (Style) Windows.UI.Xaml.Application.Current.Resources["ViewerHorizontal"],
							Content =
							        viewer_content = new Grid()
							        {
							        	VerticalAlignment =
							        VerticalAlignment.Top,
							        	HorizontalAlignment =
							        HorizontalAlignment.
							        	Left,
							        	Margin =
							        new Thickness(80, 0, 60,
							                      38),
							        	Height =
							        StaticObjects.
							        	Window.Height - 148,
							        	MinWidth =
							        StaticObjects.Window.ContentWidth - 140,
							        	Background =
							        Brushes.VK_White,
							        	Visibility =
							        Visibility.Collapsed,
							        	Children =
							        {
												(list = new ItemsView()),

												(this.nuller = new TextBlock()
												{
													Margin = new Thickness(20, 20, 0, 0),
													Text = Localizations.NoDocuments,
															FontSize = 21.333,
															CharacterSpacing = 10,
															FontWeight =
															FontWeights.Light,
															Foreground =
															Brushes.VK_139_143_148,
															VerticalAlignment =
															VerticalAlignment.Top,
															HorizontalAlignment =
															HorizontalAlignment.Left
												})
							        }
							        }
						})
				}

				#endregion
			};

			add_btn.Update(ImagesCache.Get("Buttons/Add/Standard/base"),
				ImagesCache.Get("Buttons/Add/Standard/hover"),
				ImagesCache.Get("Buttons/Add/Standard/pressed"));

			CursorEffect.Set(headers, null);
			CursorEffect.Set(filter_btn, null);
			Grid.SetColumn(headers, 0);
			Grid.SetColumn(filter_btn, 1);
			Grid.SetColumn(proheader, 1);
			headers.Tapped += Header_OnTapped;
			filter_btn.Tapped += FilterBtnOnTapped;
			hoverPressed.Set(headers, e => headers.Opacity = 0.8, e => headers.Opacity = 1, e => headers.Opacity = 0.4);

			list.Padding = new Thickness(0, 0, 20, 0);
			Functions.CreateProloading(viewer, this.Viewer_OnViewChanged, false, false);

			var appbar = new AdvancedBar()
			{
				ContentBackground = Brushes.VK_231_234_237,
				ParentPage = this
			};

			this.appbar_cont = new Grid();
			appbar.Content = this.appbar_cont;
			BottomAppBar = appbar;
			appbar.Opened += AppBar_OnOpened;

			Content = a;

			viewer_content.Height = StaticObjects.Window.Height - 148;

			CoreWindow.GetForCurrentThread().Dispatcher.AcceleratorKeyActivated +=
				this.DispatcherOnAcceleratorKeyActivated;
		}

		private void FilterBtnOnTapped(object sender, TappedRoutedEventArgs e)
		{
			// Despite its name, filter_btn is the add button, and tapping it hands this page to
			// the upload flow.
			DocumentsUpload.UploadDoc(this);
		}

		#region SizeChanged Check

		private async void CurrentOnSizeChanged(object sender, WindowSizeChangedEventArgs e)
		{
			this.partion = Functions.GetPartion(50);

			if (!this.is_size_change_need)
			{
				this.is_size_change_need = true;
				// Waits while no page is current or another page is, and stops waiting if this
				// page is no longer actual.
				while (!StaticObjects.RootFrame.HasCurrentPage || StaticObjects.RootFrame.CurrentPage.Page != this && this.is_actual_page)
					await Task.Delay(100);

				if (!this.is_actual_page) return;

				this.is_size_change_need = false;
				// 148 is the viewer's top margin of 110 plus the content's bottom margin of 38;
				// 140 below is the left and right margins of 80 and 60.
				viewer_content.Height = StaticObjects.Window.Height - 148;
				viewer_content.MinWidth = StaticObjects.Window.ContentWidth - 140;
				this.partion = Functions.GetPartion(50);
				// A grown window can make partion larger than the number of items requested so
				// far, leaving space unfilled; for example, offset 30 and a new partion of 40
				// triggers another load.
				if (this.viewer_content.Visibility == Visibility.Visible && this.partion > this.proload.Offset && this.proload.Can)
				{
					this.progress_b.Visibility = Visibility.Visible;
					// Can is cleared before loading so that a scroll event cannot start a parallel
					// request.
					this.proload.Can = false;
					this.RunProload();
				}

				this.CheckNuller();
				this.CheckHeaderButton();
			}
		}

		private async void CheckHeaderButton()
		{
			await Task.Delay(50);
			if (filter_btn.Visibility == Visibility.Collapsed) return;
			this.filter_btn_hint.Visibility = Visibility.Visible;
			headers.Margin = new Thickness(0, 0, 0, 0);
			headers.UpdateLayout();
			filter_btn.UpdateLayout();

			// ActualWidth stays 0 until layout has run, so it is polled every 50 ms.
			while (this.headers.ActualWidth == 0)
			{
				await Task.Delay(50);
				headers.UpdateLayout();
				filter_btn.UpdateLayout();
			}

			// With a header 300 wide, a button 250 wide and a content width of 700, the total of
			// 750 exceeds 700, so the hint is hidden.
			if (this.headers.ActualWidth + this.filter_btn.ActualWidth + 200 > StaticObjects.Window.ContentWidth)
			{
				this.filter_btn_hint.Visibility = Visibility.Collapsed;
				headers.Margin = new Thickness(0, 0, 60, 0);
			}
		}


		#endregion

		private void DispatcherOnAcceleratorKeyActivated(CoreDispatcher sender, AcceleratorKeyEventArgs e)
		{
			Functions.ScrollByKey(this.viewer, e, null, this);
		}

		#region RunProload

		public override void OnNavigatedTo(AdvancedFrame.NavigationEventArgs e)
		{
			Animations.FeatheredEnter(new List<FrameworkElement>()
			{
				headers, proheader, filter_btn, viewer_content
			}, true);

			// A collapsed viewer_content means nothing has loaded yet; returning to an already
			// filled page keeps its list and uid.
			if (this.viewer_content.Visibility == Visibility.Collapsed)
			{
				this.uid = (string) e.Parameter;
				// Documents can only be added to the signed-in user's own list.
				if (this.uid != API.UserId) this.filter_btn.Visibility = Visibility.Collapsed;
				this.RunProload();
			}

			this.CheckHeaderButton();
		}

		public void CheckNuller()
		{
			// The empty text appears only when no load is in flight and the list has no items.
			if (this.progress_b.Visibility == Visibility.Collapsed && this.list.ItemsCollection.Count == 0)
			{
				if (this.nuller.Visibility == Visibility.Collapsed)
				{
					this.nuller.Visibility = Visibility.Visible;
					Animations.FeatheredEnter(new List<FrameworkElement>() {nuller}, false);
				}
			}
			else this.nuller.Visibility = Visibility.Collapsed;
		}

		private void Viewer_OnViewChanged(object sender, ScrollViewerViewChangingEventArgs e)
		{
			if (this.proload.Can)
			{
				this.progress_b.Visibility = Visibility.Visible;
				this.proload.Can = false;
				this.RunProload();
			}
		}

		private async void RunProload()
		{
			// The item count before adding decides between animating the whole content on the
			// first batch and animating only the items from index i onward.
			int i = this.list.ItemsCollection.Count;
			bool failed = false;

			try
			{
				string response = await API.docs.get(this.partion.ToString(), this.proload.Offset.ToString(), this.uid);

				JToken jContent = JToken.Parse(response)["response"];
				var itemscollection = new List<ItemsViewItem>();
				foreach (var v in jContent["items"])
				{
					Grid Doc_grid = GetDoc(v, this.hoverPressed, this.uid);

					var item = new ItemsViewItem()
					{
						FixedHeight = 80,
						FixedWidth = 360,
						Content = Doc_grid
					};

					itemscollection.Add(item);

					Doc_grid.Tapped += (o, e) =>
					{
						if (this.selected.Count > 0) Right(item);
						else Links.OpenLink(new Uri((string) v["url"]), true);
					};

					new LongRightTapped(Doc_grid).Holding += (x, y) => Right(item);
				}

				this.viewer_content.Visibility = Visibility.Visible;
				this.list.AddItems(itemscollection);
				this.progress_b.Visibility = Visibility.Collapsed;
				this.CheckNuller();

				// The offset advances by partion, not by the number of items returned; with a
				// count of 120 and a partion of 50, Can becomes true, true, then false.
				this.proload.Offset += this.partion;
				this.proload.Can = (int) jContent["count"] > this.proload.Offset;

				if (i == 0)
				{
					#region Version_Custom
					Animations.EnterContent(this.viewer_content, 20, 0, false, 1000, 400);
					#endregion
				}
				else
					Animations.ItemsViewAdding(this.list, i);
			}
			catch
			{
				// Any exception, including a malformed response, leads to a retry.
				failed = true;
			}

			// Can stays false during retries, so scrolling cannot add a second request.
			if (failed && this.is_actual_page)
			{
				await Task.Delay(500);
				this.RunProload();
			}
		}

		private void Right(ItemsViewItem res)
		{
			// Relies on GetDoc's child order: image, title, type and size, corner polygon, check
			// image.
			Grid doc_grid = res.Content;
			// The background brush itself records whether the tile is selected.
			if (doc_grid.Background == Brushes.VK_88_133_184)
			{
				doc_grid.Background = Brushes.VK_Transparent;
				((TextBlock) doc_grid.Children[1]).Foreground = Brushes.VK_Black;
				((TextBlock) doc_grid.Children[2]).Foreground = Brushes.VK_139_143_148;
				doc_grid.Children[4].Visibility = doc_grid.Children[3].Visibility = Visibility.Collapsed;
				this.selected.Remove(res);
				// Removing the last selection unsticks the bar and closes the bars.
				if (this.selected.Count == 0)
				{
					this.BottomAppBar.IsSticky = false;
					Functions.CloseBars();
				}
			}
			else
			{
				doc_grid.Background = Brushes.VK_88_133_184;
				((TextBlock) doc_grid.Children[1]).Foreground = Brushes.VK_White;
				((TextBlock) doc_grid.Children[2]).Foreground = Brushes.VK_188_205_224;
				doc_grid.Children[4].Visibility = doc_grid.Children[3].Visibility = Visibility.Visible;
				this.selected.Add(res);
				this.BottomAppBar.IsSticky = this.BottomAppBar.IsOpen = true;
			}

			// Called after every toggle with null arguments, the same way as the Opened handler.
			this.AppBar_OnOpened(null, null);
		}

		public static Grid GetDoc(JToken js, HoverPressed hoverPressed, string uid)
		{
			// Tag pairs the owner uid with the document id.
			Grid Doc_grid = new Grid()
			{
				Width = 360,
				Height = 80,
				Background = Brushes.VK_Transparent,
				IsTapEnabled = true,
				Margin = new Thickness(10, 10, 0, 0),
				Tag = new string[] {uid, (string) js["id"]}
			};

			// The constructor flag tells whether the item has a photo; items without one show the
			// generic document icon.
			BImage attacImage = new BImage((js["photo_100"] != null))
			{
				Height = 60,
				Width = 60,
				Source = js["photo_100"] != null ? ImagesCache.Get((string) js["photo_100"]) : ImagesCache.Get("Attachments/doc60"),
				Margin = new Thickness(10, 10, 0, 0)
			};

			attacImage.SetBackground(Brushes.VK_240_240_240);

			Doc_grid.Children.Add(attacImage);

			Doc_grid.Children.Add(new TextBlock()
			{
				#region Version_Custom
				Text = Functions.ToViewText((string)js["title"], TextWrapping.NoWrap),
				#endregion
				IsColorFontEnabled = false,
				FontSize = 21.333,
				CharacterSpacing = 10,
				FontWeight = FontWeights.Light,
				Foreground = Brushes.VK_46_48_51,
				Margin = new Thickness(80, 16, 10, 0),
				TextTrimming = TextTrimming.CharacterEllipsis
			});

			// Shows the uppercased extension, a comma and then the formatted size.
			Doc_grid.Children.Add(new TextBlock()
			{
				#region Version_Custom
				Text = ((string)js["ext"]).ToUpper() + ", "+ Functions.GetFileSize((int)js["size"]),
				#endregion
				Margin = new Thickness(81, 47, 10, 0),
				FontSize = 14.667,
				CharacterSpacing = 20,
				LineHeight = 25,
				FontWeight = FontWeights.SemiLight,
				Foreground = Brushes.VK_139_143_148,
				TextWrapping = TextWrapping.Wrap,
				MaxLines = 2,
				TextTrimming = TextTrimming.CharacterEllipsis
			});

			Doc_grid.Children.Add(new Polygon()
			{
				Fill = Brushes.VK_88_133_184,
				Visibility = Visibility.Collapsed,
				HorizontalAlignment = HorizontalAlignment.Right,
				VerticalAlignment = VerticalAlignment.Top,
				Points = new PointCollection()
				{
					new Windows.Foundation.Point(0, 0),
					new Windows.Foundation.Point(48, 0),
					new Windows.Foundation.Point(48, 48)
				}
			});

			Doc_grid.Children.Add(new Image()
			{
				Stretch = Windows.UI.Xaml.Media.Stretch.None,
				Source = ImagesCache.Get("Others/selected"),
				HorizontalAlignment = HorizontalAlignment.Right,
				VerticalAlignment = VerticalAlignment.Top,
				Margin = new Thickness(0, 10, 9, 0),
				Visibility = Visibility.Collapsed
			});

			// Hover effects change only unselected tiles so that they do not overwrite the
			// selection color; no pressed action is set.
			hoverPressed.Set(Doc_grid, e =>
			{
				if (((Grid) e).Background != Brushes.VK_88_133_184)
					((Grid) e).Background = Brushes.VK_240_242_245;
			}, e =>
			{
				if (((Grid) e).Background != Brushes.VK_88_133_184)
					((Grid) e).Background = Brushes.VK_Transparent;
			}, null);

			CursorEffect.Set(Doc_grid, null);
			TiltEffect.Set(Doc_grid);
			return Doc_grid;
		}

		public void Header_OnTapped(object sender, TappedRoutedEventArgs e)
		{
			this.viewer.UpdateLayout();
			// Scrolls the list back to its horizontal start.
			this.viewer.ChangeView(0, null, null);
		}

		#endregion
	}
}

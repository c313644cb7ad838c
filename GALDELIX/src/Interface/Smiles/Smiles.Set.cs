/*
 * Builds a modal overlay for one sticker set from a JSON record: a header with a cover image,
 * title, author and description, a buy or add button, an optional gift button, and a wrap grid of
 * every sticker in the set. Show can hide a store popup passed in, and that popup is reopened when
 * this overlay is dismissed with Escape or a tap outside the card. Buying goes through
 * SmilesStore.BuySet; after success the button is swapped for an "Added" label by ToAdd. The
 * fields keep the overlay parts so the key, resize and tap handlers can reach them after Show
 * returns, and the key and resize subscriptions are removed when the popup closes.
 */
using System;
using System.Linq;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Gifts;

#region

using Windows.System;

#endregion

namespace GALDELIX.Interface.Smiles
{
	/// <summary>
	/// One instance drives one overlay; Show must run before any handler, because the handlers read
	/// the fields it sets.
	/// </summary>
	public sealed class SmilesSet
	{
		private AdvancedPopup popup_settings;
		private Canvas back_settings;
		private Image exist_settings;
		private Border brd_settings;
		private ScrollViewer viewer_settings;
		private SmilesStore stores;
		private WrapPanel wrap;

		private readonly HoverPressed hoverPressed = new HoverPressed();

		public void Show(SmilesStore str, JToken info, SmilesPage pages)
		{
			stores = str;
			// The store popup is only hidden, not destroyed, so the dismiss handlers can reopen it
			// as long as stores is still set.
			if (stores != null) stores.popup_store.IsOpen = false;

			// Any missing JSON key or failed cast while building aborts Show silently, and the
			// popup may never open.
			try
			{
				// This id is the key used later to find the set in StickersSettings, in the store
				// grid tiles and in the gift catalog.
				var id = (string) info["product"]["id"];

				popup_settings = new AdvancedPopup();

				back_settings = new Canvas
				{
					Height = StaticObjects.Window.Height,
					Width = StaticObjects.Window.Width,
					Background = Brushes.GetOpacity(Brushes.VK_6_10_15, 102),
					Tag = true
				};

				viewer_settings = new ScrollViewer
				{
					Style = (Style) Application.Current.Resources["ViewerVertical"],
					Height = StaticObjects.Window.Height,
					Width = StaticObjects.Window.Width
				};

				var viewer_content = new Grid
				{
					Background = Brushes.VK_Transparent,
					IsTapEnabled = true,
					Tag = true
				};

				brd_settings = new Border
				{
					Width = 524,
					BorderBrush = Brushes.GetOpacity(Brushes.VK_Black, 26),
					BorderThickness = new Thickness(2),
					Background = Brushes.VK_White,
					VerticalAlignment = VerticalAlignment.Center,
					HorizontalAlignment = HorizontalAlignment.Center,
					Margin = new Thickness(0, 30, 0, 30)
				};

				var content = new StackPanel
				{
					Orientation = Orientation.Vertical,
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalAlignment = VerticalAlignment.Top,
					Tag = true,
					Margin = new Thickness(0, 0, 0, 19)
				};

				var prod = info["product"]["stickers"];

				var header = new Grid
				{
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalAlignment = VerticalAlignment.Top,
					Background = Brushes.VK_239_241_243,
					MinHeight = 184
				};

				header.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
				header.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});

				var h_cc = new Grid
				{
					HorizontalAlignment = HorizontalAlignment.Left,
					VerticalAlignment = VerticalAlignment.Top,
					Height = 128,
					Width = 150,
					Margin = new Thickness(0, 28, 0, 0)
				};

				// The cover is the first sticker id and loads the 256 variant whenever the scale
				// is not 100, while the grid images below switch to 256 only at scale 180.
				h_cc.Children.Add(new Image
				{
					Stretch = Stretch.Uniform,
					Height = 128,
					Source = ImagesCache.Get(((string) prod["base_url"]) + ((string) prod["sticker_ids"][0]) + "/" +
					                         (StaticObjects.Window.Scale != 100 ? "256" : "128") + "b.png", false)
				});

				header.Children.Add(h_cc);

				// Spanning every row keeps the cover at the left of both header rows, and the text
				// blocks sit to its right through their 150 left margin.
				Grid.SetRowSpan(h_cc, int.MaxValue);

				header.Children.Add(new TextBlock
				{
					FontWeight = FontWeights.Light,
					FontSize = 21.333,
					CharacterSpacing = 10,
					Foreground = Brushes.VK_71_116_168,
					Text = ((string) info["product"]["title"]).ToViewText(TextWrapping.NoWrap),
					TextTrimming = TextTrimming.CharacterEllipsis,
					Margin = new Thickness(150, 29, 28, 0)
				});

				header.Children.Add(new TextBlock
				{
					FontWeight = FontWeights.SemiLight,
					Foreground = Brushes.VK_139_143_148,
					FontSize = 14.667,
					CharacterSpacing = 20,
					Text = ((string) info["author"]).ToViewText(TextWrapping.NoWrap),
					Margin = new Thickness(150, 55, 28, 0)
				});

				header.Children.Add(new TextBlock
				{
					FontWeight = FontWeights.SemiLight,
					CharacterSpacing = 20,
					FontSize = 14.667,
					Foreground = Brushes.VK_58_72_89,
					LineHeight = 20,
					Text = ((string) info["description"]).ToViewText(TextWrapping.Wrap),
					TextWrapping = TextWrapping.Wrap,
					Margin = new Thickness(150, 80, 28, 0)
				});

				var buttons = new StackPanel
				{
					Orientation = Orientation.Horizontal,
					Margin = new Thickness(147, 15, 0, 25)
				};

				// The variable is typed FrameworkElement because, for a set that is purchased and
				// active, it is replaced below by a plain "Added" label that has no click
				// behaviour.
				FrameworkElement btn1 = new Button
				{
					Style = (Style) Application.Current.Resources["QButtonStyle"],
					Height = 38,
					Content = Localizations.BuyFor + " " + ((string) info["price_str"]).ToLower()
				};

				var btn2 = new Button
				{
					Style = (Style) Application.Current.Resources["QButtonStyle"],
					Height = 38,
					Content = new StackPanel
					{
						Orientation = Orientation.Horizontal,
						Children =
						{
							new TextBlock
							{
								FontSize = 14.667,
								CharacterSpacing = 20,
								FontWeight = FontWeights.SemiBold,
								Foreground = Brushes.VK_White,
								Text = Localizations.SendAsGift
							},
							new Image
							{
								Stretch = Stretch.None,
								VerticalAlignment = VerticalAlignment.Top,
								HorizontalAlignment = HorizontalAlignment.Left,
								Source = ImagesCache.Get("Stickers/gift", false),
								Margin = new Thickness(7, 5, 0, 0)
							}
						}
					},
					Margin = new Thickness(6, 0, 0, 0)
				};

				((Button) btn1).Click += async delegate
				{
					// The content equals Localizations.Add only when the set is purchased but
					// inactive, as set further down; any other content means the click is a
					// purchase.
					if ((string) ((Button) btn1).Content == Localizations.Add)
					{
						JToken product = null, sticker_object = null;
						// The first inactive settings record with the same product id is
						// activated; if none matches, the click does nothing.
						foreach (var item in StaticObjects.StickersSettings)
						{
							var t_prod = item["product"];
							if ((int) t_prod["active"] == 0 && (string) t_prod["id"] == id)
							{
								product = t_prod;
								sticker_object = item;
								break;
							}
						}
						if (product != null)
						{
							SmilesSettings.Activate(null, null, product, sticker_object);
							ToAdd(btn1, buttons);
						}
					}
					else
					{
						bool? res = null;
						// When a store is open, the tile whose Tag is a JObject for this product
						// is passed in with its child elements 2, 3 and 4, so BuySet can update
						// that tile too.
						if (stores != null)
							foreach (FrameworkElement e in stores.grid.Children)
							{
								if (e.Tag != null && e.Tag.GetType() == typeof (JObject) && (string) ((JToken) e.Tag)["product"]["id"] == id)
								{
									res = await SmilesStore.BuySet(id, stores.guid, (Grid) e,
										(TextBlock) ((Grid) e).Children[2],
										(TextBlock) ((Grid) e).Children[3], pages,
										(Button) ((Grid) e).Children[4], (JToken) e.Tag, null);
									break;
								}
							}

						// res is still null when there is no store or no matching tile, so the
						// purchase runs without a tile, using the current unix time where the
						// store guid would go.
						if (res == null)
							res = await SmilesStore.BuySet(id, Functions.GetUnixTime(), null, null, null, pages, null,
								info["product"], info);

						// Only an explicit true swaps in the label; false or null leaves the buy
						// button as it was.
						if (res == true) ToAdd(btn1, buttons);
					}
				};

				CursorEffect.Set(btn1, null);
				CursorEffect.Set(btn2, null);

				// purchased 1 with active 0 gives the Add button, purchased 1 with active 1 gives
				// the label, and any other purchased value keeps the price button.
				if ((int) info["product"]["purchased"] == 1)
				{
					if ((int) info["product"]["active"] == 0) ((Button) btn1).Content = Localizations.Add;
					else
					{
						btn1 = new StackPanel
						{
							Orientation = Orientation.Horizontal,
							Margin = new Thickness(2, 11, 13, 9),
							Children =
							{
								new TextBlock
								{
									FontSize = 14.667,
									CharacterSpacing = 20,
									FontWeight = FontWeights.SemiBold,
									Foreground = Brushes.VK_157_162_168,
									Text = Localizations.Added
								},
								new Image
								{
									VerticalAlignment = VerticalAlignment.Top,
									HorizontalAlignment = HorizontalAlignment.Left,
									Stretch = Stretch.None,
									Source = ImagesCache.Get("Stickers/ok", false),
									Margin = new Thickness(9, 3, 0, 0)
								}
							}
						};
					}
				}

				buttons.Children.Add(btn1);

				// The gift button appears only inside a dialog and only when stickers_gifts marks
				// this id as true.
				if (pages != null && pages.dialog_uid != null && pages.stickers_gifts.Keys.Any(s => s == id && pages.stickers_gifts[s]))
				{
					buttons.Children.Add(btn2);
					btn2.Click += (o, e) => btn2_Click(pages, id);
				}

				header.Children.Add(buttons);
				// Row 0 is taken by the text blocks through their margins, so the buttons go in
				// the second, auto-sized row.
				Grid.SetRow(buttons, 1);
				content.Children.Add(header);

				wrap = new WrapPanel
				{
					Margin = new Thickness(28, 28, 0, -20),
				};

				foreach (var item in (JArray) prod["sticker_ids"])
				{
					// Each sticker cell is 95 by 95; its right and bottom margins are recomputed
					// on every resize.
					var g = new Grid
					{
						Height = 95,
						Width = 95,
						Margin = new Thickness(0, 0, 28, 28)
					};

					g.Children.Add(new Image
					{
						Stretch = Stretch.Uniform,
						Height = 95,
						Source = ImagesCache.Get(((string) prod["base_url"]) + ((string) item) + "/" +
						                         (StaticObjects.Window.Scale == 180 ? "256" : "128") + ".png", false)
					});

					wrap.Children.Add(g);
				}

				content.Children.Add(wrap);

				exist_settings = new Image
				{
					Stretch = Stretch.None,
					Source = ImagesCache.Get("Others/closeOverlay", false),
					VerticalAlignment = VerticalAlignment.Top,
					HorizontalAlignment = HorizontalAlignment.Right,
					Margin = new Thickness(40),
					Opacity = 0.4,
					Tag = true
				};

				// The close icon rests at opacity 0.4, rises to 0.6 on hover and to 0.8 while
				// pressed.
				hoverPressed.Set(exist_settings, OnEnter, OnExit, OnDown);
				CursorEffect.Set(exist_settings, null);

				void OnEnter(FrameworkElement e)
				{
					exist_settings.Opacity = 0.6;
				}

				void OnExit(FrameworkElement e)
				{
					exist_settings.Opacity = 0.4;
				}

				void OnDown(FrameworkElement e)
				{
					exist_settings.Opacity = 0.8;
				}

				back_settings.Tapped += new_Tapped;
				back_settings.Children.Add(viewer_settings);
				back_settings.Children.Add(exist_settings);
				viewer_settings.Content = viewer_content;

				popup_settings.Child = back_settings;
				brd_settings.Child = content;

				viewer_content.Children.Add(brd_settings);

				popup_settings.IsOpen = true;

				// The backdrop fades in only when no store popup was replaced; the card animates
				// in either way.
				if (stores == null) Animations.FadeIn(back_settings, 400);
				Animations.PopupInAnimation(brd_settings, 0, 5);

				StaticObjects.Window.Changed += CurrentOnSizeChangedSettings;

				// Both subscriptions are removed in the Closed handler, so a closed overlay no
				// longer reacts to keys or resizes.
				Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivatedSettings;
				popup_settings.Closed += (s, e) =>
				{
					Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivatedSettings;
					StaticObjects.Window.Changed -= CurrentOnSizeChangedSettings;
				};

				// An initial call applies the size rules at once; the handler ignores both
				// arguments.
				CurrentOnSizeChangedSettings(null, null);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Sends one execute request that returns the gift catalog filtered to stickers for the
		/// dialog user, the account balance and that user's profile, as an array in that order.
		/// </summary>
		private async void btn2_Click(SmilesPage pages, string id)
		{
			try
			{
				var dialog_uid = pages.dialog_uid;
				var stick_id = id;
				var response = JToken.Parse(
					await API.execute.run("var a=API.gifts.getCatalog({user_id:" + dialog_uid +
					                      ",filters:\"stickers\",no_inapp:1});var b=API.account.getBalance();var c=API.users.get({user_ids:" +
					                      dialog_uid + ",fields:\"photo_50,photo_100\"});return[a,b,c];"))["response"];
				// Catalog gift ids carry a leading minus, so sticker id 5 matches gift id "-5"; if
				// none matches, gift stays null and is passed on as is.
				var gift =
					response[0][0]["items"].FirstOrDefault(s => (string)s["gift"]["id"] == "-" + stick_id);

				// The vote balance is turned into a count phrase with the three plural forms
				// before the gifts page is shown.
				var res = await new GiftsPage().Show(dialog_uid, gift, null, null, Functions.GetPadegedPhrase((int) response[1]["votes"], Localizations.vote1, Localizations.vote2, Localizations.vote3),
					Functions.GetAva(response[2][0], "50"), Functions.GetName(response[2][0]), null, "stickers");

				// After a sent gift this overlay closes and the store is torn down rather than
				// reopened, closing its nested spgs popup first when there is one.
				if (res)
				{
					popup_settings.IsOpen = false;
					if (stores != null)
					{
						if (stores.spgs != null) stores.spgs.popup.IsOpen = false;
						stores.RunDestruction();
						stores = null;
					}
				}
			}
			catch
			{
			}
		}

		#region

		/// <summary>
		/// Assigning btn1 here changes only the local parameter, so the caller's variable still
		/// refers to the removed button.
		/// </summary>
		private static void ToAdd(FrameworkElement btn1, StackPanel buttons)
		{
			buttons.Children.Remove(btn1);

			btn1 = new StackPanel
			{
				Orientation = Orientation.Horizontal,
				Margin = new Thickness(2, 11, 13, 9),
				Children =
				{
					new TextBlock
					{
						FontSize = 14.667,
						CharacterSpacing = 20,
						FontWeight = FontWeights.SemiBold,
						Foreground = Brushes.VK_157_162_168,
						Text = Localizations.Added
					},
					new Image
					{
						VerticalAlignment = VerticalAlignment.Top,
						HorizontalAlignment = HorizontalAlignment.Left,
						Stretch = Stretch.None,
						Source = ImagesCache.Get("Stickers/ok", false),
						Margin = new Thickness(9, 3, 0, 0)
					}
				}
			};

			// Index 0 puts the label before the gift button, where the removed button was.
			buttons.Children.Insert(0, btn1);
		}

		#endregion

		#region Events

		/// <summary>
		/// Escape closes the overlay only when it is the topmost popup, then reopens the store once
		/// by clearing stores; scroll keys are forwarded in every case.
		/// </summary>
		private void DispatcherOnAcceleratorKeyActivatedSettings(CoreDispatcher sender, AcceleratorKeyEventArgs e)
		{
			if (e.EventType == CoreAcceleratorKeyEventType.KeyDown)
				if (e.VirtualKey == VirtualKey.Escape)
					if (popup_settings != null && Functions.IsTopPopup(popup_settings))
					{
						popup_settings.IsOpen = false;
						if (stores != null)
						{
							stores.popup_store.IsOpen = true;
							Animations.PopupInAnimation(stores.brd_store, 0, 5);
							stores = null;
						}
					}
			Functions.ScrollByKey(viewer_settings, e, popup_settings);
		}

		/// <summary>
		/// Resizes the backdrop and scroller to the window and lays out the card for the current
		/// width.
		/// </summary>
		private void CurrentOnSizeChangedSettings(object sender, WindowSizeChangedEventArgs e)
		{
			back_settings.Width = viewer_settings.Width = StaticObjects.Window.Width;
			back_settings.Height = viewer_settings.Height = StaticObjects.Window.Height;

			// The close icon stays 60 from the right edge and 40 from the top.
			exist_settings.Margin = new Thickness(back_settings.Width - 60, 40, 0, 0);

			double g = 28;
			// Above 724 the card keeps its fixed width of 524 with gaps of 28; below that it takes
			// the whole window width plus 4, which covers its 2-pixel border on each side.
			if (StaticObjects.Window.Width > 724)
			{
				brd_settings.Width = 524;
				brd_settings.Margin = new Thickness(0, 30, 0, 30);
				wrap.Margin = new Thickness(28, 28, 0, -20);
			}
			else
			{
				brd_settings.Width = StaticObjects.Window.Width + 4;
				brd_settings.Margin = new Thickness(0, 100, 0, 100);
				wrap.Margin = new Thickness(28, 28, 0, -7);

				// For a width of 400, count = floor((400 - 56) / 95) = 3 and g = (344 - 285) / 2 =
				// 29.5.
				var count = Math.Floor((StaticObjects.Window.Width - 56)/95);

				g = (StaticObjects.Window.Width - 56 - count*95)/(count - 1);
			}

			// The same gap g is applied as right and bottom margin to every sticker cell.
			foreach (FrameworkElement item in wrap.Children)
				item.Margin = new Thickness(0, 0, g, g);
		}

		private void new_Tapped(object o, TappedRoutedEventArgs e)
		{
			// Taps inside the card bubble up with another source and are ignored; only the
			// backdrop, the close icon and the scroll content grid around the card dismiss the
			// overlay.
			if (e.OriginalSource == back_settings || e.OriginalSource == exist_settings || e.OriginalSource == viewer_settings.Content)
			{
				popup_settings.IsOpen = false;
				if (stores != null)
				{
					// The store popup comes back with the same entry animation, and clearing
					// stores stops it from being reopened a second time.
					stores.popup_store.IsOpen = true;
					Animations.PopupInAnimation(stores.brd_store, 0, 5);
					stores = null;
				}
			}
		}

		#endregion
	}
}

/*
 * Fits news cards into the window height and then stretches them to fill each column.
 * CheckBottomLine measures every non-decorative item and asks Work to compress any card taller
 * than the window. It marks compressed cards with a "Compressed" resource so that later calls skip
 * them. Finally it spreads each column's spare height over that column's items. Work shrinks a
 * card in stages: nested repost first, then text, then the first attachment or a single big video,
 * then trailing attachments. After each stage it measures the outer card again and adds "morer"
 * links for the hidden content.
 */
using System;
using System.Linq;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Profile;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Interface.News
{
    public static class NewsCompress
    {
        /// <summary>
        /// With comments set, the spare height goes to the last grid child of each card instead of
        /// to the attachment panel, because comment cards have a different child layout.
        /// </summary>
        public static void CheckBottomLine(ItemsView items, HoverPressed hoverPressed, bool comments = false)
        {
            // Clearing the attachment panel margin removes filler added by an earlier call, so
            // that each measurement starts from the card's natural height.
            foreach (var item in items.ItemsCollection.Where(i => !i.IsDecorative))
            {
                (((Grid)item.Content).Children[2] as StackPanel).Margin = new Thickness(0);
                item.FixedHeight = (Functions.GetRealSize((Grid)item.Content)).Height + 10;
            }
            // Layout runs first with a larger bottom padding (28) and a shorter height (window
            // minus 138), so cards are measured against the tighter bound.
            items.Padding = new Thickness(items.Padding.Left, items.Padding.Top, items.Padding.Right, 28);
            items.Height = StaticObjects.Window.Height - 138;
            items.RearrangeAllItems();
            foreach (var item in items.ItemsCollection.Where(p => !p.Content.Resources.ContainsKey("Compressed") && !p.IsDecorative))
            {
                Grid result = item.Content;
            // On the profile page the second item gets an extra offset of 68, so Work compresses
            // it harder than the rest.
            if (Work(result, result, hoverPressed, StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Type == typeof(ProfilePage) && items.ItemsCollection.IndexOf(item) == 1 ? 68 : 0))
                {
                    result.Resources.Add("Compressed", true);
                    // The card is measured again because Work changed its text, attachments or
                    // child count.
                    item.FixedHeight = (Functions.GetRealSize(result)).Height + 10;
                }
            }
            // After compression the padding and height go back to their normal values (12, window
            // minus 122) before the columns are filled.
            items.Padding = new Thickness(items.Padding.Left, items.Padding.Top, items.Padding.Right, 12);
            items.Height = StaticObjects.Window.Height - 122;
            items.RearrangeAllItems();
            foreach (var col in items.VirtColumns)
            {
                // Spare height is the window height minus the column's laid-out height, minus 138.
                // Example: window 900, column 600 gives 162.
                double height = StaticObjects.Window.Height - col.CalculatedHeight - 138;
                int count = col.VirtItems.Count;
                // The divisor counts all items in the column, decorative ones included, and drops
                // one for the first column on the profile page. Example: 162 spread over 3 items
                // gives 54 each; on the profile page's first column it gives 81.
                double h = Math.Round(height / (count - (StaticObjects.RootFrame.HasCurrentPage && StaticObjects.RootFrame.CurrentPage.Type == typeof(ProfilePage)
                    && items.VirtColumns.IndexOf(col) == 0 ? 1 : 0)));
                // A column that is already full or overflowing gets no extra space.
                if (h > 0)
                {
                    foreach (var item in col.VirtItems.Where(i => !i.IsDecorative))
                    {
                        if (!comments)
                            (((Grid)item.Content).Children[2] as StackPanel).Margin = new Thickness(0, 0, 0, h);
                        else
                        {
                            // Step is 1 when the last child is a TextBlock, such as the "show
                            // full" link Work appends. This keeps the child indices pointing at
                            // the same grids either way.
                            int step = 0;
                            if ((((Grid)item.Content).Children.Last()).GetType() == typeof(TextBlock))
                                step++;
                            (((Grid)item.Content).Children[((Grid)item.Content).Children.Count - 4 - step] as Grid).VerticalAlignment = VerticalAlignment.Top;
                            // The bottom margin grows by h on top of the margin already there,
                            // unlike the non-comment branch, which replaces the margin.
                            Grid control = ((Grid)item.Content).Children[((Grid)item.Content).Children.Count - 1 - step] as Grid;
                            control.Margin = new Thickness(control.Margin.Left, control.Margin.Top, control.Margin.Right, control.Margin.Bottom + h);
                        }
                        // FixedHeight grows by the same amount so that RearrangeAllItems reserves
                        // the added space.
                        item.FixedHeight += h;
                    }
                }
            }
            items.RearrangeAllItems();
        }

        /// <summary>
        /// Result is the card or nested repost being shrunk, while checker is always the outermost
        /// card, whose height decides whether more shrinking is needed. It returns true when
        /// anything was changed.
        /// </summary>
        private static bool Work(Grid result, Grid checker, HoverPressed hoverPressed, double offset)
        {
            bool result2 = false;
            RichTextBlock text = result.Children[1] as RichTextBlock;
            StackPanel atts = result.Children[2] as StackPanel;
            
            // A nested repost is compressed first, measured against the outer card, so the outer
            // card only loses what still overflows afterwards.
            Grid attach = atts.Children.Where(a => (string)((FrameworkElement)a).Resources["AttType"] == "repost").Cast<Grid>().FirstOrDefault();
            if (attach != null)
                result2 = Work(attach, result, hoverPressed, offset);

            // Over is how far the outer card runs past the window minus 178 and the offset; zero
            // or less means the card fits.
            double over = (Functions.GetRealSize(checker)).Height - StaticObjects.Window.Height + 178 + offset;
            if (over > 0)
            {
                result2 = true;
                double textHeight = (Functions.GetRealSize(text)).Height;
                if (textHeight > 62)
                {
                    // Text is cut by the overflow but never below 62. Example: text 200 high with
                    // over 50 gives 150; with over 180 it gives 62.
                    text.MaxHeight = textHeight - over > 62 ? textHeight - over : 62;
                    // The top and bottom margins depend on the text's bottom margin and on whether
                    // attachments follow, so the link lines up with its neighbours.
                    TextBlock morer = new TextBlock
                    {
                        Text = Localizations.ShowFull,
                        Margin = new Thickness(20, text.Margin.Bottom == -9 ? 15 : -5,0, atts.Children.Count > 0 ? 15 : -6),
                        FontSize = 14.667,
                        CharacterSpacing = 20,
                        FontWeight = FontWeights.SemiBold,
                        Foreground = Brushes.VK_73_120_173,
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left
                    };
                    Grid.SetRow(morer, 1);
                    morer.Resources.Add("AttType", "morer");
                    result.Children.Add(morer);
                    CursorEffect.Set(morer);
                    // Opacity values 0.8, 1 and 0.4 are passed as the three pointer states.
                    hoverPressed.Set(
                        morer,
                        e => { morer.Opacity = 0.8; },
                        e => { morer.Opacity = 1; },
                        e => { morer.Opacity = 0.4; }
                        );
                }
                
                // The second check uses 152 instead of 178, so attachments are only touched when
                // the overflow is larger than the first threshold allowed for.
                over = (Functions.GetRealSize(checker)).Height - StaticObjects.Window.Height + 152 + offset;
                if (over > 0 && atts.Children.Count > 0)
                {
                    // Only the first attachment is resized, and only when it is a grid with
                    // children and a finite MaxHeight; otherwise last becomes null and nothing is
                    // excluded from hiding.
                    FrameworkElement last = atts.Children[0] as FrameworkElement;
                    if (!Double.IsInfinity(last.MaxHeight) && ((Grid)last).Children.Count > 0)
                    {
                        double lastHeight = (Functions.GetRealSize(last)).Height - over;
                        last.MaxHeight = lastHeight > 75 ? lastHeight : 75;
                        // Width scales with the height ratio against 470. Example: height 300 with
                        // over 100 gives MaxHeight 200 and MaxWidth round(470*200/300) = 313.
                        last.MaxWidth = Math.Round(470 * (last.MaxHeight / (lastHeight + over)));
                        PhotosContainer.Calculate((Grid)last);
                    }
                    else
                        last = null;
                    if (atts.Children.Count == 1 && ((FrameworkElement)atts.Children[0]).Resources.ContainsKey("BigVideo"))
                    {
                        Panel video = (Grid)atts.Children[0];
                        BImage image = (BImage)video.Children[0];
                        // The video keeps at least 75 of height, so over is limited to what can be
                        // removed.
                        if (image.Height - over < 75)
                            over = image.Height - 75;
                        image.Height -= over;
                        image.Width = 320 * image.Height / 180;
                        Image play = (Image)video.Children[1];
                        Image blackSquare = (Image)video.Children[2];
                        Grid duration = (Grid)video.Children[3];
                        blackSquare.Margin = new Thickness(blackSquare.Margin.Left, blackSquare.Margin.Top - over, blackSquare.Margin.Right, blackSquare.Margin.Bottom);
                        duration.Margin = new Thickness(duration.Margin.Left, duration.Margin.Top - over, duration.Margin.Right, duration.Margin.Bottom);
                        // Width keeps the 320:180 ratio. Black square and duration move up by the
                        // full cut, and the play icon moves left by half the width loss and up by
                        // half the cut. Example: height 180 with over 40 gives width about 248.9
                        // and a left shift of about 35.6.
                        play.Margin = new Thickness(play.Margin.Left - (320 - image.Width) / 2, Math.Round(play.Margin.Top - over / 2), play.Margin.Right, play.Margin.Bottom);
                    }

                    over = (Functions.GetRealSize(checker)).Height - StaticObjects.Window.Height + 152 + offset;
                    if (over > 0)
                    {
                        int showned = 0;
                        // Walking from the end hides the last attachments first. Signer, repost
                        // and podrepost entries and the resized first attachment always stay
                        // visible.
                        for (int i = atts.Children.Count - 1; i >= 0; i--)
                        {
                            string attType = (string)((FrameworkElement)atts.Children[i]).Resources["AttType"];
                            if (attType != "signer" && attType != "repost" && attType != "podrepost")
                            {
                                if (last == null || atts.Children[i] != last)
                                {
                                    atts.Children[i].Visibility = Visibility.Collapsed;
                                    showned++;
                                    // The extra 20 leaves room for the link that will be added,
                                    // and setting i to -1 ends the loop once the card fits.
                                    over = (Functions.GetRealSize(checker)).Height - StaticObjects.Window.Height + 152 + offset + 20;
                                    if (over <= 0)
                                        i = -1;
                                }
                            }
                        }
                        if (showned > 0)
                        {
                            // The wording and the margin differ depending on whether every
                            // attachment or only some were hidden. GetPadegedPhrase picks one of
                            // three word forms from the count.
                            TextBlock morer = new TextBlock
                            {
                                Text = (showned != atts.Children.Count ? Localizations.ShowOther : Localizations.Show) + " " + Functions.GetPadegedPhrase(showned, Localizations.attachment1, Localizations.attachment2, Localizations.attachment3),
                                FontSize = 14.667,
                                CharacterSpacing = 20,
                                FontWeight = FontWeights.SemiBold,
                                Foreground = Brushes.VK_73_120_173,
                                Margin = showned != atts.Children.Count ? new Thickness(20, 18, 0, -8) : new Thickness(20, -7, 0, -7),
                                VerticalAlignment = VerticalAlignment.Top,
                                HorizontalAlignment = HorizontalAlignment.Left
                            };
                            CursorEffect.Set(morer);
                            morer.Resources.Add("AttType", "morer");
                            // The link goes right after the last attachment that is not signer,
                            // repost or podrepost, so it sits below the hideable ones.
                            for (int i = atts.Children.Count - 1; i > -1; i--)
                            {
                                string attType = (string)((FrameworkElement)atts.Children[i]).Resources["AttType"];
                                if (attType != "signer" && attType != "repost" && attType != "podrepost")
                                {
                                    atts.Children.Insert(i + 1, morer);
                                    i = -1;
                                }
                            }
                            hoverPressed.Set(
                                morer,
                                e => { morer.Opacity = 0.8; },
                                e => { morer.Opacity = 1; },
                                e => { morer.Opacity = 0.4; }
                                );
                        }
                    }
                }
            }
            // Only the outer call, and only for a card with its own text and a nested repost,
            // resizes the repost's first attachment to fit the space that is left.
            if (attach != null && result == checker && RichTextParser.GetText(text) != null && RichTextParser.GetText(text) != "")
            {
                FrameworkElement lastAttach = ((StackPanel)attach.Children[2]).Children.FirstOrDefault() as FrameworkElement;
                if (lastAttach != null && !Double.IsInfinity(lastAttach.MaxHeight) && ((Grid)lastAttach).Children.Count > 0)
                {
                    result2 = true;
                    double[] widthHeight = { lastAttach.MaxWidth, lastAttach.MaxHeight };
                    // The size is reset to 470 by 470 before measuring, so the fit is computed
                    // from full size and can grow the attachment as well as shrink it.
                    lastAttach.MaxWidth = lastAttach.MaxHeight = 470;
                    PhotosContainer.Calculate((Grid)lastAttach);
                    over = (Functions.GetRealSize(checker)).Height - StaticObjects.Window.Height + 152 + offset;
                    bool flag = false;
                    if (over != 0)
                    {
                        double lastAttachHeight = (Functions.GetRealSize(lastAttach)).Height - over;
                        if (lastAttachHeight + over != 0)
                        {
                            lastAttach.MaxHeight = lastAttachHeight > 75 ? lastAttachHeight : 75;
                            // Example: 400 high at full size with over 100 gives MaxHeight 300 and
                            // MaxWidth Math.Round(352.5), which is 352 under round-half-to-even.
                            lastAttach.MaxWidth = Math.Round(470 * (lastAttach.MaxHeight / (lastAttachHeight + over)));
                            flag = true;
                        }
                    }
                    // When there is no overflow to fit, or the measured height was zero, the saved
                    // size is restored.
                    if (!flag)
                    {
                        lastAttach.MaxHeight = widthHeight[1];
                        lastAttach.MaxWidth = widthHeight[0];
                    }
                    PhotosContainer.Calculate((Grid)lastAttach);
                    lastAttach.MaxWidth = lastAttach.MaxWidth;
                }
            }
            return result2;
        }
    }
}

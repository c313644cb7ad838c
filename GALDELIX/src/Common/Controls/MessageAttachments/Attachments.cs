using System;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Newtonsoft.Json.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Common.Controls.MessageAttachments
{
    /// <summary>
    /// The cards of the attachments waiting under a message being written.
    /// </summary>
    public static class Attachments
    {
        /// <summary>
        /// The unit of a card: a card is 8 units square, its corner button 2.
        /// </summary>
        public const double stand = 12;

        /// <summary>
        /// A photo's card for an attachment string "photo&lt;owner&gt;_&lt;id&gt;[_&lt;key&gt;]": the picture loads from
        /// photos.getById. The Tag is the attachment string; index names the card's place among its
        /// fellows (-1 for none). A removable card is taken away by a long press or right tap.
        /// </summary>
        public static Grid GetPhotoCard(string attachment, bool removable, int index)
        {
            var image = new BImage(true) { Width = stand * 8, Height = stand * 8 };
            var card = new Grid { Width = stand * 8, Height = stand * 8, Margin = new Thickness(0, 0, 10, 0), Tag = attachment, Name = index >= 0 ? index.ToString() : "", Children = { image } };

            LoadPhoto(image, attachment.Substring("photo".Length));

            if (removable)
                new LongRightTapped(card).Holding += (o, e) =>
                {
                    if (card.Parent is Panel parent)
                        parent.Children.Remove(card);
                };
            return card;
        }

        private static async void LoadPhoto(BImage image, string photo)
        {
            try
            {
                var response = JToken.Parse(await API.photos.getById(photo, "1"))["response"][0];
                image.Source = ImagesCache.Get(Functions.GetSize(response["sizes"], "m")?[0] ?? Functions.GetMaxPhotoSize(response["sizes"])[0]);
            }
            catch
            {
                // The card keeps its plate when the photo cannot be read.
            }
        }
    }
}

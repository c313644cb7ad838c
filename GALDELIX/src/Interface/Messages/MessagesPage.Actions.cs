/*
 * Handles the messages page's actions: scrolling the message body after a wait, opening the smiles
 * and stickers panel, deleting the whole conversation and deleting the selected messages. Each
 * method is async void, so callers do not wait for it, and API failures during deletion are
 * swallowed.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Smiles;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.Devices.Input;

namespace GALDELIX.Interface.Messages
{
    public sealed partial class MessagesPage : AdvancedPage
    {
        private async void XsScrollTo(string function, ScrollViewer viewer, string v, bool dis_anim)
        {
            // Scrolls only when WaitWhileNoThis, keyed by the function name, returns true.
            if (await WaitWhileNoThis(function))
            {
                // Layout is refreshed first so ScrollableHeight includes content added just before
                // the call.
                viewer.UpdateLayout();
                // A v of "vb_scr_h" scrolls to the bottom, measured by viewer_body; any other
                // value scrolls to the top.
                viewer.ChangeView(null, v == "vb_scr_h" ? viewer_body.ScrollableHeight : 0, null, dis_anim);
            }
        }

        private async void ShowSmilesAndStickers(string set_id)
        {
            // The panel is built and shown only when CheckStickers returns false.
            if (!await GALDELIX.Interface.Smiles.SmilesPage.CheckStickers(set_id))
            {
                SmilesPage smiles = new SmilesPage();

                if (MessageId.Type == ConvType.User)
                    smiles.dialog_uid = MessageId.Id;

                smiles.Show(this.smiles, boxer, Send, set_id);
            }
        }

        private async void AskDeleteContinue()
        {
            Functions.CloseBars();

            try
            {
                // A chat id goes in the second argument and any other conversation id goes in the
                // first, with the unused one null.
                await API.messages.deleteDialog(MessageId.Type != ConvType.Chat ? MessageId.Id : null, MessageId.Type == ConvType.Chat ? MessageId.Id : null);
            }
            catch { }
        }

        private async void DeleteMessagesContinue()
        {
            // Takes the first element of each selected message's Tag array and folds it into one
            // string through AddToPoint, with a comma as separator.
            string mids = selected_messages
                .Aggregate("", (current, v) => Functions.AddToPoint(current, (string)((object[])v.Tag)[0], ","));
            // The selection is cleared before the request, so it stays cleared even if deletion
            // fails.
            ClearSelection();

            try
            {
                await API.messages.delete(mids);
            }
            catch { }
        }
    }
}

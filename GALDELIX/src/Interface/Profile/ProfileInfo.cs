/*
 * Builds the content of a profile page for a user or a community from the multi-slot JSON answer
 * that ProfilePage requests, writing into controls the page already owns and appending blocks to
 * page.profile. Set is the entry point: it clears the page, reads the profile flags and decides
 * whether the page is open, closed or gone. It then runs SetAvaBlock, SetInformation and either
 * SetUserBlocks or SetGroupBlocks, as far as that result allows, and both block builders share
 * SetMediaBlocks. The helpers Count and Items let every step read a slot whatever its JSON shape.
 * All state lives on the ProfilePage passed in, and fields that Set fills first, such as title_gen
 * and group_mode, are read by the later steps, so the order of these calls matters.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using GALDELIX.Interface.Audios;
using GALDELIX.Interface.Communities;
using GALDELIX.Interface.Documents;
using GALDELIX.Interface.Friends;
using GALDELIX.Interface.Gifts;
using GALDELIX.Interface.MediaView;
using GALDELIX.Interface.Photos;
using GALDELIX.Interface.Videos;

namespace GALDELIX.Interface.Profile
{
    /// <summary>
    /// Holds no static fields: every method works only on the JSON and the ProfilePage it is given.
    /// </summary>
    public static class ProfileInfo
    {
        /// <summary>
        /// Builds a 310x48 tile with the title on the left and the count right-aligned, trimmed
        /// with an ellipsis when it does not fit. Tapping runs the given action.
        /// </summary>
        public static Grid GetMicroBlock( string title, string count, Action task, ProfilePage page )
        {
            // The tile has a fixed size and a 10 px right and bottom margin; where it sits is left
            // to the container it is added to.
            var grid = new Grid()
            {
                Width = 310,
                Height = 48,
                MinHeight = 48,
                Background = Brushes.VK_White,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness( 0, 0, 10, 10 )
            };
            // The title column takes its natural width and the count gets the rest of the row, so
            // with a long title it is the count that gets trimmed.
            grid.ColumnDefinitions.Add( new ColumnDefinition { Width = GridLength.Auto } );
            grid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) } );
            var head = new TextBlock()
            {
                Text = title,
                IsColorFontEnabled = false,
                FontSize = 21.333,
                CharacterSpacing = 10,
                FontWeight = FontWeights.Light,
                Foreground = Brushes.VK_71_116_168,
                Margin = new Thickness( 20, 12, 0, 0 )
            };
            // Only the exact text "0" is blanked; every caller in this file passes a positive
            // count anyway.
            var head_count = new TextBlock()
            {
                Text = count != "0" ? count.AsLongNumber() : "",
                Margin = new Thickness( 10, 18, 20, 0 ),
                FontSize = 14.667,
                CharacterSpacing = 20,
                FontWeight = FontWeights.SemiLight,
                Foreground = Brushes.VK_139_143_148,
                TextTrimming = TextTrimming.CharacterEllipsis,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            Grid.SetColumn( head, 0 );
            Grid.SetColumn( head_count, 1 );
            grid.Children.Add( head );
            grid.Children.Add( head_count );
            CursorEffect.Set( grid, null );
            // The action is captured and run on every tap, with no check of which pointer caused
            // it.
            grid.Tapped +=
                ( o, e ) =>
                {
                    task();
                };
            // The three callbacks set the text opacity to 0.8, 1 and 0.4 for the three hover and
            // press states in the order hoverPressed.Set passes them.
            page.hoverPressed.Set( grid,
                e =>
                {
                    head.Opacity = head_count.Opacity = 0.8;
                },
                e =>
                {
                    head.Opacity = head_count.Opacity = 1;
                },
                e =>
                {
                    head.Opacity = head_count.Opacity = 0.4;
                }
            );
            return grid;
        }

        /// <summary>
        /// Fills the page from the answer of the profile script in ProfilePage.CreateInfo, whose
        /// slots are: 0 the user or community, 1 friendship or membership, 2 subscriptions, 3
        /// mutual friends, 4 their count, 5 friends or members, 6 and 7 placeholders, 8 albums, 9
        /// videos, 10 the photo strip, 11 audios, 12 partner and relatives, 13 cities of the
        /// schools, 14 topics, 15 contacts, 16 communities, 17 documents, 18 avatars and 19 gifts.
        /// Returns 0 for an open page, 1 for a page closed to you (its owner blocked you, or a
        /// private community you are not in) and 2 for a deleted or blocked one.
        /// </summary>
        public static int Set( JToken r, ProfilePage page )
        {
            // A community uid is its id with a leading minus, so "-123" gives group true and id
            // "123"; uid must not be empty, since its first character is read.
            var group = page.uid[ 0 ] == '-';
            // own is a plain string comparison with the logged-in user's id, so it holds only for
            // users and never for a community uid with its minus.
            var own = page.uid == API.UserId;
            var id = group ? page.uid.Remove( 0, 1 ) : page.uid;
            // The first element of slot 0 is the profile object that every later step reads as a.
            var a = r[ 0 ][ 0 ];
            // Only sex 1 gives the female forms; a missing sex or any other value gives the male
            // ones.
            var female = ( int? )a[ "sex" ] == 1;
            // Starts as open; only the checks below raise it, and the value both steers the rest
            // of Set and is returned.
            var banned = 0;
            string reason = null;

            // A retry after a failure starts from an empty page again.
            page.profile.Children.Clear();
            page.full_info.Children.Clear();
            page.info_cont.Children.Clear();
            // The information block goes back to its starting sizes, so SetInformation and
            // ProfileBlocks.SetInfo start from the same layout on every run.
            page.info_cont.Height = 21;
            page.infob.Height = page.infob.MinHeight = 69;
            page.block_info_more.Height = 48;
            page.block_info_more.Margin = new Thickness( 0, 21, 0, 0 );
            page.block_info_more_t.Margin = new Thickness( 20, 18, 20, 0 );

            page.favorite = ( int? )a[ "is_favorite" ] == 1;
            page.can_post = ( int? )a[ "can_post" ] == 1;
            page.verify.Visibility = ( int? )a[ "verified" ] == 1 ? Visibility.Visible : Visibility.Collapsed;
            // Slot 18 counts as the avatar count only when it is an integer; any other token type
            // gives 0.
            page.avas_count = r[ 18 ].Type == JTokenType.Integer ? ( int )r[ 18 ] : 0;
            if ( !group )
            {
                page.title.Text = Functions.GetName( a );
                page.title_gen = Functions.GetName( a, "gen" );
                // rodit gets the raw first_name_gen, while title_gen gets the full name that
                // GetName builds with "gen".
                page.rodit = ( string )a[ "first_name_gen" ];
                page.blacklisted = ( int? )a[ "blacklisted_by_me" ] == 1;
                // A deactivated account counts as gone whatever else is set; the blacklisted check
                // is reached only for an existing account.
                if ( a[ "deactivated" ] != null )
                {
                    banned = 2;
                    // Only the value "banned" is shown as a block by the administration; any other
                    // deactivated value reads as deleted by the user.
                    reason = ( string )a[ "deactivated" ] == "banned" ? Localizations.PageWasBlockedByAdministration : Localizations.PageWasDeletedByUser;
                }
                else if ( ( int? )a[ "blacklisted" ] == 1 )
                {
                    banned = 1;
                    reason = Localizations.AccessToThisPageWasRestrictedByUser;
                }
            }
            else
            {
                page.title.Text = Functions.ToViewText( ( string )a[ "name" ], TextWrapping.NoWrap );
                // A community has no separate declined form here, so title_gen and rodit both take
                // the display name.
                page.title_gen = page.rodit = page.title.Text;
                // group_mode keeps the community type string; the code below compares it with
                // "event" and "page", and any other value is treated as a plain group.
                page.group_mode = ( string )a[ "type" ];
                // PublishingPage reads slot 0 as "may post as the community".
                page.group_pars = new[] { ( int? )a[ "is_admin" ] == 1 ? "1" : "0" };
                // A community that is neither deactivated nor open is closed for you only when
                // is_closed is above 0, slot 1 does not mark you as a member and you are not an
                // admin; so an admin of a closed community sees it as open.
                if ( a[ "deactivated" ] != null )
                {
                    banned = 2;
                    reason = Localizations.CommunityWasBlockedByAdministration;
                }
                else if ( ( int? )a[ "is_closed" ] > 0 && !IsMember( r[ 1 ] ) && ( int? )a[ "is_admin" ] != 1 )
                {
                    banned = 1;
                    reason = Localizations.Long_PrivateCommunity;
                }
            }

            // The avatar column is built and added in all three cases, so even a gone page keeps
            // its avatar and title.
            SetAvaBlock( r, a, page, group, own, female, banned );
            page.profile.Children.Add( page.block_ava );
            // Only a gone page loses the information block; a closed page still shows its short
            // information.
            if ( banned < 2 )
            {
                SetInformation( r, a, page, group, female );
                // Height is taken from MinHeight after the rows are filled, so the block ends at
                // whatever minimum ProfileBlocks.SetInfo leaves.
                page.infob.Height = page.infob.MinHeight;
                page.profile.Children.Add( page.infob );
            }
            // Content blocks are built only for an open page; a closed or gone page shows the
            // reason in nullerr instead.
            if ( banned == 0 )
            {
                if ( !group )
                    SetUserBlocks( r, a, page, own );
                else
                    SetGroupBlocks( r, a, page, id );
            }
            else
            {
                page.nullerr.Text = reason;
                page.nullerr.Visibility = Visibility.Visible;
            }
            return banned;
        }

        /// <summary>
        /// Membership is read only when slot 1 is an object; an array or any other token type means
        /// not a member.
        /// </summary>
        private static bool IsMember( JToken b ) => b.Type == JTokenType.Object && ( int? )b[ "member" ] == 1;

        /// <summary>
        /// Reads "count" of an object slot; null, an array, another token type or a missing count
        /// all give 0.
        /// </summary>
        private static int Count( JToken t ) => t != null && t.Type == JTokenType.Object && t[ "count" ] != null ? ( int )t[ "count" ] : 0;

        /// <summary>
        /// An array yields its own elements, an object its "items" children, and null or any other
        /// token nothing, so callers can enumerate a slot without checking its shape; { count: 3,
        /// items: [x, y, z] } yields x, y and z.
        /// </summary>
        private static IEnumerable<JToken> Items( JToken t ) => t == null ? new JToken[ 0 ] : t.Type == JTokenType.Array ? t.Children() : t.Type == JTokenType.Object && t[ "items" ] != null ? t[ "items" ].Children() : new JToken[ 0 ];

        /// <summary>
        /// The first column: avatar, status, presence, and the message and friendship buttons
        /// whose labels Btn2_OnTapped reads as its state.
        /// </summary>
        private static void SetAvaBlock( JToken r, JToken a, ProfilePage page, bool group, bool own, bool female, int banned )
        {
            // The column is the window height less 148, as both height and minimum, and is taken
            // again on every Set; a 900 px window gives 752.
            page.block_ava.Height = page.block_ava.MinHeight = StaticObjects.Window.Height - 148d;
            page.ava.Source = Functions.GetAva( a, "max", !group, false );

            var status = ( string )a[ "status" ];
            page.status.Visibility = Visibility.Visible;
            // Your own empty status shows the edit prompt in the link colour, another's empty
            // status hides the line, and any status text is parsed in the grey colour.
            if ( own && string.IsNullOrEmpty( status ) )
            {
                RichTextParser.SetText( page.status, Localizations.EditStatusMessage, 1 );
                page.status.Foreground = Brushes.VK_71_116_168;
            }
            else if ( !string.IsNullOrEmpty( status ) )
            {
                RichTextParser.SetText( page.status, status, 1 );
                page.status.Foreground = Brushes.VK_102_102_102;
            }
            else
                page.status.Visibility = Visibility.Collapsed;
            // Only your own status gets the cursor effect; nothing here clears it on another page.
            if ( own )
                CursorEffect.Set( page.status );

            // For a user, online wins over last_seen; with neither, the line keeps its earlier
            // text. For a community the line shows the member count from slot 5 with the noun form
            // GetPadegedPhrase picks for that number, and with no members it is left as it was.
            if ( !group )
            {
                if ( ( int? )a[ "online" ] == 1 )
                    page.online.Text = Localizations.OnlineNow;
                else if ( a[ "last_seen" ] != null )
                    page.online.Text = ( female ? Localizations.lastSeen_F : Localizations.lastSeen_M ) + " " + Functions.CalcDateWas( ( string )a[ "last_seen" ][ "time" ], false, true );
            }
            else if ( Count( r[ 5 ] ) > 0 )
                page.online.Text = Functions.GetPadegedPhrase( Count( r[ 5 ] ), Localizations.member1, Localizations.member2, Localizations.member3 );

            // Both buttons start hidden, and only the branches below show them, so your own page
            // and a gone page have neither button.
            page.btn1.Visibility = page.btn2.Visibility = Visibility.Collapsed;
            if ( own || banned == 2 )
                return;
            // Slot 1 is read as an array of friendship entries for a user and as a membership
            // object for a community.
            var b = r[ 1 ];
            if ( !group )
            {
                // The message button is decided before the closed check, so a user who blocked you
                // can still offer it if the flag allows, but gets no friendship button.
                if ( ( int? )a[ "can_write_private_message" ] == 1 )
                {
                    page.btn1_h.Text = Localizations.SendMessage;
                    page.btn1_i.Source = ImagesCache.Get( "Others/newMessages", false );
                    page.btn1.Visibility = Visibility.Visible;
                }
                if ( banned == 1 )
                    return;
                // friend_status: 0 none, 1 your request is out, 2 a request to you, 3 friends. A
                // user who takes no requests can only be followed.
                var can_request = ( int? )a[ "can_send_friend_request" ] != 0;
                // Only the first entry of a non-empty array is read; an empty array or a missing
                // status counts as 0.
                var friend_status = b.Type == JTokenType.Array && b.HasValues ? ( int? )b[ 0 ][ "friend_status" ] ?? 0 : 0;
                switch ( friend_status )
                {
                case 3:
                    SetBtn2( page, Localizations.YourFriend, true );
                    break;
                // For example status 1 with can_send_friend_request 0 shows You follow, with the
                // menu mark.
                case 1:
                    SetBtn2( page, can_request ? Localizations.YouSentRequest : Localizations.YouFollow, true );
                    break;
                case 2:
                    SetBtn2( page, Localizations.AcceptRequest, false );
                    break;
                // Status 0 and any status outside 1 to 3 land here.
                default:
                    SetBtn2( page, can_request ? Localizations.AddToFriends : Localizations.Follow, false );
                    break;
                }
            }
            else
            {
                var member = IsMember( b );
                if ( member )
                {
                    page.btn1_h.Text = Localizations.InviteFriend;
                    page.btn1_i.Source = ImagesCache.Get( "Others/friendPlusButton", false );
                    page.btn1.Visibility = Visibility.Visible;
                }
                var invited = b.Type == JTokenType.Object && ( int? )b[ "invitation" ] == 1;
                // The invitation and request flags count only when slot 1 is an object. For an
                // event, an invitation wins over membership and a non-member without one sees the
                // declined answer. Other communities go member, then invitation, then request, and
                // a page type always shows the follow wording. The last case gives a button only
                // when the page is open or is_closed is exactly 1, so a closed non-member with any
                // higher is_closed value gets no button.
                var requested = b.Type == JTokenType.Object && ( int? )b[ "request" ] == 1;
                // An event answers through its own menu, so its label is the current answer.
                if ( page.group_mode == "event" )
                    SetBtn2( page, invited ? Localizations.AcceptInvitation : member ? Localizations.IWillBeThere : Localizations.NoThanks, true );
                else if ( member )
                    SetBtn2( page, page.group_mode == "page" ? Localizations.YouFollow : Localizations.YouAttend, true );
                else if ( invited )
                    SetBtn2( page, Localizations.AcceptInvitation, false );
                else if ( requested )
                    SetBtn2( page, Localizations.YouSentRequest, true );
                else if ( banned == 0 || ( int? )a[ "is_closed" ] == 1 )
                    SetBtn2( page, page.group_mode == "page" ? Localizations.Follow : ( int? )a[ "is_closed" ] == 1 ? Localizations.SendRequest : Localizations.JoinCommunity, false );
            }
        }

        /// <summary>
        /// A state with a menu behind it gets the plain icon and the menu mark, an action the plus
        /// icon.
        /// </summary>
        private static void SetBtn2( ProfilePage page, string label, bool has_menu )
        {
            page.btn2_h.Text = label;
            page.btn2_i.Source = ImagesCache.Get( has_menu ? "Others/friendButton" : "Others/friendPlusButton", false );
            page.btn2_t.Visibility = has_menu ? Visibility.Visible : Visibility.Collapsed;
            // The button is shown last, after SetAvaBlock hid it, so it appears only when a label
            // was chosen.
            page.btn2.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The short rows of the information block and the full information behind
        /// block_info_more.
        /// </summary>
        private static void SetInformation( JToken r, JToken a, ProfilePage page, bool group, bool female )
        {
            // fields feeds the short rows through ProfileBlocks.SetInfo, keyed by label; a later
            // entry with the same label replaces an earlier one, and each object array holds what
            // SetInfo reads for that row, such as a text, or a url and true for the site.
            var fields = new Dictionary<string, object[]>();
            // full is the full_info panel that Set cleared, so full rows appear in the order add
            // and add_site are called.
            var full = page.full_info.Children;
            Action<string, string> add = ( t, b ) =>
            {
                // A null or empty value adds no row; the relatives headers pass a single space to
                // get past this check.
                if ( string.IsNullOrEmpty( b ) )
                    return;
                var f = ProfileBlocks.GetFullField( t, Functions.ToViewText( b, TextWrapping.Wrap ), null, b );
                f.Margin = new Thickness( 0, 0, 20, 20 );
                full.Add( f );
            };
            Action<string> add_site = s =>
            {
                if ( string.IsNullOrEmpty( s ) )
                    return;
                var url = s.StartsWith( "http" ) ? s : "http://" + s;
                fields[ Localizations.Site ] = new object[] { url, true };
                // The Uri is built from the prefixed url only when the row is tapped, while the
                // row shows the site as it was typed.
                var f = ProfileBlocks.GetFullField( Localizations.Site, s, e => Links.OpenLink( new Uri( url ), false, true ), s );
                f.Margin = new Thickness( 0, 0, 20, 20 );
                full.Add( f );
            };
            // City and country titles are read only when those fields are objects, and feed both
            // the short rows and the full rows.
            var city = a[ "city" ] != null && a[ "city" ].Type == JTokenType.Object ? ( string )a[ "city" ][ "title" ] : null;
            var country = a[ "country" ] != null && a[ "country" ].Type == JTokenType.Object ? ( string )a[ "country" ][ "title" ] : null;

            if ( !group )
            {
                // The birthday text from GetBDate fills both the short row and the full row.
                if ( ProfileData.GetField( a, "bdate" ) )
                {
                    var bd = ProfileData.GetBDate( ( string )a[ "bdate" ] );
                    fields[ Localizations.Birthday ] = new object[] { bd };
                    add( Localizations.Birthday, bd );
                }
                add( Localizations.NativeTown, ( string )a[ "home_town" ] );
                // City gets a short row only when known, while add skips the full row by itself
                // when it is null.
                if ( city != null )
                    fields[ Localizations.City ] = new object[] { city };
                add( Localizations.City, city );
                add( Localizations.Country, country );
                var personal = a[ "personal" ] != null && a[ "personal" ].Type == JTokenType.Object ? a[ "personal" ] : null;
                // Languages are joined with commas into one row.
                if ( personal != null && personal[ "langs" ] != null )
                    add( Localizations.Languages, string.Join( ", ", personal[ "langs" ].Select( l => ( string )l ) ) );

                // The partner and the relatives come in slot 12 with the name cases the relation
                // phrases need.
                var people = Items( r[ 12 ] ).Where( u => u[ "id" ] != null ).GroupBy( u => ( string )u[ "id" ] ).ToDictionary( g => g.Key, g => g.First() );
                // A missing relation counts as 0, for which GetRelation gives no phrase and no row
                // is made.
                var relation = ( int? )a[ "relation" ] ?? 0;
                // The partner is used only when slot 12 holds a user with that id; otherwise the
                // phrase without a partner is chosen.
                var partner = a[ "relation_partner" ] != null && people.ContainsKey( ( string )a[ "relation_partner" ][ "id" ] ) ? people[ ( string )a[ "relation_partner" ][ "id" ] ] : null;
                var rel = GetRelation( relation, female, partner != null );
                if ( rel != null )
                {
                    // pcase names the form GetName gives the partner: "acc" for relation 7, "abl"
                    // for relation 4 when not female, "ins" for every other case; relation 3 with
                    // a female profile and a partner gives EngagedTo_F followed by the name in
                    // "ins".
                    var pcase = relation == 7 ? "acc" : relation == 4 && !female ? "abl" : "ins";
                    // The short row carries the name in the chosen form, while the full list shows
                    // only the phrase and adds the partner as a separate relation row that opens
                    // the profile.
                    fields[ Localizations.RelationshipStatus ] = new object[] { partner != null ? rel + " " + Functions.GetName( partner, pcase ) : rel };
                    add( Localizations.RelationshipStatus, rel );
                    if ( partner != null )
                        AddRelation( full, partner, null );
                }
                // Relatives are grouped in a fixed order: parents, siblings, children,
                // grandparents, grandchildren; each group present gets a header row, then one row
                // per person.
                if ( a[ "relatives" ] != null )
                    foreach ( var kind in new[] { new[] { "parent", Localizations.Parents }, new[] { "sibling", Localizations.Siblings }, new[] { "child", Localizations.Children }, new[] { "grandparent", Localizations.Grandparents }, new[] { "grandchild", Localizations.Grandchildren } } )
                    {
                        var rels = a[ "relatives" ].Where( v => ( string )v[ "type" ] == kind[ 0 ] ).ToList();
                        if ( rels.Count == 0 )
                            continue;
                        // The header carries a blank value, because its people follow as rows of
                        // their own.
                        add( kind[ 1 ], " " );
                        // A relative whose id slot 12 knows opens that profile; otherwise the
                        // given name is shown, and one with neither is dropped by AddRelation.
                        foreach ( var v in rels )
                            AddRelation( full, v[ "id" ] != null && people.ContainsKey( ( string )v[ "id" ] ) ? people[ ( string )v[ "id" ] ] : null, ( string )v[ "name" ] );
                    }

                var occupation = a[ "occupation" ];
                // Only a named occupation gets a short row; any type other than "work" or "school"
                // is labelled as a university.
                if ( occupation != null && occupation.Type == JTokenType.Object && ProfileData.GetField( occupation, "name" ) )
                {
                    var kind = ( string )occupation[ "type" ] == "work" ? Localizations.Company : ( string )occupation[ "type" ] == "school" ? Localizations.School : Localizations.University;
                    fields[ kind ] = new object[] { Functions.ToViewText( ( string )occupation[ "name" ], TextWrapping.NoWrap ) };
                }
                // These plain text fields get full rows only, each skipped when empty.
                add( Localizations.Mobile, ( string )a[ "mobile_phone" ] );
                add( Localizations.AlternativePhone, ( string )a[ "home_phone" ] );
                add_site( ( string )a[ "site" ] );
                add( Localizations.Activity, ( string )a[ "activities" ] );
                add( Localizations.Interests, ( string )a[ "interests" ] );
                add( Localizations.FavoriteMusic, ( string )a[ "music" ] );
                add( Localizations.FavoriteMovies, ( string )a[ "movies" ] );
                add( Localizations.FavoriteTVShows, ( string )a[ "tv" ] );
                add( Localizations.FavoriteBooks, ( string )a[ "books" ] );
                add( Localizations.FavoriteGames, ( string )a[ "games" ] );
                add( Localizations.FavoriteQuotes, ( string )a[ "quotes" ] );
                add( Localizations.AboutMe, ( string )a[ "about" ] );
                if ( personal != null )
                {
                    // Pick counts from 1 in the listed order, so political 3 gives Centrist; 0, a
                    // missing value or a value past the list adds no row.
                    add( Localizations.PoliticalViews, Pick( ( int? )personal[ "political" ], Localizations.Communist, Localizations.Socialist, Localizations.Centrist, Localizations.Liberal, Localizations.Conservative, Localizations.Monarchist, Localizations.Ultraconservative, Localizations.Apathetic, Localizations.Libertarian ) );
                    add( Localizations.WorldView, ( string )personal[ "religion" ] );
                    add( Localizations.PersonalPriority, Pick( ( int? )personal[ "life_main" ], Localizations.FamilyAndChildren, Localizations.CareerAndMoney, Localizations.EntertainmentAndLeisure, Localizations.ScienceAndResearch, Localizations.ImprovingTheWorld, Localizations.PersonalDevelopment, Localizations.BeautyAndArt, Localizations.FameAndInfluence ) );
                    add( Localizations.ImportantInOthers, Pick( ( int? )personal[ "people_main" ], Localizations.IntellectAndCreativity, Localizations.KindnessAndHonesty, Localizations.HealthAndBeauty, Localizations.WealthAndPower, Localizations.CourageAndPersistence, Localizations.HumorAndLoveForLife ) );
                    // A missing smoking or alcohol value is passed to GetBadCategory as 0.
                    add( Localizations.ViewsOnSmoking, ProfileData.GetBadCategory( ( int? )personal[ "smoking" ] ?? 0 ) );
                    add( Localizations.ViewsOnAlcohol, ProfileData.GetBadCategory( ( int? )personal[ "alcohol" ] ?? 0 ) );
                    add( Localizations.InspiredBy, ( string )personal[ "inspired_by" ] );
                }
                // The cities of the schools come in slot 13.
                var cities = Items( r[ 13 ] ).Where( c => c[ "id" ] != null ).GroupBy( c => ( string )c[ "id" ] ).ToDictionary( g => g.Key, g => ( string )g.First()[ "title" ] );
                // Each school row joins the name, the city title found for its id and the
                // graduation year with commas, leaving out empty parts; a school with only a name
                // and a year gives "name, year", and one with none of them gives no row.
                foreach ( var s in Items( a[ "schools" ] ) )
                    add( Localizations.School, string.Join( ", ", new[] { ( string )s[ "name" ], s[ "city" ] != null && cities.ContainsKey( ( string )s[ "city" ] ) ? cities[ ( string )s[ "city" ] ] : null, ( string )s[ "year_graduated" ] }.Where( v => !string.IsNullOrEmpty( v ) ) ) );
                // A university row joins name, faculty and graduation the same way, and a
                // graduation of "0" is left out as no year.
                foreach ( var u in Items( a[ "universities" ] ) )
                    add( Localizations.University, string.Join( ", ", new[] { ( string )u[ "name" ], ( string )u[ "faculty_name" ], ( string )u[ "graduation" ] == "0" ? null : ( string )u[ "graduation" ] }.Where( v => !string.IsNullOrEmpty( v ) ) ) );
            }
            else
            {
                // A community shows its description first in the full list.
                add( Localizations.Description, ( string )a[ "description" ] );
                // Only a positive start or finish time adds rows, so an event without a finish
                // date shows only its start.
                if ( page.group_mode == "event" )
                {
                    // An event's dates are unix times.
                    foreach ( var d in new[] { new[] { "start_date", Localizations.StartTime }, new[] { "finish_date", Localizations.EndTime } } )
                        if ( ( int? )a[ d[ 0 ] ] > 0 )
                        {
                            // Seconds after 1970 UTC become local time in the "f" pattern, the
                            // long date with short time of the current culture.
                            var when = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds( ( int )a[ d[ 0 ] ] ).ToLocalTime().ToString( "f" );
                            fields[ d[ 1 ] ] = new object[] { when };
                            add( d[ 1 ], when );
                        }
                }
                else if ( a[ "start_date" ] != null )
                {
                    // Other communities read start_date as a number and let GetStartDate format
                    // it; an empty result gives neither the short row nor the full row.
                    var founded = ProfileData.GetStartDate( ( double )a[ "start_date" ] );
                    if ( founded != "" )
                        fields[ Localizations.FoundationDate ] = new object[] { founded };
                    add( Localizations.FoundationDate, founded );
                }
                if ( city != null )
                    fields[ Localizations.City ] = new object[] { city };
                add( Localizations.City, city );
                add( Localizations.Country, country );
                add_site( ( string )a[ "site" ] );
            }
            // The short rows are handed over only once the branch has filled fields.
            ProfileBlocks.SetInfo( page, fields );
            // The more button appears only when the full list got at least one row.
            page.block_info_more.Visibility = full.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// A row of the full information for the partner or a relative: a user of the network
        /// opens its profile, anyone else is shown by the name given.
        /// </summary>
        private static void AddRelation( UIElementCollection full, JToken user, string name )
        {
            // A row is skipped only when there is neither a user nor a name.
            if ( user == null && string.IsNullOrEmpty( name ) )
                return;
            // A known user gets its 50 px avatar, full name and id; anyone else gets the
            // placeholder avatar, the given name, "-1" and the extra true flag.
            var g = user != null ? ProfileBlocks.GetRelation( Functions.GetAva( user, "50", true, false ), Functions.GetName( user ), ( string )user[ "id" ] )
                : ProfileBlocks.GetRelation( ImagesCache.Get( "Holders/user50", false ), name, "-1", true );
            // The -8 top margin draws each person row up under the row before it, such as its
            // group header.
            g.Margin = new Thickness( 0, -8, 20, 20 );
            full.Add( g );
        }

        /// <summary>
        /// Picks the label for a value counted from 1; 0, nothing or a value past the list give
        /// nothing.
        /// </summary>
        private static string Pick( int? value, params string[] labels ) => value > 0 && value <= labels.Length ? labels[ ( int )value - 1 ] : null;

        /// <summary>
        /// The relation status phrase; with a partner the phrase that the partner's name follows.
        /// </summary>
        private static string GetRelation( int relation, bool female, bool with_partner )
        {
            // Only codes 2, 3, 4 and 7 change with a partner, and code 2 then reads the same for
            // both sexes; codes 1, 5 and 6 ignore the partner, and 0 or any other code gives null.
            switch ( relation )
            {
            case 1:
                return female ? Localizations.NotMarried_F : Localizations.NotMarried_M;
            case 2:
                return with_partner ? Localizations.DatingWith : female ? Localizations.HasBoyfriend : Localizations.HasGirlfriend;
            case 3:
                return with_partner ? ( female ? Localizations.EngagedTo_F : Localizations.EngagedTo_M ) : ( female ? Localizations.Engaged_F : Localizations.Engaged_M );
            case 4:
                return with_partner ? ( female ? Localizations.MarriedTo_F : Localizations.MarriedTo_M ) : ( female ? Localizations.Married_F : Localizations.Married_M );
            case 5:
                return Localizations.ItIsComplicated;
            case 6:
                return Localizations.ActivelySearching;
            case 7:
                return with_partner ? ( female ? Localizations.InLoveWith_F : Localizations.InLoveWith_M ) : ( female ? Localizations.InLove_F : Localizations.InLove_M );
            default:
                return null;
            }
        }

        /// <summary>
        /// The blocks of a user: friends, mutual friends, followers, gifts, photos, albums,
        /// videos, audios, noteworthy pages, and on your own page communities and documents.
        /// </summary>
        private static void SetUserBlocks( JToken r, JToken a, ProfilePage page, bool own )
        {
            // Blocks appear in the order they are added to page.profile.
            var blocks = page.profile.Children;
            var uid = page.uid;
            // Another user's lists open with the owner's id and name in the genitive.
            Func<string, object> of = list => own ? ( object )( list == "all" ? null : new[] { list } ) : new[] { uid, page.title_gen, list };

            // On your own page of("all") gives null and any other list just its name in a
            // one-element array; on another's page every list gets uid, title_gen and the list
            // name.
            if ( Count( r[ 5 ] ) > 0 )
                blocks.Add( ProfileBlocks.GetFriendBlock( Localizations.Friends, Count( r[ 5 ] ).ToString(), () => StaticObjects.RootFrame.Navigate( typeof( FriendsPage ), of( "all" ) ), Avatars( Items( r[ 5 ] ) ), page ) );
            // Mutual friends take their count from the integer in slot 4 and their avatars from
            // slot 3, and are left out on your own page.
            if ( !own && r[ 4 ].Type == JTokenType.Integer && ( int )r[ 4 ] > 0 )
                blocks.Add( ProfileBlocks.GetFriendBlock( Localizations.MutualFriends, ( ( int )r[ 4 ] ).ToString(), () => StaticObjects.RootFrame.Navigate( typeof( FriendsPage ), of( "mutual" ) ), Avatars( Items( r[ 3 ] ) ), page ) );
            // Followers come from counters.followers; a missing counter means no block.
            var followers = a[ "counters" ] != null && a[ "counters" ][ "followers" ] != null ? ( int )a[ "counters" ][ "followers" ] : 0;
            if ( followers > 0 )
                blocks.Add( GetMicroBlock( Localizations.Followers, followers.ToString(), () => StaticObjects.RootFrame.Navigate( typeof( FriendsPage ), of( "followers" ) ), page ) );
            // Gifts are shown when there are some, and on another's page for the send button.
            if ( Count( r[ 19 ] ) > 0 || !own )
            {
                // Gift thumbnails are keyed by the gift entry id, using thumb_96 when present and
                // thumb_48 otherwise; entries without a gift object are left out.
                var gifts = Items( r[ 19 ] ).Where( g => g[ "gift" ] != null ).GroupBy( g => ( string )g[ "id" ] ).ToDictionary( g => g.Key, g => ImagesCache.Get( ( string )( g.First()[ "gift" ][ "thumb_96" ] ?? g.First()[ "gift" ][ "thumb_48" ] ), false ) );
                // The panel is kept in page.gifts_panel as well as added to the blocks; tapping it
                // lists the gifts of uid, and the profile's 100 px avatar and name are passed with
                // it.
                page.gifts_panel = ProfileBlocks.GetFriendBlock( Localizations.Gifts, Count( r[ 19 ] ).ToString(), () => new GiftsList().Show( uid ), gifts, page, true, Functions.GetAva( a, "100", true, false ), Functions.GetName( a ) );
                blocks.Add( page.gifts_panel );
            }
            // On your own page the media pages get a null owner; on another's they get the id and
            // the name in the genitive.
            SetMediaBlocks( r, page, own ? null : new[] { uid, page.title_gen } );
            // A subscription with a name is treated as a community: its avatar call gets false and
            // its id the minus prefix. A user gets its full name. The subtitle is the first of
            // activity, status and description that is present.
            if ( Count( r[ 2 ] ) > 0 )
                blocks.Add( ProfileBlocks.GetInterests( Items( r[ 2 ] ).Select( s => new object[]
                {
                    Functions.GetAva( s, "50", s[ "name" ] == null, false ),
                    ( string )( s[ "activity" ] ?? s[ "status" ] ?? s[ "description" ] ),
                    s[ "name" ] != null ? Functions.ToViewText( ( string )s[ "name" ], TextWrapping.NoWrap ) : Functions.GetName( s ),
                    ( s[ "name" ] != null ? "-" : "" ) + ( string )s[ "id" ]
                } ).ToList(), Count( r[ 2 ] ).ToString(), Localizations.NoteworthyPages, "interests", page ) );
            // Communities and documents show only on your own page, and documents use the integer
            // in slot 17.
            if ( own && Count( r[ 16 ] ) > 0 )
                blocks.Add( GetMicroBlock( Localizations.Communities, Count( r[ 16 ] ).ToString(), () => Functions.NavigateMenu( typeof( CommunitiesPage ), null, true ), page ) );
            if ( own && r[ 17 ].Type == JTokenType.Integer && ( int )r[ 17 ] > 0 )
                blocks.Add( GetMicroBlock( Localizations.Documents, ( ( int )r[ 17 ] ).ToString(), () => StaticObjects.RootFrame.Navigate( typeof( DocumentsPage ), uid ), page ) );
        }

        /// <summary>
        /// The blocks of a community: members, photos, albums, discussions, videos, audios, links,
        /// contacts and documents.
        /// </summary>
        private static void SetGroupBlocks( JToken r, JToken a, ProfilePage page, string id )
        {
            var blocks = page.profile.Children;
            var uid = page.uid;
            if ( Count( r[ 5 ] ) > 0 )
            {
                // PeoplePage takes the kind of list and the community id without its minus.
                var kind = page.group_mode == "event" ? "e" : page.group_mode == "page" ? "p" : "g";
                // A page type is labelled followers and others members; for an event with id "123"
                // the people list opens with "e123".
                blocks.Add( ProfileBlocks.GetFriendBlock( page.group_mode == "page" ? Localizations.Followers : Localizations.Members, Count( r[ 5 ] ).ToString(), () => StaticObjects.RootFrame.Navigate( typeof( PeoplePage ), kind + id ), Avatars( Items( r[ 5 ] ) ), page ) );
            }
            // A community always passes an owner array to the media blocks, whoever is viewing it.
            SetMediaBlocks( r, page, new[] { uid, page.title_gen } );
            // Discussion rows have no image; the subtitle is the time of the last update when
            // present, and the id is the topic id.
            if ( Count( r[ 14 ] ) > 0 )
                blocks.Add( ProfileBlocks.GetInterests( Items( r[ 14 ] ).Select( t => new object[]
                {
                    null,
                    t[ "updated" ] != null ? Functions.CalcDateWas( ( string )t[ "updated" ], false, true ) : null,
                    Functions.ToViewText( ( string )t[ "title" ], TextWrapping.NoWrap ),
                    ( string )t[ "id" ]
                } ).ToList(), Count( r[ 14 ] ).ToString(), Localizations.Discussions, "topics", page ) );
            // Links come from the profile object; a link without photo_50 gets the placeholder
            // image, and its url serves as the row id.
            var links = Items( a[ "links" ] ).ToList();
            if ( links.Count > 0 )
                blocks.Add( ProfileBlocks.GetInterests( links.Select( l => new object[]
                {
                    l[ "photo_50" ] != null ? ImagesCache.Get( ( string )l[ "photo_50" ], false ) : ImagesCache.Get( "Holders/link60", false ),
                    ( string )l[ "desc" ],
                    Functions.ToViewText( ( string )l[ "name" ], TextWrapping.NoWrap ),
                    ( string )l[ "url" ]
                } ).ToList(), links.Count.ToString(), Localizations.Links, "links", page ) );
            var contacts = Items( a[ "contacts" ] ).ToList();
            if ( contacts.Count > 0 )
            {
                // The users of the contacts come in slot 15; a contact without one shows its e-mail.
                var users = Items( r[ 15 ] ).GroupBy( u => ( string )u[ "id" ] ).ToDictionary( g => g.Key, g => g.First() );
                blocks.Add( ProfileBlocks.GetInterests( contacts.Select( c =>
                {
                    // A contact uses its user only when slot 15 holds that id; otherwise the row
                    // shows the e-mail placeholder and the e-mail address, with a null id.
                    var cu = c[ "user_id" ] != null && users.ContainsKey( ( string )c[ "user_id" ] ) ? users[ ( string )c[ "user_id" ] ] : null;
                    return new object[]
                    {
                        cu != null ? Functions.GetAva( cu, "50", true, false ) : ImagesCache.Get( "Holders/email60", false ),
                        ( string )c[ "desc" ],
                        cu != null ? Functions.GetName( cu ) : ( string )c[ "email" ],
                        cu != null ? ( string )cu[ "id" ] : null
                    };
                } ).ToList(), contacts.Count.ToString(), Localizations.Contacts, "contacts", page ) );
            }
            // Documents show for every open community whose slot 17 is a positive integer.
            if ( r[ 17 ].Type == JTokenType.Integer && ( int )r[ 17 ] > 0 )
                blocks.Add( GetMicroBlock( Localizations.Documents, ( ( int )r[ 17 ] ).ToString(), () => StaticObjects.RootFrame.Navigate( typeof( DocumentsPage ), uid ), page ) );
        }

        /// <summary>
        /// Photos, albums, videos and audios, shared by users and communities. owner is what the
        /// media pages take for another's content: the id and the name in the genitive; null on
        /// your own page.
        /// </summary>
        private static void SetMediaBlocks( JToken r, ProfilePage page, string[] owner )
        {
            var blocks = page.profile.Children;
            var uid = page.uid;
            // The strip keeps only photos that have an "m" size, while the block's number is the
            // total count of slot 10.
            var strip = Items( r[ 10 ] ).Where( p => p[ "sizes" ] != null && Functions.GetSize( p[ "sizes" ], "m" ) != null ).ToList();
            if ( Count( r[ 10 ] ) > 0 && strip.Count > 0 )
            {
                // Only the first two kept photos are previewed, each keyed by owner and id, with
                // an empty caption.
                var photos = strip.Take( 2 ).ToDictionary( p => new[] { ( string )p[ "owner_id" ], ( string )p[ "id" ] }, p => new object[] { "", ImagesCache.Get( Functions.GetSize( p[ "sizes" ], "m" )[ 0 ], false ) } );
                blocks.Add( ProfileBlocks.GetMediaBlock( Localizations.Photos, Count( r[ 10 ] ).ToString(),
                    () => StaticObjects.RootFrame.Navigate( typeof( PhotosAlbumPage ), new[] { Localizations.AllPhotos, uid, "_all" } ),
                    s =>
                    {
                        // The photo viewer opens on the tapped photo of the preview album the strip
                        // shows; with no preloaded photos it fetches each one by its album offset.
                        var tag = new PhotoTag { Album = new[] { uid, "preview" }, AlbumCount = Count( r[ 10 ] ) };
                        // Index is the tapped photo's place in the whole slot 10 list, not in the
                        // filtered strip, so photos without an "m" size still count; a photo not
                        // found gives -1.
                        tag.Index = Items( r[ 10 ] ).ToList().FindIndex( p => ( string )p[ "owner_id" ] == s[ 1 ] && ( string )p[ "id" ] == s[ 2 ] );
                        new PhotosView().Show( tag );
                    }, photos, page ) );
            }
            // Albums need an "m" cover size, and at most two are previewed, each with its title as
            // caption.
            var albums = Items( r[ 8 ] ).Where( al => al[ "sizes" ] != null && Functions.GetSize( al[ "sizes" ], "m" ) != null ).Take( 2 ).ToList();
            if ( Count( r[ 8 ] ) > 0 && albums.Count > 0 )
                blocks.Add( ProfileBlocks.GetMediaBlock( Localizations.PhotoAlbums, Count( r[ 8 ] ).ToString(),
                    () => StaticObjects.RootFrame.Navigate( typeof( PhotosPage ), owner ),
                    s => StaticObjects.RootFrame.Navigate( typeof( PhotosAlbumPage ), new[] { s[ 0 ], s[ 1 ], s[ 2 ] } ),
                    albums.ToDictionary( al => new[] { ( string )al[ "owner_id" ], ( string )al[ "id" ] }, al => new object[] { Functions.ToViewText( ( string )al[ "title" ], TextWrapping.NoWrap ), ImagesCache.Get( Functions.GetSize( al[ "sizes" ], "m" )[ 0 ], false ) } ), page ) );
            // Videos need a photo_130 preview; at most two are previewed, each with its duration
            // as caption.
            var videos = Items( r[ 9 ] ).Where( v => v[ "photo_130" ] != null ).Take( 2 ).ToList();
            if ( Count( r[ 9 ] ) > 0 && videos.Count > 0 )
                blocks.Add( ProfileBlocks.GetMediaBlock( Localizations.Videos, Count( r[ 9 ] ).ToString(),
                    () => StaticObjects.RootFrame.Navigate( typeof( VideosPage ), owner ),
                    s => new MediaViewPage().Show( s[ 0 ], s[ 1 ], 0, null, "video", null, null, false ),
                    videos.ToDictionary( v => new[] { ( string )v[ "owner_id" ], ( string )v[ "id" ] }, v => new object[] { Functions.Duration( ( string )v[ "duration" ] ), ImagesCache.Get( ( string )v[ "photo_130" ], false ) } ), page ) );
            // Up to three tracks are listed, with taps on single tracks left out (null). The
            // number shown is the slot's count, or, when that is 0, the number of tracks listed;
            // each entry carries the whole track token.
            var audios = Items( r[ 11 ] ).Take( 3 ).ToList();
            if ( audios.Count > 0 )
                blocks.Add( ProfileBlocks.GetMediaBlock( Localizations.Audios, ( Count( r[ 11 ] ) > 0 ? Count( r[ 11 ] ) : audios.Count ).ToString(),
                    () => StaticObjects.RootFrame.Navigate( typeof( AudiosPage ), owner ),
                    null,
                    audios.ToDictionary( m => new[] { ( string )m[ "owner_id" ], ( string )m[ "id" ] }, m => new object[] { m } ), page ) );
        }

        /// <summary>
        /// The avatars of a friend block, keyed by the id they open.
        /// </summary>
        private static Dictionary<string, BitmapImage> Avatars( IEnumerable<JToken> users )
        {
            // At most five distinct users are kept in the order given, the first entry for each
            // id, and users without an id are skipped.
            return users.Where( u => u[ "id" ] != null ).GroupBy( u => ( string )u[ "id" ] ).Take( 5 ).ToDictionary( g => g.Key, g => Functions.GetAva( g.First(), "100", true, false ) );
        }
    }
}


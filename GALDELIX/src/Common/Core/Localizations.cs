/*
 * Supplies user-interface text in four languages through read-only static string properties. Each
 * getter switches on API.Lang every time it is read. It returns the literal for "ru", "en", "uk"
 * or "be", and an empty string for any other value, so a change to API.Lang shows up on the very
 * next read without any reset or reload. Nothing is cached; API.Lang is the only state the getters
 * share. Some keys come as gendered pairs marked _F and _M, or as numbered count forms 1, 2 and 3,
 * whose texts differ only in grammatical gender or in the form a noun takes after a number.
 */
namespace GALDELIX.Common.Core
{
    public sealed partial class Localizations
    {
        /// <summary>
        /// The leading underscore is needed because a C# identifier cannot begin with a digit. The
        /// same holds for _24hours and _7days.
        /// </summary>
        public static string _1hour
        {
            // There is no setter, so the text can only be read. Any assignment to the property is
            // a compile-time error, not a runtime one.
            get
            {
                // The string switch uses case-sensitive ordinal equality, so "RU", "ru-RU" or "
                // ru" match no case and fall to the default. Trace: with API.Lang equal to "uk",
                // the third case matches and the getter returns "1 година".
                switch (API.Lang)
                {
                    // The cases are distinct constants, so their order does not change which one
                    // matches. Swapping "ru" and "en" gives the same results.
                    case "ru":
                        return "1 час";
                    case "en":
                        return "1 hour";
                    case "uk":
                        return "1 година";
                    case "be":
                        return "1 гадзіна";
                    // A null API.Lang also lands here, because no case is labelled null. The
                    // result is "" rather than null or the English text, so string concatenation
                    // with it does not throw, but the label shows up blank.
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Russian "24 часа" uses the form for counts ending in 2 to 4, unlike "1 час" in _1hour.
        /// The number is part of the literal and is never substituted, so each period needs its own
        /// key.
        /// </summary>
        public static string _24hours
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "24 часа";
                    case "en":
                        return "24 hours";
                    case "uk":
                        return "24 години";
                    case "be":
                        return "24 гадзіны";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// "7 дней", "7 днів" and "7 дзён" use the form for counts of five and up. Together with
        /// _1hour and _24hours this gives three fixed period labels whose numbers live inside the
        /// text.
        /// </summary>
        public static string _7days
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "7 дней";
                    case "en":
                        return "7 days";
                    case "uk":
                        return "7 днів";
                    case "be":
                        return "7 дзён";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The quote marks are part of the returned value. Russian, Ukrainian and Belarusian use
        /// guillemets «», while English uses straight double quotes written as \" escapes. Wrapping
        /// the result in more quotes would double them.
        /// </summary>
        public static string _Like
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "«Мне нравится»";
                    case "en":
                        return "\"Like\"";
                    case "uk":
                        return "«Мені подобається»";
                    case "be":
                        return "«Мне падабаецца»";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Russian, Ukrainian and Belarusian texts name the application itself ("О приложении",
        /// "Про додаток"). Keep it apart from AboutMe, which is about the user.
        /// </summary>
        public static string About
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "О приложении";
                    case "en":
                        return "About";
                    case "uk":
                        return "Про додаток";
                    case "be":
                        return "Пра дадатак";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// This key holds the user's self-description label, "О себе". It shares only the English
        /// word "About" with the About key.
        /// </summary>
        public static string AboutMe
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "О себе";
                    case "en":
                        return "About me";
                    case "uk":
                        return "Про себе";
                    case "be":
                        return "Пра сябе";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Returns the bare verb with no object. AcceptRequest and AcceptInvitation add their
        /// objects as separate keys rather than joining this text with another.
        /// </summary>
        public static string Accept
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Принять";
                    case "en":
                        return "Accept";
                    case "uk":
                        return "Прийняти";
                    case "be":
                        return "Прыняць";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A plural past-participle phrase. The Belarusian text uses the letter ў ("заяўкі"), so a
        /// search for the Russian spelling will not find it.
        /// </summary>
        public static string AcceptedRequests
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Принятые заявки";
                    case "en":
                        return "Accepted requests";
                    case "uk":
                        return "Прийняті заявки";
                    case "be":
                        return "Прынятыя заяўкі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Feminine form: the verb ends in -ла in Russian, Ukrainian and Belarusian ("приняла",
        /// "прийняла", "прыняла"). The English text is identical to _M. It starts in lowercase, has
        /// no subject, and has no leading space, so text placed before it must supply its own
        /// separator.
        /// </summary>
        public static string acceptedYourFriendRequest_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "приняла Вашу заявку в друзья";
                    case "en":
                        return "accepted your friend request";
                    case "uk":
                        return "прийняла Вашу заявку в друзі";
                    case "be":
                        return "прыняла Вашу заяўку ў сябры";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Masculine counterpart of the _F key. The two differ only in the verb ending ("принял",
        /// "прийняв", "прыняў"). Picking the wrong one of the pair gives the wrong grammatical
        /// gender but never an error or an empty string.
        /// </summary>
        public static string acceptedYourFriendRequest_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "принял Вашу заявку в друзья";
                    case "en":
                        return "accepted your friend request";
                    case "uk":
                        return "прийняв Вашу заявку в друзі";
                    case "be":
                        return "прыняў Вашу заяўку ў сябры";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Not gendered: the verb and the object are both plural ("приняли Ваши заявки"). English
        /// also switches to "requests", unlike the singular _F and _M pair.
        /// </summary>
        public static string acceptedYourFriendRequests
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "приняли Ваши заявки в друзья";
                    case "en":
                        return "accepted your friend requests";
                    case "uk":
                        return "прийняли Ваші заявки в друзі";
                    case "be":
                        return "прынялі Вашы заяўкі ў сябры";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The verb plus its object. The Ukrainian and Belarusian nouns ("запрошення",
        /// "запрашэнне") differ in root from the Russian "приглашение", so the texts cannot be
        /// derived from one another.
        /// </summary>
        public static string AcceptInvitation
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Принять приглашение";
                    case "en":
                        return "Accept invitation";
                    case "uk":
                        return "Прийняти запрошення";
                    case "be":
                        return "Прыняць запрашэнне";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The verb plus "request". It uses the same noun as AcceptedRequests and CancelRequest
        /// ("заявку", "заяўку"), keeping the wording consistent across these actions.
        /// </summary>
        public static string AcceptRequest
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Принять заявку";
                    case "en":
                        return "Accept request";
                    case "uk":
                        return "Прийняти заявку";
                    case "be":
                        return "Прыняць заяўку";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A full sentence with a capital letter and a closing period in all four languages, unlike
        /// most keys here. Joining it with other text adds that period in the middle.
        /// </summary>
        public static string AccessToThisPageWasRestrictedByUser
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Доступ к странице ограничен пользователем.";
                    case "en":
                        return "Access to this page was restricted by user.";
                    case "uk":
                        return "Доступ до сторінки обмежений користувачем.";
                    case "be":
                        return "Доступ да старонкі абмежаваны карыстальнікам.";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Spelling differs by language ("Аккаунт" with a double к, "Акаунт", "Акаўнт"), so the
        /// texts cannot be shared or normalized across the cases.
        /// </summary>
        public static string Account
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Аккаунт";
                    case "en":
                        return "Account";
                    case "uk":
                        return "Акаунт";
                    case "be":
                        return "Акаўнт";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A plural noun heading. Ukrainian "Дії" is much shorter than the others, so layouts sized
        /// for the Russian text still fit it.
        /// </summary>
        public static string Actions
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Действия";
                    case "en":
                        return "Actions";
                    case "uk":
                        return "Дії";
                    case "be":
                        return "Дзеянні";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A status phrase that starts with a preposition ("В", "У") rather than a noun or a verb.
        /// </summary>
        public static string ActivelySearching
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "В активном поиске";
                    case "en":
                        return "Actively searching";
                    case "uk":
                        return "В активному пошуку";
                    case "be":
                        return "У актыўным пошуку";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A single abstract noun in each language, written with a capital letter like other
        /// headings.
        /// </summary>
        public static string Activity
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Деятельность";
                    case "en":
                        return "Activity";
                    case "uk":
                        return "Діяльність";
                    case "be":
                        return "Дзейнасць";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The bare verb. Most Add* keys below repeat this verb together with their own object
        /// instead of reusing this text.
        /// </summary>
        public static string Add
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить";
                    case "en":
                        return "Add";
                    case "uk":
                        return "Додати";
                    case "be":
                        return "Дадаць";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// English "Add person" is shorter than the Russian "Добавить собеседника", which names the
        /// other party in a conversation. The languages differ in how specific they are.
        /// </summary>
        public static string AddConversationPerson
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить собеседника";
                    case "en":
                        return "Add person";
                    case "uk":
                        return "Додати співрозмовника";
                    case "be":
                        return "Дадаць суразмоўцу";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The first of four failure sentences (photo, audio, document, video). Each ends with a
        /// period and uses a demonstrative that agrees with the noun, e.g. Russian "эту
        /// фотографию".
        /// </summary>
        public static string AddingOfThisPhotoFailed
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не удалось добавить эту фотографию.";
                    case "en":
                        return "Adding of this photo failed.";
                    case "uk":
                        return "Не вдалося додати цей фотографію.";
                    case "be":
                        return "Не атрымалася дадаць гэты фотаздымак.";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Russian and Belarusian gender the demonstrative differently here: "эту аудиозапись" is
        /// feminine, while "гэты аўдыязапіс" is masculine. Each case has to be worded separately.
        /// </summary>
        public static string AddingOfThisAudioFailed
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не удалось добавить эту аудиозапись.";
                    case "en":
                        return "Adding of this audio failed.";
                    case "uk":
                        return "Не вдалося додати цей аудіозапис.";
                    case "be":
                        return "Не атрымалася дадаць гэты аўдыязапіс.";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The only sibling with a masculine Russian demonstrative, "этот документ"; photo, audio
        /// and video use "эту". A shared template would need the gender per noun.
        /// </summary>
        public static string AddingOfThisDocumentFailed
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не удалось добавить этот документ.";
                    case "en":
                        return "Adding of this document failed.";
                    case "uk":
                        return "Не вдалося додати цей документ.";
                    case "be":
                        return "Не атрымалася дадаць гэты дакумент.";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Same sentence shape as the photo, audio and document keys, with the noun "видеозапись",
        /// "відеозапис" or "відэазапіс".
        /// </summary>
        public static string AddingOfThisVideoFailed
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не удалось добавить эту видеозапись.";
                    case "en":
                        return "Adding of this video failed.";
                    case "uk":
                        return "Не вдалося додати цей відеозапис.";
                    case "be":
                        return "Не атрымалась дадаць гэты відэазапіс.";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The verb plus a singular object. It pairs with AddingOfThisDocumentFailed, which carries
        /// the failure wording for the same object.
        /// </summary>
        public static string AddDocument
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить документ";
                    case "en":
                        return "Add document";
                    case "uk":
                        return "Додати документ";
                    case "be":
                        return "Дадаць дакумент";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Russian and Ukrainian use an impersonal neuter form ("Добавлено", "Додано"). The text
        /// does not agree with any noun, so it stands alone as a status.
        /// </summary>
        public static string Added
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавлено";
                    case "en":
                        return "Added";
                    case "uk":
                        return "Додано";
                    case "be":
                        return "Дададзены";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The verb plus "link". Ukrainian and Belarusian use their own nouns ("посилання",
        /// "спасылку"), which have nothing in common with the Russian "ссылку".
        /// </summary>
        public static string AddLink
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить ссылку";
                    case "en":
                        return "Add link";
                    case "uk":
                        return "Додати посилання";
                    case "be":
                        return "Дадаць спасылку";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The plural object; Belarusian uses "фотаздымкі" rather than a form of "фотография".
        /// </summary>
        public static string AddPhotos
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить фотографии";
                    case "en":
                        return "Add photos";
                    case "uk":
                        return "Додати фотографії";
                    case "be":
                        return "Дадаць фотаздымкі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Russian "в" becomes Ukrainian "в" and Belarusian "у" before the same noun, "альбом".
        /// </summary>
        public static string AddToAlbum
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить в альбом";
                    case "en":
                        return "Add to album";
                    case "uk":
                        return "Додати в альбом";
                    case "be":
                        return "Дадаць у альбом";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Ukrainian uses "до закладок" where Russian uses "в закладки". The prepositions do not
        /// carry over one-to-one.
        /// </summary>
        public static string AddToBookmarks
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить в закладки";
                    case "en":
                        return "Add to bookmarks";
                    case "uk":
                        return "Додати до закладок";
                    case "be":
                        return "Дадаць у закладкі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Ukrainian uses the verb "Долучити" here, while the other Ukrainian Add* keys use
        /// "Додати". A text search for "Додати" will miss this key.
        /// </summary>
        public static string AddToFriends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить в друзья";
                    case "en":
                        return "Add to friends";
                    case "uk":
                        return "Долучити до друзів";
                    case "be":
                        return "Дадаць да сяброў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The verb plus "list", with the preposition "в" in Russian and Ukrainian and "у" in
        /// Belarusian.
        /// </summary>
        public static string AddToList
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить в список";
                    case "en":
                        return "Add to list";
                    case "uk":
                        return "Додати в список";
                    case "be":
                        return "Дадаць у спіс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A reflexive target ("себе", "собі", "сабе"). English keeps a literal "Add to me".
        /// </summary>
        public static string AddToMe
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить себе";
                    case "en":
                        return "Add to me";
                    case "uk":
                        return "Додати собі";
                    case "be":
                        return "Дадаць сабе";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The verb plus a singular "video" noun, matching the noun used in
        /// AddingOfThisVideoFailed.
        /// </summary>
        public static string AddVideo
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить видеозапись";
                    case "en":
                        return "Add video";
                    case "uk":
                        return "Додати відеозапис";
                    case "be":
                        return "Дадаць відэазапіс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A noun phrase, "content for adults", in each language; it has no final punctuation.
        /// </summary>
        public static string AdultContent
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Материал для взрослых";
                    case "en":
                        return "Adult content";
                    case "uk":
                        return "Матеріал для дорослих";
                    case "be":
                        return "Матэрыял для дарослых";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The adjective plus "search". It reuses the Russian noun "поиск" seen in
        /// ActivelySearching.
        /// </summary>
        public static string AdvancedSearch
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Расширенный поиск";
                    case "en":
                        return "Advanced search";
                    case "uk":
                        return "Розширений пошук";
                    case "be":
                        return "Пашыраны пошук";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Declaration order has no meaning. AddViaLink comes after AdvancedSearch yet resolves by
        /// name like any other member.
        /// </summary>
        public static string AddViaLink
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Добавить по ссылке";
                    case "en":
                        return "Add via link";
                    case "uk":
                        return "Додати по посиланню";
                    case "be":
                        return "Дадаць па спасылцы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A collective noun for the administration. Administrator below is the singular role.
        /// </summary>
        public static string Administration
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Администрация";
                    case "en":
                        return "Administration";
                    case "uk":
                        return "Адміністрація";
                    case "be":
                        return "Адміністрацыя";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The singular role name; Belarusian ends in -ар ("Адміністратар") where the others end in
        /// -ор.
        /// </summary>
        public static string Administrator
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Администратор";
                    case "en":
                        return "Administrator";
                    case "uk":
                        return "Адміністратор";
                    case "be":
                        return "Адміністратар";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A single noun. Belarusian "Узрост" shares no root with the Russian and Ukrainian texts.
        /// </summary>
        public static string Age
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Возраст";
                    case "en":
                        return "Age";
                    case "uk":
                        return "Вік";
                    case "be":
                        return "Узрост";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 1. It reads "альбом" in the three Cyrillic languages and "album" in English.
        /// In Russian it fits counts such as 1 or 21 (1 альбом, 21 альбом).
        /// </summary>
        public static string album1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "альбом";
                    case "en":
                        return "album";
                    case "uk":
                        return "альбом";
                    case "be":
                        return "альбом";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 2. Russian "альбома" fits counts ending in 2 to 4 outside the teens, e.g. 3
        /// альбома. English returns "albums", the same as form 3.
        /// </summary>
        public static string album2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "альбома";
                    case "en":
                        return "albums";
                    case "uk":
                        return "альбоми";
                    case "be":
                        return "альбомы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 3. Russian "альбомов" fits 0, 5 to 20 and 11 to 14, e.g. 5 альбомов or 12
        /// альбомов. Ukrainian and Belarusian have their own endings (-ів, -аў).
        /// </summary>
        public static string album3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "альбомов";
                    case "en":
                        return "albums";
                    case "uk":
                        return "альбомів";
                    case "be":
                        return "альбомаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A noun phrase for creating an album. English uses "creating" where Russian uses the noun
        /// "Создание".
        /// </summary>
        public static string AlbumCreating
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Создание альбома";
                    case "en":
                        return "Album creating";
                    case "uk":
                        return "Створення альбома";
                    case "be":
                        return "Стварэнне альбома";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The capitalized plural heading; Russian and Belarusian are identical. Unlike album2, it
        /// does not depend on a count.
        /// </summary>
        public static string Albums
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Альбомы";
                    case "en":
                        return "Albums";
                    case "uk":
                        return "Альбоми";
                    case "be":
                        return "Альбомы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The bare quantifier. Russian "Все", Ukrainian "Всі" and Belarusian "Усе" also open the
        /// All* keys that follow.
        /// </summary>
        public static string All
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Все";
                    case "en":
                        return "All";
                    case "uk":
                        return "Всі";
                    case "be":
                        return "Усе";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// "All" plus the plural "audio" noun. The noun matches the audio2 form in each Cyrillic
        /// language.
        /// </summary>
        public static string AllAudios
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Все аудиозаписи";
                    case "en":
                        return "All audios";
                    case "uk":
                        return "Всі аудіозаписи";
                    case "be":
                        return "Усе аўдыязапісы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// "All" plus the plural "documents" noun, in the same pattern as AllAudios.
        /// </summary>
        public static string AllDocuments
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Все документы";
                    case "en":
                        return "All documents";
                    case "uk":
                        return "Всі документи";
                    case "be":
                        return "Усе дакументы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// "All" plus "friends", using the same words as AcceptedRequests' friend-related keys
        /// ("друзья", "друзі", "сябры").
        /// </summary>
        public static string AllFriends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Все друзья";
                    case "en":
                        return "All friends";
                    case "uk":
                        return "Всі друзі";
                    case "be":
                        return "Усе сябры";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// "All" plus the plural "photos"; Belarusian uses "фотаздымкі", as in AddPhotos.
        /// </summary>
        public static string AllPhotos
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Все фотографии";
                    case "en":
                        return "All photos";
                    case "uk":
                        return "Всі фотографії";
                    case "be":
                        return "Усе фотаздымкі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// "All" plus "posts"; the Russian noun "записи" is the same word used for entries.
        /// </summary>
        public static string AllPosts
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Все записи";
                    case "en":
                        return "All posts";
                    case "uk":
                        return "Всі записи";
                    case "be":
                        return "Усе запісы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// "All" plus "users"; Belarusian "карыстальнікі" matches the noun in
        /// AccessToThisPageWasRestrictedByUser.
        /// </summary>
        public static string AllUsers
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Все пользователи";
                    case "en":
                        return "All users";
                    case "uk":
                        return "Всі користувачі";
                    case "be":
                        return "Усе карыстальнікі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// "All" plus the plural "videos", the last of the All* group.
        /// </summary>
        public static string AllVideos
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Все видеозаписи";
                    case "en":
                        return "All videos";
                    case "uk":
                        return "Всі відеозаписи";
                    case "be":
                        return "Усе відэазапісы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Russian and Ukrainian say "additional phone", not "alternative phone". The meaning is
        /// kept as a label, not word for word.
        /// </summary>
        public static string AlternativePhone
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Дополнительный телефон";
                    case "en":
                        return "Alternative phone";
                    case "uk":
                        return "Додатковий телефон";
                    case "be":
                        return "Дадатковы тэлефон";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The preposition plus the genitive plural of "artist" ("исполнителей"). The singular form
        /// is in the Artist key.
        /// </summary>
        public static string AmongArtists
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Среди исполнителей";
                    case "en":
                        return "Among artists";
                    case "uk":
                        return "Серед виконавців";
                    case "be":
                        return "Сярод выканаўцаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A lowercase connective with no leading or trailing space. Russian "и ещё" means "and
        /// more" where English reads "and other".
        /// </summary>
        public static string andOther
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "и ещё";
                    case "en":
                        return "and other";
                    case "uk":
                        return "і ще";
                    case "be":
                        return "і яшчэ";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// An adjective plus a noun. The Russian and Belarusian texts are a neuter noun phrase
        /// ("голосование", "галасаванне").
        /// </summary>
        public static string AnonymousPoll
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Анонимное голосование";
                    case "en":
                        return "Anonymous poll";
                    case "uk":
                        return "Анонімне голосування";
                    case "be":
                        return "Ананімнае галасаванне";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A masculine singular adjective in Russian and Belarusian ("Любой", "Любы"). It agrees
        /// only with a masculine noun it may be shown with.
        /// </summary>
        public static string Any
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Любой";
                    case "en":
                        return "Any";
                    case "uk":
                        return "Будь-який";
                    case "be":
                        return "Любы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural adjectives in Russian, Ukrainian and Belarusian ("Индифферентные"), while English
        /// "Apathetic" has no number. Centrist follows the same pattern.
        /// </summary>
        public static string Apathetic
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Индифферентные";
                    case "en":
                        return "Apathetic";
                    case "uk":
                        return "Індиферентні";
                    case "be":
                        return "Індыферэнтныя";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Ukrainian "Додаток" and Belarusian "Дадатак" share the root used in the About key ("Про
        /// додаток").
        /// </summary>
        public static string Application
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Приложение";
                    case "en":
                        return "Application";
                    case "uk":
                        return "Додаток";
                    case "be":
                        return "Дадатак";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural and lowercase, with no subject or leading space. Russian "набирают сообщения"
        /// carries the object "messages", which English omits.
        /// </summary>
        public static string areTyping
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "набирают сообщения";
                    case "en":
                        return "are typing";
                    case "uk":
                        return "набирають повідомлення";
                    case "be":
                        return "пішуць паведамленне";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A singular noun. It has the same root as AmongArtists ("исполнитель", "выканаўца").
        /// </summary>
        public static string Artist
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Исполнитель";
                    case "en":
                        return "Artist";
                    case "uk":
                        return "Виконавець";
                    case "be":
                        return "Выканаўца";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A single lowercase preposition, and the word differs in every language: "в", "at", "о",
        /// "у". A shared value cannot be used across languages.
        /// </summary>
        public static string At
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "в";
                    case "en":
                        return "at";
                    case "uk":
                        return "о";
                    case "be":
                        return "у";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The bare verb; Belarusian "Прымацаваць" differs in root from the Russian "Прикрепить".
        /// </summary>
        public static string Attach
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Прикрепить";
                    case "en":
                        return "Attach";
                    case "uk":
                        return "Прикріпити";
                    case "be":
                        return "Прымацаваць";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 1: "вложение", "attachment", "вкладення", "улажэнне".
        /// </summary>
        public static string attachment1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "вложение";
                    case "en":
                        return "attachment";
                    case "uk":
                        return "вкладення";
                    case "be":
                        return "улажэнне";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 2. The Ukrainian text "вкладення" is identical to form 1, so those two forms
        /// differ only in Russian, English and Belarusian.
        /// </summary>
        public static string attachment2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "вложения";
                    case "en":
                        return "attachments";
                    case "uk":
                        return "вкладення";
                    case "be":
                        return "улажэнні";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 3: Russian "вложений", Ukrainian "вкладень", Belarusian "улажэнняў". English
        /// repeats the form 2 word.
        /// </summary>
        public static string attachment3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "вложений";
                    case "en":
                        return "attachments";
                    case "uk":
                        return "вкладень";
                    case "be":
                        return "улажэнняў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The capitalized plural heading. Its Ukrainian text matches attachment1 except for the
        /// capital letter.
        /// </summary>
        public static string Attachments
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вложения";
                    case "en":
                        return "Attachments";
                    case "uk":
                        return "Вкладення";
                    case "be":
                        return "Улажэнні";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The capitalized singular label. audio1 holds the same words in lowercase as a count
        /// form, so the two keys cannot stand in for each other.
        /// </summary>
        public static string Audio
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Аудиозапись";
                    case "en":
                        return "Audio";
                    case "uk":
                        return "Аудіозапис";
                    case "be":
                        return "Аўдыязапіс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 1, in lowercase: "аудиозапись", "audio", "аудіозапис", "аўдыязапіс".
        /// </summary>
        public static string audio1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "аудиозапись";
                    case "en":
                        return "audio";
                    case "uk":
                        return "аудіозапис";
                    case "be":
                        return "аўдыязапіс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 2: Russian "аудиозаписи", as in 3 аудиозаписи. English switches to "audios".
        /// </summary>
        public static string audio2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "аудиозаписи";
                    case "en":
                        return "audios";
                    case "uk":
                        return "аудіозаписи";
                    case "be":
                        return "аўдыязапісы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 3: Russian "аудиозаписей", as in 5 аудиозаписей. English stays "audios", the
        /// same as form 2.
        /// </summary>
        public static string audio3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "аудиозаписей";
                    case "en":
                        return "audios";
                    case "uk":
                        return "аудіозаписів";
                    case "be":
                        return "аўдыязапісаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A noun phrase with the genitive plural in the Cyrillic languages. English keeps the
        /// plural as "Audios caching".
        /// </summary>
        public static string AudioCaching
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Кэширование аудиозаписей";
                    case "en":
                        return "Audios caching";
                    case "uk":
                        return "Кешування аудіозаписів";
                    case "be":
                        return "Кэшынг аўдыязапісаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The genitive singular of the noun ("аудиозаписи", "аудіозапису"). Only one item is being
        /// edited.
        /// </summary>
        public static string AudioEditing
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Изменение аудиозаписи";
                    case "en":
                        return "Audio editing";
                    case "uk":
                        return "Зміна аудіозапису";
                    case "be":
                        return "Змена аўдыязапісу";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The capitalized plural heading. Its Russian text matches audio2 except for the capital
        /// letter.
        /// </summary>
        public static string Audios
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Аудиозаписи";
                    case "en":
                        return "Audios";
                    case "uk":
                        return "Аудіозаписи";
                    case "be":
                        return "Аўдыязапісы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The three Cyrillic cases return the Cyrillic letter Б and English returns the Latin
        /// letter B. They are different characters, so results in different languages never compare
        /// equal.
        /// </summary>
        public static string B
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Б";
                    case "en":
                        return "B";
                    case "uk":
                        return "Б";
                    case "be":
                        return "Б";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Two nouns joined by "и", "і" or "і". CareerAndMoney has the same shape.
        /// </summary>
        public static string BeautyAndArt
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Красота и искусство";
                    case "en":
                        return "Beauty and art";
                    case "uk":
                        return "Краса і мистецтво";
                    case "be":
                        return "Прыгажосць і мастацтва";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A plural noun phrase. The Ukrainian text uses the superlative "Найкращі".
        /// </summary>
        public static string BestFriends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Лучшие друзья";
                    case "en":
                        return "Best friends";
                    case "uk":
                        return "Найкращі друзі";
                    case "be":
                        return "Лепшыя сябры";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The singular noun phrase. Birthdays below is the plural, with both words changed in each
        /// Cyrillic language.
        /// </summary>
        public static string Birthday
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "День рождения";
                    case "en":
                        return "Birthday";
                    case "uk":
                        return "День народження";
                    case "be":
                        return "Дзень нараджэння";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The plural of Birthday: "Дни рождения", "Дні народження", "Дні нараджэння". Only the
        /// first word changes.
        /// </summary>
        public static string Birthdays
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Дни рождения";
                    case "en":
                        return "Birthdays";
                    case "uk":
                        return "Дні народження";
                    case "be":
                        return "Дні нараджэння";
                    default:
                        return "";
                }
            }
        }
        public static string Blacklist
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Чёрный список";
                    case "en":
                        return "Blacklist";
                    case "uk":
                        return "Чорний список";
                    case "be":
                        return "Чорны спiс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The bare verb. It is a single word in each language.
        /// </summary>
        public static string Block
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Заблокировать";
                    case "en":
                        return "Block";
                    case "uk":
                        return "Заблокувати";
                    case "be":
                        return "Заблакаваць";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Russian and Ukrainian return the same text, "Закладки"; Belarusian ends in -і.
        /// </summary>
        public static string Bookmarks
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Закладки";
                    case "en":
                        return "Bookmarks";
                    case "uk":
                        return "Закладки";
                    case "be":
                        return "Закладкі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The bare verb, used as an action label in each language.
        /// </summary>
        public static string Broadcast
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Транслировать";
                    case "en":
                        return "Broadcast";
                    case "uk":
                        return "Транслювати";
                    case "be":
                        return "Трансліраваць";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Ends with a preposition ("за", "for") and no amount or trailing space. Whatever follows
        /// must add both.
        /// </summary>
        public static string BuyFor
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Купить за";
                    case "en":
                        return "Buy for";
                    case "uk":
                        return "Придбати за";
                    case "be":
                        return "Купіць за";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A sort-order label. Russian and Belarusian begin with "По" or "Па", Ukrainian with "За",
        /// which matches ByDuration and ByRelevance.
        /// </summary>
        public static string ByAddingDate
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "По дате добавления";
                    case "en":
                        return "By adding date";
                    case "uk":
                        return "За датою додавання";
                    case "be":
                        return "Па даце дадання";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A sort-order label built from a preposition and a noun in the dative or instrumental
        /// case.
        /// </summary>
        public static string ByDuration
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "По длительности";
                    case "en":
                        return "By duration";
                    case "uk":
                        return "За тривалістю";
                    case "be":
                        return "Па працягласці";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A sort-order label with "релевантности" or "релевантністю"; the ending differs by
        /// language.
        /// </summary>
        public static string ByRelevance
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "По релевантности";
                    case "en":
                        return "By relevance";
                    case "uk":
                        return "За релевантністю";
                    case "be":
                        return "Па рэлевантнасці";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A plural adjective ("Кэшированные") used as a filter label. It pairs with the noun used
        /// in AudioCaching.
        /// </summary>
        public static string Cached
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Кэшированные";
                    case "en":
                        return "Cached";
                    case "uk":
                        return "Кешовані";
                    case "be":
                        return "Кэшыраваныя";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Russian and Belarusian use a noun ("Отмена", "Адмена") while Ukrainian uses a verb
        /// ("Скасувати"). It is the same button meaning in a different word class.
        /// </summary>
        public static string Cancel
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Отмена";
                    case "en":
                        return "Cancel";
                    case "uk":
                        return "Скасувати";
                    case "be":
                        return "Адмена";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The verb plus "request". Ukrainian uses the same verb as the Cancel key; Belarusian uses
        /// "Скасаваць".
        /// </summary>
        public static string CancelRequest
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Отменить заявку";
                    case "en":
                        return "Cancel request";
                    case "uk":
                        return "Скасувати заявку";
                    case "be":
                        return "Скасаваць заяўку";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Ukrainian and Belarusian texts contain a plain apostrophe ("Кар'єра"), which needs
        /// no escape inside a double-quoted C# literal.
        /// </summary>
        public static string CareerAndMoney
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Карьера и деньги";
                    case "en":
                        return "Career and money";
                    case "uk":
                        return "Кар'єра і гроші";
                    case "be":
                        return "Кар'ера і грошы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A plural adjective ("Умеренные"), in the same pattern as Apathetic.
        /// </summary>
        public static string Centrist
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Умеренные";
                    case "en":
                        return "Centrist";
                    case "uk":
                        return "Помірні";
                    case "be":
                        return "Памяркоўныя";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// English says "Change cover" while the other languages say "update photo" ("Обновить
        /// фотографию").
        /// </summary>
        public static string ChangeCover
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Обновить фотографию";
                    case "en":
                        return "Change cover";
                    case "uk":
                        return "Оновити фотографію";
                    case "be":
                        return "Абнавіць фотаздымак";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Feminine form ("обновила", "оновила", "абнавіла"). It is a lowercase fragment with no
        /// subject or leading space, and its English text matches _M.
        /// </summary>
        public static string changedConversationCover_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "обновила фотографию беседы";
                    case "en":
                        return "сhanged conversation cover";
                    case "uk":
                        return "оновила фотографію бесіди";
                    case "be":
                        return "абнавіла фотаздымак гутаркі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Masculine counterpart ("обновил", "оновив", "абнавіў"). The nouns after the verb are the
        /// same as in _F.
        /// </summary>
        public static string changedConversationCover_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "обновил фотографию беседы";
                    case "en":
                        return "сhanged conversation cover";
                    case "uk":
                        return "оновив фотографію бесіди";
                    case "be":
                        return "абнавіў фотаздымак гутаркі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Feminine form ("изменила", "змінила", "змяніла"). It ends with "на" or "to" and no
        /// trailing space, so the new name and a separating space must be added after it.
        /// </summary>
        public static string changedConversationNameTo_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "изменила название беседы на";
                    case "en":
                        return "changed conversation name to";
                    case "uk":
                        return "змінила назву бесіди на";
                    case "be":
                        return "змяніла назву гутаркі на";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Masculine counterpart ("изменил", "змінив", "змяніў"). Like _F, it ends in a preposition
        /// with no trailing space.
        /// </summary>
        public static string changedConversationNameTo_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "изменил название беседы на";
                    case "en":
                        return "changed conversation name to";
                    case "uk":
                        return "змінив назву бесіди на";
                    case "be":
                        return "змяніў назву размовы на";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The verb plus "password". "пароль" is the same word in all three Cyrillic languages.
        /// </summary>
        public static string ChangePassword
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Изменить пароль";
                    case "en":
                        return "Change password";
                    case "uk":
                        return "Змінити пароль";
                    case "be":
                        return "Змяніць пароль";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A fixed noun phrase in each language, with no final punctuation.
        /// </summary>
        public static string ChildPornography
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Детская порнография";
                    case "en":
                        return "Child pornography";
                    case "uk":
                        return "Дитяча порнографія";
                    case "be":
                        return "Дзіцячая парнаграфія";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A single plural noun: "Дети", "Children", "Діти", "Дзеці".
        /// </summary>
        public static string Children
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Дети";
                    case "en":
                        return "Children";
                    case "uk":
                        return "Діти";
                    case "be":
                        return "Дзеці";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Russian, Ukrainian and Belarusian texts add "для помещения" or its equivalent ("to
        /// place in"), which English "Choose album" leaves out.
        /// </summary>
        public static string ChooseAlbum
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Выберите альбом для помещения";
                    case "en":
                        return "Choose album";
                    case "uk":
                        return "Виберіть альбом для поміщення";
                    case "be":
                        return "Выберыце альбом для змяшчэння";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Cyrillic texts use the polite capitalized "Вашем", "Вашому" or "Вашым", while
        /// English uses a lowercase "your". The apostrophe in "комп'ютері" needs no escape.
        /// </summary>
        public static string ChooseAudioFileFromYourComputer
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Выберите аудиозапись на Вашем компьютере";
                    case "en":
                        return "Choose audio file from your computer";
                    case "uk":
                        return "Виберіть аудіозапис на Вашому комп'ютері";
                    case "be":
                        return "Выберыце аўдыязапіс на Вашым камп'ютары";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Russian, Ukrainian and Belarusian use a noun phrase ("Выбор города", "choice of city")
        /// where English uses an imperative.
        /// </summary>
        public static string ChooseCity
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Выбор города";
                    case "en":
                        return "Choose city";
                    case "uk":
                        return "Вибір міста";
                    case "be":
                        return "Выбар горада";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Unlike ChooseCity, the Cyrillic texts here are imperatives ("Выберите", "Виберіть",
        /// "Выберыце"). Belarusian uses "суполку" for "community".
        /// </summary>
        public static string ChooseCommunity
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Выберите сообщество";
                    case "en":
                        return "Choose community";
                    case "uk":
                        return "Виберіть спільноту";
                    case "be":
                        return "Выберыце суполку";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Follows ChooseCity's noun-phrase shape ("Выбор страны", "Вибір країни", "Выбар краіны")
        /// rather than ChooseCommunity's imperative.
        /// </summary>
        public static string ChooseCountry
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Выбор страны";
                    case "en":
                        return "Choose country";
                    case "uk":
                        return "Вибір країни";
                    case "be":
                        return "Выбар краіны";
                    default:
                        return "";
                }
            }
        }
    }
}

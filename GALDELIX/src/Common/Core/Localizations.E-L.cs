/*
 * Returns interface text in one of four languages. Each static get-only property reads API.Lang
 * when it is accessed and switches on it, returning a Russian, English, Ukrainian or Belarusian
 * literal for the codes "ru", "en", "uk" and "be", and an empty string for any other value.
 * Nothing is cached, so a change to API.Lang shows up on the next property read, while strings
 * already handed out keep their old language. The properties share no state beyond that value and
 * can be read in any order. Some come in numbered sets of count forms, or in _F/_M pairs for
 * feminine and masculine wording, and the caller picks the member that fits a count or a person
 * because none of them takes an argument.
 */
using System.Linq;

namespace GALDELIX.Common.Core
{
    public sealed partial class Localizations
    {
        /// <summary>
        /// The ru, uk and be literals are written with a doubled backslash, which is a C# escape.
        /// The returned string therefore holds a single backslash between the two words, while the
        /// English text uses a forward slash.
        /// </summary>
        public static string Extremism
        {
            get
            {
                // Matching is exact and case-sensitive, because C# string switches compare
                // ordinally, so "RU", "ru-RU" or " ru" miss every case. A null API.Lang matches no
                // case constant and lands in default instead of throwing, so this getter returns a
                // non-null string whatever the value.
                switch (API.Lang)
                {
                    // The case labels are string constants, so a repeated code would not compile.
                    // Each code appears once per getter, and the order of the cases has no effect
                    // on which one matches.
                    case "ru":
                        return "Насилие\\экстремизм";
                    case "en":
                        return "Violence/extremism";
                    case "uk":
                        return "Насильство\\екстремізм";
                    case "be":
                        return "Гвалт\\экстрэмізм";
                    default:
                        // An unrecognized code yields "", not the English text. A caller that
                        // joins several labels gets empty pieces rather than a fallback language,
                        // and an empty result is the only sign that the code was not matched.
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: API.Lang = "uk" gives "Слава і вплив", while "UK" in capitals falls
        /// through to the empty string.
        /// </summary>
        public static string FameAndInfluence
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Слава и влияние";
                    case "en":
                        return "Fame and influence";
                    case "uk":
                        return "Слава і вплив";
                    case "be":
                        return "Слава і ўплыў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The uk and be literals contain a straight apostrophe (U+0027) inside the first word. It
        /// is part of the returned text, not a delimiter, so anything that embeds the value in
        /// single-quoted text has to account for it.
        /// </summary>
        public static string FamilyAndChildren
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Семья и дети";
                    case "en":
                        return "Family and children";
                    case "uk":
                        return "Сім'я і діти";
                    case "be":
                        return "Сям'я і дзеці";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// First of six Favorite* properties (books, games, movies, music, quotes, TV shows), all
        /// built the same way. The adjective agrees with its noun, so the ru text ends in -ые
        /// before the plural nouns and in -ая before the singular "музыка".
        /// </summary>
        public static string FavoriteBooks
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Любимые книги";
                    case "en":
                        return "Favorite books";
                    case "uk":
                        return "Улюблені книги";
                    case "be":
                        return "Улюбёные кнігі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "ru" returns "Любимые игры" and "en" returns "Favorite games". Every
        /// English text in the Favorite* set uses the spelling "Favorite".
        /// </summary>
        public static string FavoriteGames
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Любимые игры";
                    case "en":
                        return "Favorite games";
                    case "uk":
                        return "Улюблені ігри";
                    case "be":
                        return "Улюбёныя гульні";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be texts share one loanword root for the noun (фильмы, фільми, фільмы),
        /// spelled differently in each language.
        /// </summary>
        public static string FavoriteMovies
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Любимые фильмы";
                    case "en":
                        return "Favorite movies";
                    case "uk":
                        return "Улюблені фільми";
                    case "be":
                        return "Улюбёныя фільмы";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the only singular noun in the Favorite* set, so its ru, uk and be adjectives
        /// take the singular endings -ая, -а and -ая instead of the plural ones.
        /// </summary>
        public static string FavoriteMusic
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Любимая музыка";
                    case "en":
                        return "Favorite music";
                    case "uk":
                        return "Улюблена музика";
                    case "be":
                        return "Улюбёная музыка";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Like its siblings it is in sentence case, with the second word lowercase in every
        /// language and no trailing punctuation.
        /// </summary>
        public static string FavoriteQuotes
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Любимые цитаты";
                    case "en":
                        return "Favorite quotes";
                    case "uk":
                        return "Улюблені цитати";
                    case "be":
                        return "Улюбёныя цытаты";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// English keeps "TV" in capitals. The ru and uk texts use "телешоу" and be uses "тэлешоу",
        /// a noun whose form is the same in the singular and the plural.
        /// </summary>
        public static string FavoriteTVShows
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Любимые телешоу";
                    case "en":
                        return "Favorite TV shows";
                    case "uk":
                        return "Улюблені телешоу";
                    case "be":
                        return "Улюбёные тэлешоу";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The property name is spelled "Favourites" while its English text is "Favorites", so a
        /// text search for one spelling will not find the other. The ru, uk and be texts are
        /// past-tense verbs meaning "liked" rather than nouns.
        /// </summary>
        public static string Favourites
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Понравилось";
                    case "en":
                        return "Favorites";
                    case "uk":
                        return "Сподобалося";
                    case "be":
                        return "Спадабалася";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "uk" returns "Стрічка" and "be" returns "Стужка".
        /// </summary>
        public static string Feed
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Лента";
                    case "en":
                        return "Feed";
                    case "uk":
                        return "Стрічка";
                    case "be":
                        return "Стужка";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// First of three count forms of one noun. feed1 holds the form that ru, uk and be use
        /// after counts ending in 1 except 11 (1, 21, 101 → "ответ"). feed2 holds the form after
        /// counts ending in 2–4 except 12–14 (3, 22 → "ответа"). feed3 holds the form for every
        /// other count, including 0, 5–20 and 111 (→ "ответов"). English only separates singular
        /// from plural.
        /// </summary>
        public static string feed1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "ответ";
                    case "en":
                        return "feedback item";
                    case "uk":
                        return "відповідь";
                    case "be":
                        return "адказ";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// For en this returns the same "feedback items" as feed3, so choosing between feed2 and
        /// feed3 makes no visible difference in English.
        /// </summary>
        public static string feed2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "ответа";
                    case "en":
                        return "feedback items";
                    case "uk":
                        return "відповіді";
                    case "be":
                        return "адказы";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Traced for ru: 0, 14 and 25 all take "ответов", since 11–14 are excluded from the 1 and
        /// 2–4 rules. For the same counts uk gives "відповідей" and be gives "адказаў".
        /// </summary>
        public static string feed3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "ответов";
                    case "en":
                        return "feedback items";
                    case "uk":
                        return "відповідей";
                    case "be":
                        return "адказаў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Capitalized heading in the nominative plural. For uk and be it matches feed2 apart from
        /// the capital letter, but for ru it differs ("Ответы" versus "ответа"), so the two
        /// properties are not generally interchangeable.
        /// </summary>
        public static string Feedback
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Ответы";
                    case "en":
                        return "Feedback";
                    case "uk":
                        return "Відповіді";
                    case "be":
                        return "Адказы";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Returns a single adjective in ru, uk and be (Женский, Жіноча, Жаночы) and a single
        /// capitalized English word, with no surrounding text.
        /// </summary>
        public static string Female
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Женский";
                    case "en":
                        return "Female";
                    case "uk":
                        return "Жіноча";
                    case "be":
                        return "Жаночы";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// uk and be both return "Фільтр", and ru differs only by the letter и. They are still
        /// separate literals, so editing one case leaves the others unchanged.
        /// </summary>
        public static string Filter
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Фильтр";
                    case "en":
                        return "Filter";
                    case "uk":
                        return "Фільтр";
                    case "be":
                        return "Фільтр";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "be" yields "Знайсці сяброў", while an empty API.Lang reaches the
        /// default branch and yields "".
        /// </summary>
        public static string FindFriends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Найти друзей";
                    case "en":
                        return "Find friends";
                    case "uk":
                        return "Знайти друзів";
                    case "be":
                        return "Знайсці сяброў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Each of the four texts ends with a proper name written directly into its literal rather
        /// than read from a shared constant. Changing the name that users see therefore means
        /// editing every case here.
        /// </summary>
        public static string FindVKUsers
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Найти пользователей LorraVia";
                    case "en":
                        return "Find GALDELIX users";
                    case "uk":
                        return "Знайти користувачів PeldaFen";
                    case "be":
                        return "Знайсці карыстальнікаў DrasaRix";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// An imperative action label. The ru and be verbs are reflexive (-ся, -цца), while English
        /// uses the bare verb.
        /// </summary>
        public static string Follow
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Подписаться";
                    case "en":
                        return "Follow";
                    case "uk":
                        return "Підписатися";
                    case "be":
                        return "Падпісацца";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be texts share their stem with the verbs in Follow (Подпис-, Підпис-,
        /// Падпіс-). FriendsAndFollowers and KeepAllAsFollowers repeat the same noun inside their
        /// own literals.
        /// </summary>
        public static string Followers
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Подписчики";
                    case "en":
                        return "Followers";
                    case "uk":
                        return "Підписники";
                    case "be":
                        return "Падпісчыкі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Shares its "only" wording with ForFriendsOnly and FriendsOnly: ru uses Только, uk Тільки
        /// and be Толькі in all three.
        /// </summary>
        public static string ForeignOnly
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Только зарубежные";
                    case "en":
                        return "Foreign only";
                    case "uk":
                        return "Тільки зарубіжні";
                    case "be":
                        return "Толькі замежныя";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Lowercase twin of Forever. Each case returns the same word with a lowercase first
        /// letter, so it fits in the middle of a sentence.
        /// </summary>
        public static string forever
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "навсегда";
                    case "en":
                        return "forever";
                    case "uk":
                        return "назавжди";
                    case "be":
                        return "назаўжды";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// C# names are case-sensitive, so Forever and forever are distinct members. Changing the
        /// capitalization of the name at a call site switches between the two texts without any
        /// compiler warning.
        /// </summary>
        public static string Forever
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Навсегда";
                    case "en":
                        return "Forever";
                    case "uk":
                        return "Назавжди";
                    case "be":
                        return "Назаўжды";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Differs from FriendsOnly by a preposition, and the noun's case changes with it: ru
        /// "Только для друзей" versus "Только друзья". The two are therefore not interchangeable.
        /// </summary>
        public static string ForFriendsOnly
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Только для друзей";
                    case "en":
                        return "For friends only";
                    case "uk":
                        return "Тільки для друзів";
                    case "be":
                        return "Толькі для сяброў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Every case returns a question that already ends in "?", so a caller should not add
        /// another.
        /// </summary>
        public static string ForgotPassword_
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Забыли пароль?";
                    case "en":
                        return "Forgot password?";
                    case "uk":
                        return "Забули пароль?";
                    case "be":
                        return "Забыліся на пароль?";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Singular counterpart of ForwardedMessages. With no count parameter, the caller chooses
        /// between the two by reading one property or the other.
        /// </summary>
        public static string ForwardedMessage
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Пересланное сообщение";
                    case "en":
                        return "Forwarded message";
                    case "uk":
                        return "Переслане повідомлення";
                    case "be":
                        return "Перасланае паведамленне";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Holds only the nominative plural, so it has no form matching a ru count such as 5,
        /// unlike the numbered count sets.
        /// </summary>
        public static string ForwardedMessages
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Пересланные сообщения";
                    case "en":
                        return "Forwarded messages";
                    case "uk":
                        return "Переслані повідомлення";
                    case "be":
                        return "Перасланыя паведамленні";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "uk" returns "Дата заснування". The first word "Дата" is identical in
        /// all three Slavic texts.
        /// </summary>
        public static string FoundationDate
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Дата основания";
                    case "en":
                        return "Foundation date";
                    case "uk":
                        return "Дата заснування";
                    case "be":
                        return "Дата заснавання";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Count forms like feed1–feed3. friendRequest1 follows counts such as 1 and 21 ("заявка в
        /// друзья"), friendRequest2 follows 2–4 and 22–24 ("заявки в друзья"), and friendRequest3
        /// follows 0, 5–20 and similar counts ("заявок в друзья"). Only the first word inflects,
        /// and the prepositional phrase stays fixed.
        /// </summary>
        public static string friendRequest1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "заявка в друзья";
                    case "en":
                        return "friend request";
                    case "uk":
                        return "заявка в друзі";
                    case "be":
                        return "заяўка ў сябры";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// For en this returns "friend requests", the same text as friendRequest3. For be it
        /// returns "заяўкі ў сябры".
        /// </summary>
        public static string friendRequest2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "заявки в друзья";
                    case "en":
                        return "friend requests";
                    case "uk":
                        return "заявки в друзі";
                    case "be":
                        return "заяўкі ў сябры";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The trailing prepositional phrase is repeated in all three literals, so changing its
        /// wording means editing friendRequest1, friendRequest2 and friendRequest3 together.
        /// </summary>
        public static string friendRequest3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "заявок в друзья";
                    case "en":
                        return "friend requests";
                    case "uk":
                        return "заявок в друзі";
                    case "be":
                        return "заявак у сябры";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Plain plural noun. FriendsAndFollowers, FriendsLists, FriendsSearch and the other
        /// Friends* properties repeat this noun inside their own literals instead of reading this
        /// property.
        /// </summary>
        public static string Friends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Друзья";
                    case "en":
                        return "Friends";
                    case "uk":
                        return "Друзі";
                    case "be":
                        return "Сябры";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// English puts "search" last, while ru, uk and be start with the noun for search (Поиск,
        /// Пошук) followed by its objects in the genitive.
        /// </summary>
        public static string FriendsAndCommunitiesSearch
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Поиск друзей и сообществ";
                    case "en":
                        return "Friends and communities search";
                    case "uk":
                        return "Пошук друзів та спільнот";
                    case "be":
                        return "Пошук сяброў і суполак";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The uk text joins the nouns with "та", not the "і" used in FameAndInfluence, so the
        /// choice of conjunction is made separately in each literal.
        /// </summary>
        public static string FriendsAndFollowers
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Друзья и подписчики";
                    case "en":
                        return "Friends and followers";
                    case "uk":
                        return "Друзі та підписники";
                    case "be":
                        return "Сябры і падпісчыкі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "be" gives "Сябры і іх сябры", in which the noun appears twice
        /// unchanged.
        /// </summary>
        public static string FriendsAndTheirFriends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Друзья и их друзья";
                    case "en":
                        return "Friends and their friends";
                    case "uk":
                        return "Друзі та їхні друзі";
                    case "be":
                        return "Сябры і іх сябры";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Both English "Friends lists" and ru "Списки друзей" put the word for list in the plural.
        /// </summary>
        public static string FriendsLists
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Списки друзей";
                    case "en":
                        return "Friends lists";
                    case "uk":
                        return "Списки друзів";
                    case "be":
                        return "Спісы сяброў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "ru" returns "Только друзья". ForFriendsOnly is the variant with a
        /// preposition.
        /// </summary>
        public static string FriendsOnly
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Только друзья";
                    case "en":
                        return "Friends only";
                    case "uk":
                        return "Тільки друзі";
                    case "be":
                        return "Толькі сябры";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Capitalized heading. For ru, uk and be it equals friendRequest2 apart from the first
        /// letter, but it is a separate literal, so the two can drift apart if only one of them is
        /// edited.
        /// </summary>
        public static string FriendsRequests
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Заявки в друзья";
                    case "en":
                        return "Friends requests";
                    case "uk":
                        return "Заявки в друзі";
                    case "be":
                        return "Заяўкі ў сябры";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Follows the same order as FriendsAndCommunitiesSearch: the search noun comes first and
        /// friends follows in the genitive, for example ru "Поиск друзей".
        /// </summary>
        public static string FriendsSearch
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Поиск друзей";
                    case "en":
                        return "Friends search";
                    case "uk":
                        return "Пошук друзів";
                    case "be":
                        return "Пошук сяброў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be render "suggestions" with the same loanword (Рекомендации, Рекомендації,
        /// Рэкамендацыі), followed by the genitive plural of friends.
        /// </summary>
        public static string FriendsSuggestions
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Рекомендации друзей";
                    case "en":
                        return "Friends suggestions";
                    case "uk":
                        return "Рекомендації друзів";
                    case "be":
                        return "Рэкамендацыі сяброў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Capitalized standalone form. Its ru, uk and be texts are the prepositions of from2 with
        /// a capital first letter, not those of from1.
        /// </summary>
        public static string From
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "От";
                    case "en":
                        return "From";
                    case "uk":
                        return "Від";
                    case "be":
                        return "Ад";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Lowercase preposition: ru returns "с", and uk and be both return "з". The English "from"
        /// is shared with from2, so in en the two properties return the same string and only the
        /// Slavic languages tell them apart.
        /// </summary>
        public static string from1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "с";
                    case "en":
                        return "from";
                    case "uk":
                        return "з";
                    case "be":
                        return "з";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: with "ru", from1 returns "с" and from2 returns "от"; with "en", both
        /// return "from". Neither takes an argument, so the caller picks the property that fits the
        /// sentence.
        /// </summary>
        public static string from2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "от";
                    case "en":
                        return "from";
                    case "uk":
                        return "від";
                    case "be":
                        return "ад";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// First of five From* source labels (camera, disk, documents, photos, videos). ru uses "С"
        /// for the first two and "Из" for the other three, while uk and be use "З" in all five.
        /// </summary>
        public static string FromCamera
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "С камеры";
                    case "en":
                        return "From camera";
                    case "uk":
                        return "З камери";
                    case "be":
                        return "З камеры";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "be" returns "З дыска" and "uk" returns "З диска", one letter apart.
        /// </summary>
        public static string FromDisk
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "С диска";
                    case "en":
                        return "From disk";
                    case "uk":
                        return "З диска";
                    case "be":
                        return "З дыска";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The property name abbreviates the noun, but every case returns the full word, for
        /// example "From documents" and "Из документов".
        /// </summary>
        public static string FromDocs
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Из документов";
                    case "en":
                        return "From documents";
                    case "uk":
                        return "З документів";
                    case "be":
                        return "З дакументаў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "en" returns "From photos" and "be" returns "З фотаздымкаў".
        /// </summary>
        public static string FromPhotos
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Из фотографий";
                    case "en":
                        return "From photos";
                    case "uk":
                        return "З фотографій";
                    case "be":
                        return "З фотаздымкаў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru and uk use the compound noun for video recordings (видеозаписей, відеозаписів), the
        /// same stem that inCommentsOnVideo uses.
        /// </summary>
        public static string FromVideos
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Из видеозаписей";
                    case "en":
                        return "From videos";
                    case "uk":
                        return "З відеозаписів";
                    case "be":
                        return "З відэазапісаў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Returns short abbreviations ending in a period for ru, uk and be ("г.", "р.", "г.") and
        /// an explicit empty string for en. For this property the English result cannot be told
        /// apart from the default, so an empty result here does not show that the code was
        /// unsupported.
        /// </summary>
        public static string G
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "г.";
                    case "en":
                        return "";
                    case "uk":
                        return "р.";
                    case "be":
                        return "г.";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be texts are written in Cyrillic letters, so they are a different
        /// character sequence from the Latin "GB" even though they look alike. Ordinal comparisons
        /// or searches for "GB" will not match them.
        /// </summary>
        public static string GB
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "ГБ";
                    case "en":
                        return "GB";
                    case "uk":
                        return "ГБ";
                    case "be":
                        return "ГБ";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be return "Жанр" from separate but identical literals.
        /// </summary>
        public static string Genre
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Жанр";
                    case "en":
                        return "Genre";
                    case "uk":
                        return "Жанр";
                    case "be":
                        return "Жанр";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Singular of Gifts. As with ForwardedMessage, the caller chooses the number by choosing
        /// the property.
        /// </summary>
        public static string Gift
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Подарок";
                    case "en":
                        return "Gift";
                    case "uk":
                        return "Подарунок";
                    case "be":
                        return "Падарунак";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "uk" returns "Подарунки", which GiftsOf also returns for uk.
        /// </summary>
        public static string Gifts
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Подарки";
                    case "en":
                        return "Gifts";
                    case "uk":
                        return "Подарунки";
                    case "be":
                        return "Падарункі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// For ru, uk and be this returns the same text as Gifts, while English adds "of". The
        /// English value reads as expecting a following name and the others do not, and any name
        /// appended must be preceded by a space the caller supplies.
        /// </summary>
        public static string GiftsOf
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Подарки";
                    case "en":
                        return "Gifts of";
                    case "uk":
                        return "Подарунки";
                    case "be":
                        return "Падарункі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "be" returns "Глабальны пошук". Unlike FriendsSearch, the adjective
        /// comes before the search noun in all four languages.
        /// </summary>
        public static string GlobalSearch
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Глобальный поиск";
                    case "en":
                        return "Global search";
                    case "uk":
                        return "Глобальний пошук";
                    case "be":
                        return "Глабальны пошук";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Plural noun with no surrounding text: ru "Внуки", uk "Онуки", be "Унукі".
        /// </summary>
        public static string Grandchildren
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Внуки";
                    case "en":
                        return "Grandchildren";
                    case "uk":
                        return "Онуки";
                    case "be":
                        return "Унукі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The single English word corresponds to a comma-separated pair of nouns in ru, uk and be,
        /// so the Slavic strings are longer and contain a comma.
        /// </summary>
        public static string Grandparents
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Дедушки, бабушки";
                    case "en":
                        return "Grandparents";
                    case "uk":
                        return "Дідусі, бабусі";
                    case "be":
                        return "Дзядулі, бабулі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// uk and be both return "Група", while ru spells it with a double п ("Группа").
        /// </summary>
        public static string Group
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Группа";
                    case "en":
                        return "Group";
                    case "uk":
                        return "Група";
                    case "be":
                        return "Група";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// English returns "In relationship", the same text as HasGirlfriend, so in en the two
        /// properties cannot be told apart by their text. ru, uk and be name the partner.
        /// </summary>
        public static string HasBoyfriend
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Есть друг";
                    case "en":
                        return "In relationship";
                    case "uk":
                        return "Є хлопець";
                    case "be":
                        return "Ёсць хлопец";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "ru" returns "Есть подруга" and "uk" returns "Є дівчина", while "en"
        /// returns "In relationship", as HasBoyfriend does.
        /// </summary>
        public static string HasGirlfriend
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Есть подруга";
                    case "en":
                        return "In relationship";
                    case "uk":
                        return "Є дівчина";
                    case "be":
                        return "Ёсць дзяўчына";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The word order is reversed: English puts health first, while ru, uk and be put beauty
        /// first (Красота и здоровье). The uk text has a straight apostrophe inside "здоров'я".
        /// </summary>
        public static string HealthAndBeauty
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Красота и здоровье";
                    case "en":
                        return "Health and beauty";
                    case "uk":
                        return "Краса і здоров'я";
                    case "be":
                        return "Прыгажосць і здароўе";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Imperative action label. HideAll repeats the same verb in each language and adds the
        /// word for "all".
        /// </summary>
        public static string Hide
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Скрыть";
                    case "en":
                        return "Hide";
                    case "uk":
                        return "Приховати";
                    case "be":
                        return "Схаваць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "be" returns "Схаваць усе". The ru and uk texts both end in "все" but
        /// start with different verbs.
        /// </summary>
        public static string HideAll
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Скрыть все";
                    case "en":
                        return "Hide all";
                    case "uk":
                        return "Приховати все";
                    case "be":
                        return "Схаваць усе";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "ru" returns "Высокое качество" and "en" returns "High quality". The
        /// adjective endings follow each noun's gender.
        /// </summary>
        public static string HighQuality
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Высокое качество";
                    case "en":
                        return "High quality";
                    case "uk":
                        return "Висока якість";
                    case "be":
                        return "Высокая якасць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// A pair of count forms. hourAgo1 holds the text that follows counts ending in 1 (ru "1
        /// час назад", "21 час назад"), and hourAgo2 the text that follows counts ending in 2–4
        /// outside 12–14 (ru "3 часа назад"). English gives "hour ago" and "hours ago".
        /// </summary>
        public static string hourAgo1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "час назад";
                    case "en":
                        return "hour ago";
                    case "uk":
                        return "годину тому";
                    case "be":
                        return "гадзіну таму";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "uk" returns "години тому" and "be" returns "гадзіны таму". The text has
        /// no placeholder, so a number can only be put in front of it by concatenation.
        /// </summary>
        public static string hourAgo2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "часа назад";
                    case "en":
                        return "hours ago";
                    case "uk":
                        return "години тому";
                    case "be":
                        return "гадзіны таму";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The four-word English phrase becomes a single abstract noun after the conjunction in ru,
        /// uk and be (жизнелюбие, життєлюбність, жыццялюбства).
        /// </summary>
        public static string HumorAndLoveForLife
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Юмор и жизнелюбие";
                    case "en":
                        return "Humor and love for life";
                    case "uk":
                        return "Гумор і життєлюбність";
                    case "be":
                        return "Гумар і жыццялюбства";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// First-person reply that pairs with IWillBeThere. Every case here is a short phrase with
        /// no final punctuation.
        /// </summary>
        public static string IMayAttend
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Возможно, пойду";
                    case "en":
                        return "I may attend";
                    case "uk":
                        return "Можливо, піду";
                    case "be":
                        return "Магчыма пайду";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be use the word for "people" where English says "others" (Главное в людях).
        /// </summary>
        public static string ImportantInOthers
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Главное в людях";
                    case "en":
                        return "Important in others";
                    case "uk":
                        return "Головне в людях";
                    case "be":
                        return "Галоўнае ў людзях";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "uk" returns "Удосконалення світу". Like the other value phrases near
        /// it, it is capitalized and has no trailing period.
        /// </summary>
        public static string ImprovingTheWorld
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Совершенствование мира";
                    case "en":
                        return "Improving the world";
                    case "uk":
                        return "Удосконалення світу";
                    case "be":
                        return "Удасканаленне свету";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be versions spell out pop-up notifications inside the application, so
        /// they are several times longer than the English text.
        /// </summary>
        public static string InAppNotifications
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Всплывающие оповещения внутри приложения";
                    case "en":
                        return "In-app notifications";
                    case "uk":
                        return "Вигулькові сповiщення всерединi додатка";
                    case "be":
                        return "Выплыўныя апавяшчэнні ўнутры дадатку";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Lowercase fragment that ends in a preposition and has no trailing space, so whatever
        /// follows must be joined with an added space. inCommentsOnPost and inCommentsOnVideo
        /// extend this same fragment with a fixed noun.
        /// </summary>
        public static string inCommentsOn
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "в комментариях к";
                    case "en":
                        return "in comments on";
                    case "uk":
                        return "в коментарях до";
                    case "be":
                        return "у каментарыях да";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Each case equals the inCommentsOn text plus a space and one noun, for example ru "в
        /// комментариях к" + " записи". The literals are written out in full rather than built from
        /// inCommentsOn.
        /// </summary>
        public static string inCommentsOnPost
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "в комментариях к записи";
                    case "en":
                        return "in comments on post";
                    case "uk":
                        return "в коментарях до запису";
                    case "be":
                        return "у каментарыях да запісу";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "be" returns "у каментарыях да відэазапісу". be uses "у" where ru and uk
        /// use "в", here and in the other two inCommentsOn* properties.
        /// </summary>
        public static string inCommentsOnVideo
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "в комментариях к видеозаписи";
                    case "en":
                        return "in comments on video";
                    case "uk":
                        return "в коментарях до відеозапису";
                    case "be":
                        return "у каментарыях да відэазапісу";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Feminine half of a gendered pair, with InLove_M holding the masculine form. In English
        /// both return "In love", so only ru, uk and be change with the choice, for example ru
        /// "Влюблена" versus "Влюблён".
        /// </summary>
        public static string InLove_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Влюблена";
                    case "en":
                        return "In love";
                    case "uk":
                        return "Закохана";
                    case "be":
                        return "Закаханая";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru text contains the letter ё, which is a different character from е in ordinal
        /// comparisons, so it will not equal a spelling with е.
        /// </summary>
        public static string InLove_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Влюблён";
                    case "en":
                        return "In love";
                    case "uk":
                        return "Закоханий";
                    case "be":
                        return "Закаханы";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Ends in a preposition (в, ў) or "with" without a trailing space. The partner's name must
        /// follow, and in ru, uk and be that name takes the accusative case, which this property
        /// does not supply.
        /// </summary>
        public static string InLoveWith_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Влюблена в";
                    case "en":
                        return "In love with";
                    case "uk":
                        return "Закохана в";
                    case "be":
                        return "Закахана ў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "be" returns "Закаханы ў" and InLove_M returns "Закаханы". For the
        /// masculine forms, the With variant only adds the preposition.
        /// </summary>
        public static string InLoveWith_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Влюблён в";
                    case "en":
                        return "In love with";
                    case "uk":
                        return "Закоханий в";
                    case "be":
                        return "Закаханы ў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be write the polite "Ваш" with a capital letter in the middle of the phrase,
        /// although the fragment itself starts lowercase. English keeps "your" lowercase.
        /// </summary>
        public static string inReplyToYourComment
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "в ответ на Ваш комментарий";
                    case "en":
                        return "in reply to your comment";
                    case "uk":
                        return "у відповідь на Ваш коментар";
                    case "be":
                        return "у адказ на Ваш каментарый";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be return a noun phrase meaning sources of inspiration, while English returns
        /// "Inspired by".
        /// </summary>
        public static string InspiredBy
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Источники вдохновения";
                    case "en":
                        return "Inspired by";
                    case "uk":
                        return "Джерела натхнення";
                    case "be":
                        return "Крыніцы натхнення";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "ru" returns "Ум и креативность" and "uk" returns "Розум і
        /// креативність".
        /// </summary>
        public static string IntellectAndCreativity
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Ум и креативность";
                    case "en":
                        return "Intellect and creativity";
                    case "uk":
                        return "Розум і креативність";
                    case "be":
                        return "Розум і крэатыўнасць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "be" returns "Інтарэсы".
        /// </summary>
        public static string Interests
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Интересы";
                    case "en":
                        return "Interests";
                    case "uk":
                        return "Інтереси";
                    case "be":
                        return "Інтарэсы";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Like every getter here it is translated by the current API.Lang. A label read from it is
        /// therefore in the language already selected, and it is empty when that value is not one
        /// of the four codes.
        /// </summary>
        public static string InterfaceLanguage
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Язык интерфейса";
                    case "en":
                        return "Interface language";
                    case "uk":
                        return "Мова інтерфейсу";
                    case "be":
                        return "Мова інтэрфейсу";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// A third set of count forms: ru "1 приглашение", "2 приглашения", "5 приглашений". In uk,
        /// invitation1 and invitation2 both return "запрошення", so only invitation3 ("запрошень")
        /// differs. In en, invitation2 and invitation3 match.
        /// </summary>
        public static string invitation1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "приглашение";
                    case "en":
                        return "invitation";
                    case "uk":
                        return "запрошення";
                    case "be":
                        return "запрашэнне";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example with "be": a count of 3 pairs with "запрашэнні", while invitation1 gives
        /// "запрашэнне".
        /// </summary>
        public static string invitation2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "приглашения";
                    case "en":
                        return "invitations";
                    case "uk":
                        return "запрошення";
                    case "be":
                        return "запрашэнні";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example with "be": a count of 5 or 12 pairs with "запрашэнняў". For the same
        /// counts en gives "invitations", the same text invitation2 returns.
        /// </summary>
        public static string invitation3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "приглашений";
                    case "en":
                        return "invitations";
                    case "uk":
                        return "запрошень";
                    case "be":
                        return "запрашэнняў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Ends in a preposition with no trailing space, so the sender's name must be appended. In
        /// ru, uk and be that name follows a preposition taking the genitive (от, від, ад).
        /// </summary>
        public static string InvitationFrom
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Приглашение от";
                    case "en":
                        return "Invitation from";
                    case "uk":
                        return "Запрошення від";
                    case "be":
                        return "Запрашэнне ад";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Capitalized nominative plural. For uk it equals both invitation1 and invitation2 apart
        /// from the capital letter.
        /// </summary>
        public static string Invitations
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Приглашения";
                    case "en":
                        return "Invitations";
                    case "uk":
                        return "Запрошення";
                    case "be":
                        return "Запрашэнні";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Feminine past-tense verb, paired with Invited_M. English returns "Invited" for both, so
        /// only the Slavic texts carry gender.
        /// </summary>
        public static string Invited_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Пригласила";
                    case "en":
                        return "Invited";
                    case "uk":
                        return "Запросила";
                    case "be":
                        return "Запрасіла";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "uk" returns "Запросив" and Invited_F returns "Запросила". The
        /// past-tense verb agrees with its subject, so the subject's gender decides which property
        /// to read.
        /// </summary>
        public static string Invited_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Пригласил";
                    case "en":
                        return "Invited";
                    case "uk":
                        return "Запросив";
                    case "be":
                        return "Запрасіў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The object is singular in every language (друга, сябра), unlike the plural nouns in
        /// FindFriends.
        /// </summary>
        public static string InviteFriend
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Пригласить друга";
                    case "en":
                        return "Invite friend";
                    case "uk":
                        return "Запросити друга";
                    case "be":
                        return "Запрасіць сябра";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Lowercase predicate with no subject, so a name has to be put before it. The ru, uk and
        /// be texts include the word for message, while English says only "is typing".
        /// </summary>
        public static string isTyping
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "набирает сообщение";
                    case "en":
                        return "is typing";
                    case "uk":
                        return "набирає повідомлення";
                    case "be":
                        return "піша паведамленне";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru text uses ё in "Всё", which does not equal "Все" in an ordinal comparison.
        /// </summary>
        public static string ItIsComplicated
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Всё сложно";
                    case "en":
                        return "It is complicated";
                    case "uk":
                        return "Все складно";
                    case "be":
                        return "Усё складана";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Stronger counterpart to IMayAttend. In ru, uk and be the verb is shared (пойду, піду,
        /// пайду) and only the first word changes.
        /// </summary>
        public static string IWillBeThere
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Точно пойду";
                    case "en":
                        return "I will be there";
                    case "uk":
                        return "Точно піду";
                    case "be":
                        return "Дакладна пайду";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Counterpart of LeaveCommunity. ru uses "в сообщество" while uk and be use "до" and "да",
        /// so the preposition differs by language.
        /// </summary>
        public static string JoinCommunity
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вступить в сообщество";
                    case "en":
                        return "Join community";
                    case "uk":
                        return "Вступити до спільноти";
                    case "be":
                        return "Далучыцца да суполкі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Same Cyrillic-versus-Latin split as GB: the "КБ" returned for ru, uk and be is a
        /// different character sequence from the English "KB".
        /// </summary>
        public static string KB
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "КБ";
                    case "en":
                        return "KB";
                    case "uk":
                        return "КБ";
                    case "be":
                        return "КБ";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Uses the prepositional plural of the followers noun (подписчиках, підписниках,
        /// падпісчыках), which is a different form from the one Followers returns.
        /// </summary>
        public static string KeepAllAsFollowers
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Оставить всех в подписчиках";
                    case "en":
                        return "Keep all as followers";
                    case "uk":
                        return "Залишити всіх в підписниках";
                    case "be":
                        return "Пакінуць усіх у падпісчыках";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "be" returns "Дабрыня і сумленнасць".
        /// </summary>
        public static string KindnessAndHonesty
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Доброта и честность";
                    case "en":
                        return "Kindness and honesty";
                    case "uk":
                        return "Доброта і чесність";
                    case "be":
                        return "Дабрыня і сумленнасць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Plural noun. uk "Мови" and be "Мовы" differ by one letter, as their singular "Мова"
        /// appears in InterfaceLanguage.
        /// </summary>
        public static string Languages
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Языки";
                    case "en":
                        return "Languages";
                    case "uk":
                        return "Мови";
                    case "be":
                        return "Мовы";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Lowercase feminine past-tense fragment, paired with lastSeen_M, and English returns
        /// "last seen" for both. The text contains no time, so any time or date must be appended
        /// after a space.
        /// </summary>
        public static string lastSeen_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "была в сети";
                    case "en":
                        return "last seen";
                    case "uk":
                        return "була у мережі";
                    case "be":
                        return "была тут";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "ru" returns "был в сети" and lastSeen_F returns "была в сети". The be
        /// texts (быў тут, была тут) use different wording from ru and uk.
        /// </summary>
        public static string lastSeen_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "был в сети";
                    case "en":
                        return "last seen";
                    case "uk":
                        return "був у мережі";
                    case "be":
                        return "быў тут";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Uses the same verb as LeaveConversation in each language (Покинуть, Покинути, Пакінуць),
        /// and only the noun differs.
        /// </summary>
        public static string LeaveCommunity
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Покинуть сообщество";
                    case "en":
                        return "Leave community";
                    case "uk":
                        return "Покинути спільноту";
                    case "be":
                        return "Пакінуць суполку";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Imperative label for the action. leftConversation_F and leftConversation_M hold the
        /// past-tense report of the same action.
        /// </summary>
        public static string LeaveConversation
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Покинуть беседу";
                    case "en":
                        return "Leave conversation";
                    case "uk":
                        return "Покинути бесіду";
                    case "be":
                        return "Пакінуць гутарку";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Lowercase fragment with no subject, so the member's name has to come before it. English
        /// returns "left conversation" for both gender forms, while ru, uk and be change the verb
        /// ending (покинула, покинул).
        /// </summary>
        public static string leftConversation_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "покинула беседу";
                    case "en":
                        return "left conversation";
                    case "uk":
                        return "покинула бесіду";
                    case "be":
                        return "пакінула гутарку";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "uk" returns "покинув бесіду", and the feminine form returns "покинула
        /// бесіду".
        /// </summary>
        public static string leftConversation_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "покинул беседу";
                    case "en":
                        return "left conversation";
                    case "uk":
                        return "покинув бесіду";
                    case "be":
                        return "пакінуў гутарку";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Plural adjective in ru, uk and be (Либеральные), agreeing with a plural noun that is not
        /// part of the text. Libertarian follows the same pattern.
        /// </summary>
        public static string Liberal
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Либеральные";
                    case "en":
                        return "Liberal";
                    case "uk":
                        return "Ліберальні";
                    case "be":
                        return "Ліберальныя";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Worked example: "ru" returns "Либертарианские" and "be" returns "Лібертарыянскія".
        /// </summary>
        public static string Libertarian
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Либертарианские";
                    case "en":
                        return "Libertarian";
                    case "uk":
                        return "Лібертаріанські";
                    case "be":
                        return "Лібертарыянскія";
                    default:
                        return "";
                }
            }
        }

        public static string Like
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Мне нравится";
                    case "en":
                        return "Like";
                    case "uk":
                        return "Мені подобається";
                    case "be":
                        return "Мне падабаецца";
                    default:
                        return "";
                }
            }
        }
    }
}

/*
 * Supplies fixed user-interface text in four languages through read-only static string properties
 * on the partial Localizations class. Each getter switches on API.Lang at the moment it is read.
 * The codes "ru", "en", "uk" and "be" select Russian, English, Ukrainian and Belarusian text, and
 * any other value, including null, gives an empty string. Nothing is cached, so a change to
 * API.Lang shows in the next read, while text already placed on screen keeps its old language.
 * Groups with the suffixes _F, _M and _S, or 1, 2 and 3, hold gendered and count-dependent forms
 * of one phrase.
 */
using Windows.UI;

namespace GALDELIX.Common.Core
{
    public sealed partial class Localizations
    {
        /// <summary>
        /// Feminine past-tense variant. The ru "оценила", uk "оцінила" and be "ацаніла" verbs agree
        /// with a female subject. The English text is identical across the _F, _M and _S variants,
        /// so only the three Slavic languages tell them apart. Returns "" for any language code
        /// outside the four cases.
        /// </summary>
        public static string likedYourComment_F
        {
            get
            {
                // The case labels are compared by ordinal, case-sensitive string equality. "RU",
                // or a region-qualified code such as "ru-RU", matches no case and falls through to
                // the default branch. Callers therefore get an empty label rather than the closest
                // language.
                switch (API.Lang)
                {
                    case "ru":
                        return "оценила Ваш комментарий";
                    case "en":
                        return "liked your comment";
                    case "uk":
                        return "оцінила Ваш коментар";
                    case "be":
                        return "ацаніла Ваш каментарый";
                    // A null API.Lang also lands here, because a C# string switch sends null to
                    // default instead of throwing. An unrecognised language therefore shows up as
                    // blank text, not as an exception.
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Masculine counterpart of likedYourComment_F. The ru "оценил", uk "оцінив" and be
        /// "ацаніў" verbs agree with a male subject, and the object phrase "Ваш комментарий /
        /// коментар / каментарый" is unchanged. Switching between _F and _M alters only the first
        /// word in each Slavic language.
        /// </summary>
        public static string likedYourComment_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "оценил Ваш комментарий";
                    case "en":
                        return "liked your comment";
                    case "uk":
                        return "оцінив Ваш коментар";
                    case "be":
                        return "ацаніў Ваш каментарый";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural variant. The ru "оценили", uk "оцінили" and be "ацанілі" verbs agree with more
        /// than one subject, for example two people. The object phrase matches the _F and _M
        /// variants word for word, and English is again the same text as the other two.
        /// </summary>
        public static string likedYourComment_S
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "оценили Ваш комментарий";
                    case "en":
                        return "liked your comment";
                    case "uk":
                        return "оцінили Ваш коментар";
                    case "be":
                        return "ацанілі Ваш каментарый";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Same three-way verb split as the comment group, with a photo as the object. Russian and
        /// Ukrainian use the feminine accusative "Вашу фотографию" / "Вашу фотографію", while
        /// Belarusian uses the masculine "Ваш фотаздымак". The possessive therefore differs between
        /// languages but not between the _F, _M and _S variants.
        /// </summary>
        public static string likedYourPhoto_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "оценила Вашу фотографию";
                    case "en":
                        return "liked your photo";
                    case "uk":
                        return "оцінила Вашу фотографію";
                    case "be":
                        return "ацаніла Ваш фотаздымак";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Masculine verb form (ru "оценил", uk "оцінив", be "ацаніў") in front of the same photo
        /// object as likedYourPhoto_F. English stays "liked your photo", identical to both
        /// siblings.
        /// </summary>
        public static string likedYourPhoto_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "оценил Вашу фотографию";
                    case "en":
                        return "liked your photo";
                    case "uk":
                        return "оцінив Вашу фотографію";
                    case "be":
                        return "ацаніў Ваш фотаздымак";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural verb form (ru "оценили", uk "оцінили", be "ацанілі") with the photo object. An
        /// edit to the object wording of one variant has to be repeated in the other two, or the
        /// three will drift apart.
        /// </summary>
        public static string likedYourPhoto_S
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "оценили Вашу фотографию";
                    case "en":
                        return "liked your photo";
                    case "uk":
                        return "оцінили Вашу фотографію";
                    case "be":
                        return "ацанілі Ваш фотаздымак";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Post object. The ru "Вашу запись" is feminine accusative, while the uk "Ваш запис" and
        /// be "Ваш запіс" are masculine, so the possessive form varies by language. Among the _F,
        /// _M and _S variants only the leading verb changes.
        /// </summary>
        public static string likedYourPost_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "оценила Вашу запись";
                    case "en":
                        return "liked your post";
                    case "uk":
                        return "оцінила Ваш запис";
                    case "be":
                        return "ацаніла Ваш запіс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Masculine verb with the post object. The ru text keeps "Вашу запись" because the
        /// object's grammatical gender is independent of who did the liking.
        /// </summary>
        public static string likedYourPost_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "оценил Вашу запись";
                    case "en":
                        return "liked your post";
                    case "uk":
                        return "оцінив Ваш запис";
                    case "be":
                        return "ацаніў Ваш запіс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural verb with the post object. Among the three post variants this is the only one
        /// whose ru, uk and be verbs end in the plural "-ли" / "-лі" suffix.
        /// </summary>
        public static string likedYourPost_S
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "оценили Вашу запись";
                    case "en":
                        return "liked your post";
                    case "uk":
                        return "оцінили Ваш запис";
                    case "be":
                        return "ацанілі Ваш запіс";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Video object. The ru "Вашу видеозапись" is feminine, while the uk "Ваш відеозапис" and
        /// be "Ваш відэазапіс" are masculine, mirroring the post group. The leading verb is the
        /// feminine form, as in the other _F properties.
        /// </summary>
        public static string likedYourVideo_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "оценила Вашу видеозапись";
                    case "en":
                        return "liked your video";
                    case "uk":
                        return "оцінила Ваш відеозапис";
                    case "be":
                        return "ацаніла Ваш відэазапіс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Masculine verb with the video object. English "liked your video" is shared with the _F
        /// and _S variants.
        /// </summary>
        public static string likedYourVideo_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "оценил Вашу видеозапись";
                    case "en":
                        return "liked your video";
                    case "uk":
                        return "оцінив Ваш відеозапис";
                    case "be":
                        return "ацаніў Ваш відэазапіс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural verb with the video object. This closes the four object groups (comment, photo,
        /// post, video), each of which offers the same _F, _M and _S choice.
        /// </summary>
        public static string likedYourVideo_S
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "оценили Вашу видеозапись";
                    case "en":
                        return "liked your video";
                    case "uk":
                        return "оцінили Ваш відеозапис";
                    case "be":
                        return "ацанілі Ваш відэазапіс";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Capitalised standalone heading. In ru, uk and be it is the plural past-tense verb
        /// "Оценили" / "Оцінили" / "Ацанілі" with no object, the same stem as the likedYour*_S
        /// verbs. English uses the noun "Likes", so the two language families differ in part of
        /// speech, not only in wording.
        /// </summary>
        public static string Likes
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Оценили";
                    case "en":
                        return "Likes";
                    case "uk":
                        return "Оцінили";
                    case "be":
                        return "Ацанілі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Singular label. In Ukrainian it returns "Посилання", which is also exactly what Links
        /// returns, because that noun has the same singular and plural form.
        /// </summary>
        public static string Link
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Ссылка";
                    case "en":
                        return "Link";
                    case "uk":
                        return "Посилання";
                    case "be":
                        return "Спасылка";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural label. The ru "Ссылки" and be "Спасылкі" differ from their singulars, but uk
        /// "Посилання" equals Link in Ukrainian. Comparing the two returned strings cannot
        /// distinguish singular from plural in that language.
        /// </summary>
        public static string Links
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Ссылки";
                    case "en":
                        return "Links";
                    case "uk":
                        return "Посилання";
                    case "be":
                        return "Спасылкі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Russian and Belarusian both return "Загрузка". No ellipsis or progress marker is part of
        /// the text, so any such decoration has to be added where the string is shown.
        /// </summary>
        public static string Loading
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Загрузка";
                    case "en":
                        return "Loading";
                    case "uk":
                        return "Завантаження";
                    case "be":
                        return "Загрузка";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Imperative-style verb for the sign-in action: ru "Войти", uk "Увійти", be "Увайсці". The
        /// English text is the two-word "Log in".
        /// </summary>
        public static string LogIn
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Войти";
                    case "en":
                        return "Log in";
                    case "uk":
                        return "Увійти";
                    case "be":
                        return "Увайсці";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Error caption phrased as a noun group ("Ошибка подтверждения входа") in ru, uk and be.
        /// It carries no punctuation or details, so anything specific to the failure has to be
        /// appended separately.
        /// </summary>
        public static string LogInConfirmationError
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Ошибка подтверждения входа";
                    case "en":
                        return "Log in confirmation error";
                    case "uk":
                        return "Помилка підтвердження входу";
                    case "be":
                        return "Памылка пацверджання ўваходу";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Sign-out counterpart of LogIn, built the same way: ru "Выйти", uk "Вийти", be "Выйсці",
        /// English "Log out".
        /// </summary>
        public static string LogOut
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Выйти";
                    case "en":
                        return "Log out";
                    case "uk":
                        return "Вийти";
                    case "be":
                        return "Выйсці";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural adjective in ru "Длинные", uk "Довгі" and be "Доўгія", so in those languages it
        /// only reads correctly next to a plural noun or as a plural category. The English "Long"
        /// carries no number.
        /// </summary>
        public static string Long
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Длинные";
                    case "en":
                        return "Long";
                    case "uk":
                        return "Довгі";
                    case "be":
                        return "Доўгія";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Slavic texts are full phrases about looping playback ("Зацикливать
        /// воспроизведение"), several times longer than the English "Loop". A layout sized for the
        /// English word may truncate them.
        /// </summary>
        public static string Loop
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Зацикливать воспроизведение";
                    case "en":
                        return "Loop";
                    case "uk":
                        return "Зациклювати відтворення";
                    case "be":
                        return "Зацыкліваць прайграванне";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// State label for looping turned off. The ru "Не повторять", uk "Не повторювати" and be
        /// "Не паўтараць" are the negated forms of the LoopOn texts.
        /// </summary>
        public static string LoopOff
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не повторять";
                    case "en":
                        return "Loop off";
                    case "uk":
                        return "Не повторювати";
                    case "be":
                        return "Не паўтараць";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// State label for looping turned on. The ru "Повторять", uk "Повторювати" and be
        /// "Паўтараць" use the verb "repeat" rather than the longer phrasing in Loop, so the two
        /// properties are not interchangeable in length.
        /// </summary>
        public static string LoopOn
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Повторять";
                    case "en":
                        return "Loop on";
                    case "uk":
                        return "Повторювати";
                    case "be":
                        return "Паўтараць";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Noun phrase for song words: ru "Слова песни", uk "Слова пісні", be "Словы песні".
        /// English uses the single word "Lyrics".
        /// </summary>
        public static string Lyrics
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Слова песни";
                    case "en":
                        return "Lyrics";
                    case "uk":
                        return "Слова пісні";
                    case "be":
                        return "Словы песні";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Gender label as an adjective. ru "Мужской" and be "Мужчынскі" are masculine forms, while
        /// uk "Чоловіча" is feminine and agrees with a feminine noun. English is a bare adjective.
        /// </summary>
        public static string Male
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Мужской";
                    case "en":
                        return "Male";
                    case "uk":
                        return "Чоловіча";
                    case "be":
                        return "Мужчынскі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Nouns for management in ru "Управление", uk "Керування" and be "Кіраванне". English uses
        /// the verb "Manage".
        /// </summary>
        public static string Manage
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Управление";
                    case "en":
                        return "Manage";
                    case "uk":
                        return "Керування";
                    case "be":
                        return "Кіраванне";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Nominative form of the map noun: ru and be "Карта", uk "Мапа". Map_ holds the accusative
        /// form.
        /// </summary>
        public static string Map
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Карта";
                    case "en":
                        return "Map";
                    case "uk":
                        return "Мапа";
                    case "be":
                        return "Карта";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Accusative form (ru and be "Карту", uk "Мапу"), the form a noun takes as the object of a
        /// verb. English has no case, so this returns the same "Map" as Map.
        /// </summary>
        public static string Map_
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Карту";
                    case "en":
                        return "Map";
                    case "uk":
                        return "Мапу";
                    case "be":
                        return "Карту";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Label combining the map noun in the genitive (ru and be "карты", uk "мапи") with the
        /// word for mode. The English uses the plural "Maps".
        /// </summary>
        public static string MapsMode
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Режим карты";
                    case "en":
                        return "Maps mode";
                    case "uk":
                        return "Режим мапи";
                    case "be":
                        return "Рэжым карты";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Marital-status label agreeing with a woman. Russian and Belarusian use a form different
        /// in word, not only in ending, from Married_M ("Замужем" vs "Женат"), so the gendered
        /// choice cannot be made by adjusting a suffix.
        /// </summary>
        public static string Married_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Замужем";
                    case "en":
                        return "Married";
                    case "uk":
                        return "Заміжня";
                    case "be":
                        return "Замужам";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Marital-status label agreeing with a man: ru "Женат", uk "Одружений", be "Жанаты".
        /// English "Married" is identical to Married_F.
        /// </summary>
        public static string Married_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Женат";
                    case "en":
                        return "Married";
                    case "uk":
                        return "Одружений";
                    case "be":
                        return "Жанаты";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Ends on a preposition with no trailing space, so any name placed after it needs its own
        /// separator. The prepositions differ per language: ru "за", uk "з", be "за".
        /// </summary>
        public static string MarriedTo_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Замужем за";
                    case "en":
                        return "Married to";
                    case "uk":
                        return "Одружена з";
                    case "be":
                        return "Замужам за";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Masculine counterpart of MarriedTo_F, also ending on a bare preposition without a
        /// trailing space. The prepositions here are ru "на", uk "на" and be "з", so the
        /// preposition depends on both language and gender.
        /// </summary>
        public static string MarriedTo_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Женат на";
                    case "en":
                        return "Married to";
                    case "uk":
                        return "Одружений на";
                    case "be":
                        return "Жанаты з";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Unit abbreviation. The ru, uk and be texts share the Cyrillic "МБ", while English uses
        /// the Latin "MB". No number or spacing is included, so the size value and separator are
        /// supplied separately.
        /// </summary>
        public static string MB
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "МБ";
                    case "en":
                        return "MB";
                    case "uk":
                        return "МБ";
                    case "be":
                        return "МБ";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// First of three count-dependent noun forms that follow the Slavic pattern. Form 1 goes
        /// with 1 and with counts ending in 1 except 11 ("1 участник", "21 участник"). Form 2 goes
        /// with endings 2–4 except 12–14 ("3 участника"). Form 3 covers the rest ("5 участников",
        /// "12 участников"). The text holds the word only, so the number has to be prepended.
        /// </summary>
        public static string member1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "участник";
                    case "en":
                        return "member";
                    case "uk":
                        return "учасник";
                    case "be":
                        return "удзельнік";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Second count form for endings 2–4, e.g. ru "2 участника", uk "4 учасника". English has
        /// only singular and plural, so "members" here is the same text as member3.
        /// </summary>
        public static string member2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "участника";
                    case "en":
                        return "members";
                    case "uk":
                        return "учасника";
                    case "be":
                        return "удзельнікі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Third count form for 0, 5–20 and endings 5–9 or 0, e.g. ru "11 участников", be "7
        /// удзельнікаў". English "members" matches member2, so only the Slavic languages
        /// distinguish the three forms.
        /// </summary>
        public static string member3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "участников";
                    case "en":
                        return "members";
                    case "uk":
                        return "учасників";
                    case "be":
                        return "удзельнікаў";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Capitalised plural heading, separate from the lowercase member1–member3 count forms. In
        /// ru and be it matches the nominative plural, e.g. "Участники" / "Удзельнікі".
        /// </summary>
        public static string Members
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Участники";
                    case "en":
                        return "Members";
                    case "uk":
                        return "Учасники";
                    case "be":
                        return "Удзельнікі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural noun heading: ru "Упоминания", uk "Згадки", be "Згадкі".
        /// </summary>
        public static string Mentions
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Упоминания";
                    case "en":
                        return "Mentions";
                    case "uk":
                        return "Згадки";
                    case "be":
                        return "Згадкі";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Count form 1 for message. In Ukrainian "повідомлення" is also returned by message2, so
        /// for uk a count of 1 and a count of 3 produce the same word.
        /// </summary>
        public static string message1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "сообщение";
                    case "en":
                        return "message";
                    case "uk":
                        return "повідомлення";
                    case "be":
                        return "паведамленне";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 2 for counts ending 2–4, e.g. ru "3 сообщения", be "2 паведамленні". The uk
        /// text is the same as form 1.
        /// </summary>
        public static string message2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "сообщения";
                    case "en":
                        return "messages";
                    case "uk":
                        return "повідомлення";
                    case "be":
                        return "паведамленні";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 3, e.g. ru "5 сообщений", uk "11 повідомлень", be "20 паведамленняў". English
        /// "messages" is shared with form 2.
        /// </summary>
        public static string message3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "сообщений";
                    case "en":
                        return "messages";
                    case "uk":
                        return "повідомлень";
                    case "be":
                        return "паведамленняў";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Capitalised plural heading. Its ru "Сообщения" equals message2 apart from
        /// capitalisation, and its uk "Повідомлення" likewise matches message1 and message2 apart
        /// from capitalisation.
        /// </summary>
        public static string Messages
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Сообщения";
                    case "en":
                        return "Messages";
                    case "uk":
                        return "Повідомлення";
                    case "be":
                        return "Паведамленні";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Relative-time phrase. Form 1 goes with 1 and endings 1 except 11, e.g. ru "1 минуту
        /// назад", "21 минуту назад". The number is not part of the text and has to be prepended.
        /// </summary>
        public static string minuteAgo1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "минуту назад";
                    case "en":
                        return "minute ago";
                    case "uk":
                        return "хвилину тому";
                    case "be":
                        return "хвіліну таму";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Form 2 for counts ending 2–4 except 12–14, e.g. ru "3 минуты назад", uk "2 хвилини
        /// тому", be "4 хвіліны таму". English "minutes ago" is shared with form 3.
        /// </summary>
        public static string minuteAgo2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "минуты назад";
                    case "en":
                        return "minutes ago";
                    case "uk":
                        return "хвилини тому";
                    case "be":
                        return "хвіліны таму";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Form 3 for the remaining counts, e.g. ru "5 минут назад", "13 минут назад", be "11
        /// хвілін таму". For a count of 1, English reads "minute ago" from form 1, and every other
        /// count uses "minutes ago".
        /// </summary>
        public static string minuteAgo3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "минут назад";
                    case "en":
                        return "minutes ago";
                    case "uk":
                        return "хвилин тому";
                    case "be":
                        return "хвілін таму";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Label for a phone number: the ru, uk and be texts spell out the words for "mobile phone"
        /// ("Мобильный телефон"), while English is the single word "Mobile".
        /// </summary>
        public static string Mobile
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Мобильный телефон";
                    case "en":
                        return "Mobile";
                    case "uk":
                        return "Мобільний телефон";
                    case "be":
                        return "Мабільны тэлефон";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Full noun phrase about the site's mobile version. The ru "Мобильная версия сайта" and uk
        /// "Мобільна версія сайту" differ in the genitive ending of the last word.
        /// </summary>
        public static string MobileVersionOfSite
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Мобильная версия сайта";
                    case "en":
                        return "Mobile version of site";
                    case "uk":
                        return "Мобільна версія сайту";
                    case "be":
                        return "Мабільная версія сайта";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural adjective in ru "Монархические", uk "Монархічні" and be "Манархічныя", so it
        /// agrees with a plural noun. The English "Monarchist" has no number.
        /// </summary>
        public static string Monarchist
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Монархические";
                    case "en":
                        return "Monarchist";
                    case "uk":
                        return "Монархічні";
                    case "be":
                        return "Манархічныя";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Verb for relocating something. Russian and Ukrainian return the same text "Перенести",
        /// and Belarusian uses "Перанесці".
        /// </summary>
        public static string Move
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Перенести";
                    case "en":
                        return "Move";
                    case "uk":
                        return "Перенести";
                    case "be":
                        return "Перанесці";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural adjective ru "Общие", uk "Спільні", be "Агульныя", agreeing with a plural noun.
        /// English "Mutual" is invariant.
        /// </summary>
        public static string Mutual
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Общие";
                    case "en":
                        return "Mutual";
                    case "uk":
                        return "Спільні";
                    case "be":
                        return "Агульныя";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Count form 1 of the mutual friend phrase, e.g. ru "1 общий друг", be "21 агульны сябар".
        /// Both adjective and noun change across the three forms, so the whole phrase is stored per
        /// form rather than built from parts.
        /// </summary>
        public static string mutualFriend1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "общий друг";
                    case "en":
                        return "mutual friend";
                    case "uk":
                        return "спільний друг";
                    case "be":
                        return "агульны сябар";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 2, e.g. ru "3 общих друга": a genitive plural adjective with a genitive
        /// singular noun. The be text is "агульныя сябры", and English "mutual friends" is shared
        /// with form 3.
        /// </summary>
        public static string mutualFriend2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "общих друга";
                    case "en":
                        return "mutual friends";
                    case "uk":
                        return "спільних друзiв";
                    case "be":
                        return "агульныя сябры";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Count form 3, e.g. ru "5 общих друзей", be "11 агульных сяброў". Each form holds its own
        /// complete phrase for ru, uk and be.
        /// </summary>
        public static string mutualFriend3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "общих друзей";
                    case "en":
                        return "mutual friends";
                    case "uk":
                        return "спільних друзів";
                    case "be":
                        return "агульных сяброў";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Capitalised heading in the nominative plural ("Общие друзья", "Агульныя сябры"). It is
        /// not one of the lowercase count forms that follow a number.
        /// </summary>
        public static string MutualFriends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Общие друзья";
                    case "en":
                        return "Mutual friends";
                    case "uk":
                        return "Спільні друзі";
                    case "be":
                        return "Агульныя сябры";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// First-person possessive heading: ru "Мои записи", uk "Мої записи", be "Мае запісы".
        /// </summary>
        public static string MyPosts
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Мои записи";
                    case "en":
                        return "My posts";
                    case "uk":
                        return "Мої записи";
                    case "be":
                        return "Мае запісы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// First-person possessive heading for sticker collections. The noun is a loanword in each
        /// Slavic language ("стикеры", "стікери", "стыкеры").
        /// </summary>
        public static string MyStickers
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Мои стикеры";
                    case "en":
                        return "My stickers";
                    case "uk":
                        return "Мої стікери";
                    case "be":
                        return "Мае стыкеры";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Profile field label for a home town: ru "Родной город", uk "Рідне місто", be "Родны
        /// горад".
        /// </summary>
        public static string NativeTown
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Родной город";
                    case "en":
                        return "Native town";
                    case "uk":
                        return "Рідне місто";
                    case "be":
                        return "Родны горад";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Neuter adjective in ru "Негативное", uk "Негативне" and be "Негатыўнае", agreeing with a
        /// neuter noun. It does not fit a masculine or feminine noun in those languages.
        /// </summary>
        public static string Negative
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Негативное";
                    case "en":
                        return "Negative";
                    case "uk":
                        return "Негативне";
                    case "be":
                        return "Негатыўнае";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Neuter adjective, matching Negative in gender and number: ru "Нейтральное", uk
        /// "Нейтральне", be "Нейтральнае".
        /// </summary>
        public static string Neutral
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нейтральное";
                    case "en":
                        return "Neutral";
                    case "uk":
                        return "Нейтральне";
                    case "be":
                        return "Нейтральнае";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Heading for a new audio item. The adjective agrees with each noun's gender: ru "Новая"
        /// with feminine "аудиозапись", uk "Новий" and be "Новы" with masculine nouns.
        /// </summary>
        public static string NewAudio
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Новая аудиозапись";
                    case "en":
                        return "New audio";
                    case "uk":
                        return "Новий аудіозапис";
                    case "be":
                        return "Новы аўдыязапіс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Heading with a masculine noun in all three Slavic languages: ru "Новый документ", uk
        /// "Новий документ", be "Новы дакумент".
        /// </summary>
        public static string NewDocument
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Новый документ";
                    case "en":
                        return "New document";
                    case "uk":
                        return "Новий документ";
                    case "be":
                        return "Новы дакумент";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural heading: ru "Новые друзья", uk "Нові друзі", be "Новыя сябры".
        /// </summary>
        public static string NewFriends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Новые друзья";
                    case "en":
                        return "New friends";
                    case "uk":
                        return "Нові друзі";
                    case "be":
                        return "Новыя сябры";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Lowercase phrase naming a line break, unlike the capitalised headings around it. The
        /// text itself contains no newline character, only the words for one.
        /// </summary>
        public static string newLine
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "перенос строки";
                    case "en":
                        return "new line";
                    case "uk":
                        return "перенесення рядка";
                    case "be":
                        return "перанос радка";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural heading whose noun is the capitalised plural used by Messages, preceded by the
        /// adjective for new.
        /// </summary>
        public static string NewMessages
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Новые сообщения";
                    case "en":
                        return "New messages";
                    case "uk":
                        return "Нові повідомлення";
                    case "be":
                        return "Новыя паведамленні";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Field label with a masculine noun: ru "Новый пароль", uk "Новий пароль", be "Новы
        /// пароль".
        /// </summary>
        public static string NewPassword
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Новый пароль";
                    case "en":
                        return "New password";
                    case "uk":
                        return "Новий пароль";
                    case "be":
                        return "Новы пароль";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Heading with the post noun. ru "Новая запись" is feminine, while uk "Новий запис" and be
        /// "Новы запіс" are masculine, matching the genders seen in the likedYourPost group.
        /// </summary>
        public static string NewPost
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Новая запись";
                    case "en":
                        return "New post";
                    case "uk":
                        return "Новий запис";
                    case "be":
                        return "Новы запіс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural heading: ru "Новости", uk "Новини", be "Навіны".
        /// </summary>
        public static string News
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Новости";
                    case "en":
                        return "News";
                    case "uk":
                        return "Новини";
                    case "be":
                        return "Навіны";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Lowercase noun phrase, so it reads as part of a sentence rather than as a heading. In
        /// ru, uk and be the participle agrees with the feminine noun for a news item
        /// ("предложенная", "запропонована", "прапанаваная").
        /// </summary>
        public static string newsItemSuggestedByYou
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "предложенная Вами новость";
                    case "en":
                        return "news item suggested by you";
                    case "uk":
                        return "запропонована Вами новина";
                    case "be":
                        return "прапанаваная Вамі навіна";
                    default:
                        return "";
                }
            }
        }



        /// <summary>
        /// Heading for searching within news. The preposition plus locative plural is ru "по
        /// новостям", uk "по новинах", be "па навінах".
        /// </summary>
        public static string NewsSearch
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Поиск по новостям";
                    case "en":
                        return "News search";
                    case "uk":
                        return "Пошук по новинах";
                    case "be":
                        return "Пошук па навінах";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Heading with the video noun. ru "Новая видеозапись" is feminine, while uk "Новий
        /// відеозапис" and be "Новы відэазапіс" are masculine.
        /// </summary>
        public static string NewVideo
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Новая видеозапись";
                    case "en":
                        return "New video";
                    case "uk":
                        return "Новий відеозапис";
                    case "be":
                        return "Новы відэазапіс";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// ru returns "Нет", while uk "Немає" and be "Няма" are the words that open every No*
        /// empty-state label that follows.
        /// </summary>
        public static string No
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет";
                    case "en":
                        return "No";
                    case "uk":
                        return "Немає";
                    case "be":
                        return "Няма";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Start of the empty-state labels. Each one pairs ru "Нет", uk "Немає" or be "Няма" with a
        /// genitive plural noun, here "альбомов" / "альбомів" / "альбомаў". English is "No" plus
        /// the plural noun.
        /// </summary>
        public static string NoAlbums
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет альбомов";
                    case "en":
                        return "No albums";
                    case "uk":
                        return "Немає альбомів";
                    case "be":
                        return "Няма альбомаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label built on the audio noun in genitive plural: ru "аудиозаписей", uk
        /// "аудіозаписів", be "аўдыязапісаў".
        /// </summary>
        public static string NoAudios
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет аудиозаписей";
                    case "en":
                        return "No audios";
                    case "uk":
                        return "Немає аудіозаписів";
                    case "be":
                        return "Няма аўдыязапісаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label for birthdays. The Slavic texts put the word for day in the genitive
        /// plural followed by the genitive for birth ("дней рождения", "днів народження", "дзён
        /// нараджэння").
        /// </summary>
        public static string NoBirthdays
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет дней рождения";
                    case "en":
                        return "No birthdays";
                    case "uk":
                        return "Немає днів народження";
                    case "be":
                        return "Няма дзён нараджэння";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label using a substantivised participle ("заблокированных") instead of a
        /// noun, so no object word follows it in any of the four languages.
        /// </summary>
        public static string NoBlocked
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет заблокированных";
                    case "en":
                        return "No blocked";
                    case "uk":
                        return "Немає заблокованих";
                    case "be":
                        return "Няма заблакаваных";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label: "No" plus genitive plural "закладок" / "закладок" / "закладак". The
        /// ru and uk texts differ only in the leading word.
        /// </summary>
        public static string NoBookmarks
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет закладок";
                    case "en":
                        return "No bookmarks";
                    case "uk":
                        return "Немає закладок";
                    case "be":
                        return "Няма закладак";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label: genitive plural "комментариев", "коментарів", "каментарыяў" after the
        /// leading negation.
        /// </summary>
        public static string NoComments
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет комментариев";
                    case "en":
                        return "No comments";
                    case "uk":
                        return "Немає коментарів";
                    case "be":
                        return "Няма каментарыяў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label for communities: ru "сообществ", uk "спільнот", be "суполак". These
        /// are different words, not just different endings, so each language is translated
        /// independently.
        /// </summary>
        public static string NoCommunities
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет сообществ";
                    case "en":
                        return "No communities";
                    case "uk":
                        return "Немає спільнот";
                    case "be":
                        return "Няма суполак";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label. The Slavic nouns are the words for dialogues ("диалогов", "діалогів",
        /// "дыялогаў"), while English says "conversations".
        /// </summary>
        public static string NoConversations
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет диалогов";
                    case "en":
                        return "No conversations";
                    case "uk":
                        return "Немає діалогів";
                    case "be":
                        return "Няма дыялогаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label: genitive plural "обсуждений", "обговорень", "абмеркаванняў".
        /// </summary>
        public static string NoDiscussions
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет обсуждений";
                    case "en":
                        return "No discussions";
                    case "uk":
                        return "Немає обговорень";
                    case "be":
                        return "Няма абмеркаванняў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label: genitive plural of the document noun, spelled "дакументаў" in
        /// Belarusian.
        /// </summary>
        public static string NoDocuments
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет документов";
                    case "en":
                        return "No documents";
                    case "uk":
                        return "Немає документів";
                    case "be":
                        return "Няма дакументаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label. The Slavic texts use the genitive plural of the word for answers or
        /// replies ("ответов", "відповідей", "адказаў"), while English uses "feedback".
        /// </summary>
        public static string NoFeedback
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет ответов";
                    case "en":
                        return "No feedback";
                    case "uk":
                        return "Немає відповідей";
                    case "be":
                        return "Няма адказаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label: genitive plural "подписчиков", "підписників", "падпісчыкаў".
        /// </summary>
        public static string NoFollowers
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет подписчиков";
                    case "en":
                        return "No followers";
                    case "uk":
                        return "Немає підписників";
                    case "be":
                        return "Няма падпісчыкаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label: genitive plural "друзей", "друзів", "сяброў". The same nouns appear
        /// in the mutualFriend form 3 texts.
        /// </summary>
        public static string NoFriends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет друзей";
                    case "en":
                        return "No friends";
                    case "uk":
                        return "Немає друзів";
                    case "be":
                        return "Няма сяброў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Extends NoFriends with a status word. ru and uk use the loanword "онлайн", while be uses
        /// the phrase "у сетцы", so the Belarusian text is longer.
        /// </summary>
        public static string NoFriendsOnline
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет друзей онлайн";
                    case "en":
                        return "No friends online";
                    case "uk":
                        return "Немає друзів онлайн";
                    case "be":
                        return "Няма сяброў у сетцы";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label: genitive plural "подарков", "подарунків", "падарункаў".
        /// </summary>
        public static string NoGifts
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет подарков";
                    case "en":
                        return "No gifts";
                    case "uk":
                        return "Немає подарунків";
                    case "be":
                        return "Няма падарункаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label. ru and uk use the participle for those who rated ("оценивших",
        /// "оцінивших"), while be uses a full clause "Ніхто не ацаніў" instead of the "Няма" + noun
        /// pattern.
        /// </summary>
        public static string NoLikes
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет оценивших";
                    case "en":
                        return "No likes";
                    case "uk":
                        return "Немає оцінивших";
                    case "be":
                        return "Ніхто не ацаніў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label using "участников" / "учасників" / "удзельнікаў", the same words as
        /// member3.
        /// </summary>
        public static string NoMembers
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет участников";
                    case "en":
                        return "No members";
                    case "uk":
                        return "Немає учасників";
                    case "be":
                        return "Няма удзельнікаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label. The noun part matches message3 exactly ("сообщений", "повідомлень",
        /// "паведамленняў").
        /// </summary>
        public static string NoMessages
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет сообщений";
                    case "en":
                        return "No messages";
                    case "uk":
                        return "Немає повідомлень";
                    case "be":
                        return "Няма паведамленняў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label: genitive plural "новостей", "новин", "навін" after the leading
        /// negation.
        /// </summary>
        public static string NoNews
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет новостей";
                    case "en":
                        return "No news";
                    case "uk":
                        return "Немає новин";
                    case "be":
                        return "Няма навін";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label. ru and uk use "фотографий" / "фотографій", while be uses
        /// "фотаздымкаў", the plural of the noun in the likedYourPhoto texts.
        /// </summary>
        public static string NoPhotos
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет фотографий";
                    case "en":
                        return "No photos";
                    case "uk":
                        return "Немає фотографій";
                    case "be":
                        return "Няма фотаздымкаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label. The Slavic texts use the words for possible friends ("возможных
        /// друзей"), while English says "suggested friends".
        /// </summary>
        public static string NoSuggestedFriends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет возможных друзей";
                    case "en":
                        return "No suggested friends";
                    case "uk":
                        return "Немає можливих друзів";
                    case "be":
                        return "Няма магчымых сяброў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label: genitive plural of the post noun, "записей", "записів", "запісаў".
        /// </summary>
        public static string NoPosts
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет записей";
                    case "en":
                        return "No posts";
                    case "uk":
                        return "Немає записів";
                    case "be":
                        return "Няма запісаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label for an empty result list: "результатов", "результатів", "рэзультатаў".
        /// </summary>
        public static string NoResults
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет результатов";
                    case "en":
                        return "No results";
                    case "uk":
                        return "Немає результатів";
                    case "be":
                        return "Няма рэзультатаў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Empty-state label: genitive plural "подписок", "підписок", "падпісак". It is distinct
        /// from NoFollowers, which uses the subscriber noun.
        /// </summary>
        public static string NoSubscriptions
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет подписок";
                    case "en":
                        return "No subscriptions";
                    case "uk":
                        return "Немає підписок";
                    case "be":
                        return "Няма падпісак";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Singular noun: ru "Заметка", uk "Нотатка", be "Нататка".
        /// </summary>
        public static string Note
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Заметка";
                    case "en":
                        return "Note";
                    case "uk":
                        return "Нотатка";
                    case "be":
                        return "Нататка";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural of Note in each language, with the same stems.
        /// </summary>
        public static string Notes
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Заметки";
                    case "en":
                        return "Notes";
                    case "uk":
                        return "Нотатки";
                    case "be":
                        return "Нататкі";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural heading. The Slavic texts use the adjective for interesting ("Интересные
        /// страницы"), while English uses "Noteworthy".
        /// </summary>
        public static string NoteworthyPages
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Интересные страницы";
                    case "en":
                        return "Noteworthy pages";
                    case "uk":
                        return "Цікаві сторінки";
                    case "be":
                        return "Цікавыя старонкі";
                    default:
                        return "";
                }
            }
        }
        public static string NoThanks
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не могу пойти";
                    case "en":
                        return "No, thanks";
                    case "uk":
                        return "Неможу піти";
                    case "be":
                        return "Не магу пайсці";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural heading: ru "Уведомления", uk "Сповіщення", be "Апавяшчэнні". The same nouns open
        /// the four Notifications* labels that follow.
        /// </summary>
        public static string Notifications
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Уведомления";
                    case "en":
                        return "Notifications";
                    case "uk":
                        return "Сповіщення";
                    case "be":
                        return "Апавяшчэнні";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Complete status sentence without final punctuation. The participle is plural to agree
        /// with the plural notifications noun ("отключены", "відключені", "адключаны").
        /// </summary>
        public static string NotificationsAreDisabled
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Уведомления отключены";
                    case "en":
                        return "Notifications are disabled";
                    case "uk":
                        return "Сповіщення відключені";
                    case "be":
                        return "Апавяшчэнні адключаны";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Same text as NotificationsAreDisabled followed by the word for "until" (ru and uk "до",
        /// be "да"), with no trailing space. Whatever follows it has to be appended with its own
        /// separator.
        /// </summary>
        public static string NotificationsAreDisabledUntil
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Уведомления отключены до";
                    case "en":
                        return "Notifications are disabled until";
                    case "uk":
                        return "Сповіщення відключені до";
                    case "be":
                        return "Апавяшчэнні адключаны да";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Heading in which the notifications noun is in the genitive plural ("уведомлений",
        /// "сповіщень", "апавяшчэнняў") after the word for settings.
        /// </summary>
        public static string NotificationsSettings
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Настройки уведомлений";
                    case "en":
                        return "Notifications settings";
                    case "uk":
                        return "Налаштування сповіщень";
                    case "be":
                        return "Налады апавяшчэнняў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Heading with the word for types followed by the same genitive plural as
        /// NotificationsSettings.
        /// </summary>
        public static string NotificationsTypes
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Типы уведомлений";
                    case "en":
                        return "Notifications types";
                    case "uk":
                        return "Типи сповіщень";
                    case "be":
                        return "Тыпы апавяшчэнняў";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Short predicative phrase. ru "Не интересно" and uk "Не цікаво" are two words, while be
        /// "Нецікава" is written as one.
        /// </summary>
        public static string NotInteresting
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не интересно";
                    case "en":
                        return "Not interesting";
                    case "uk":
                        return "Не цікаво";
                    case "be":
                        return "Нецікава";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Marital-status label agreeing with a woman. It is the negation of Married_F in ru ("Не
        /// замужем") and be ("Не замужам").
        /// </summary>
        public static string NotMarried_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не замужем";
                    case "en":
                        return "Not married";
                    case "uk":
                        return "Не заміжня";
                    case "be":
                        return "Не замужам";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Marital-status label agreeing with a man. ru "Не женат" and be "Не жанаты" are two
        /// words, while uk "Неодружений" is one word, unlike uk "Не заміжня" in NotMarried_F.
        /// </summary>
        public static string NotMarried_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не женат";
                    case "en":
                        return "Not married";
                    case "uk":
                        return "Неодружений";
                    case "be":
                        return "Не жанаты";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Last empty-state label in this group: genitive plural of the video noun, "видеозаписей",
        /// "відеозаписів", "відэазапісаў".
        /// </summary>
        public static string NoVideos
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Нет видеозаписей";
                    case "en":
                        return "No videos";
                    case "uk":
                        return "Немає відеозаписів";
                    case "be":
                        return "Няма відэазапісаў";
                    default:
                        return "";
                }
            }
        }
    }
}

/*
 * Returns user-interface text in the current language through read-only static string properties.
 * Every getter reads API.Lang on each access and switches on it. It returns a fixed literal for
 * "ru", "en", "uk" or "be", and an empty string for any other value, including null, because a
 * string switch with no matching label falls to default. Nothing is cached, so a change to
 * API.Lang shows in the very next read. Count words such as view1, view2 and view3 hold the three
 * grammatical forms a Slavic count needs, and the Long_ members hold full sentences or multi-line
 * rule lists.
 */
namespace GALDELIX.Common.Core
{
    /// <summary>
    /// Локализация приложения
    /// </summary>
	public sealed partial class Localizations
	{
        /// <summary>
        /// Returns a label phrase with no trailing colon, space or count. Any text appended after
        /// it needs its own separator.
        /// </summary>
        public static string VideosSearch
        {
            get
            {
                // The string comparison is exact and case-sensitive. "RU" or "en-US" match no
                // label and fall to the empty default, so API.Lang must hold the bare lowercase
                // two-letter code.
                switch (API.Lang)
                {
                    case "ru":
                        return "Поиск по видеозаписям";
                    case "en":
                        return "Videos search";
                    case "uk":
                        return "Пошук по відеозаписах";
                    case "be":
                        return "Пошук па відэзапісах";

                    // An unknown code returns an empty string rather than throwing or falling back
                    // to English. A language value outside the four codes therefore shows blank
                    // text and raises no error.
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// First of three count forms for views. In Russian, "просмотр" fits counts ending in 1
        /// except 11, such as 1, 21 or 101.
        /// </summary>
        public static string view1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "просмотр";
                    case "en":
                        return "view";
                    case "uk":
                        return "перегляд";
                    case "be":
                        return "прагляд";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Second count form. Russian "просмотра" fits counts ending in 2 to 4 outside 12 to 14,
        /// for example 3 or 22. English has only singular and plural, so "views" appears both here
        /// and in view3, and 3 and 5 views get the same word.
        /// </summary>
        public static string view2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "просмотра";
                    case "en":
                        return "views";
                    case "uk":
                        return "перегляди";
                    case "be":
                        return "прагляды";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Third count form, for 0, for counts ending in 5 to 9 or 0, and for 11 to 14. For
        /// example, 11 takes "просмотров" even though it ends in 1, so the last two digits matter
        /// and not only the last one.
        /// </summary>
        public static string view3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "просмотров";
                    case "en":
                        return "views";
                    case "uk":
                        return "переглядів";
                    case "be":
                        return "праглядаў";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A plural title with no number and a single form per language, unlike the view1 to view3
        /// set.
        /// </summary>
        public static string ViewedFeedbackItems
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Просмотренные ответы";
                    case "en":
                        return "Viewed feedback items";
                    case "uk":
                        return "Переглянуті відповіді";
                    case "be":
                        return "Прагледжаныя адказы";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Slavic texts mean attitude to alcohol. Despite the shared "View" prefix, this has
        /// nothing to do with the view1 to view3 count words.
        /// </summary>
        public static string ViewsOnAlcohol
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Отношение к алкоголю";
                    case "en":
                        return "Views on alcohol";
                    case "uk":
                        return "Відношення до алкоголю";
                    case "be":
                        return "Стаўленне да алкаголю";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Uses the same phrase as ViewsOnAlcohol in all four languages, with only the final noun
        /// changed. The Ukrainian text uses "паління" for smoking.
        /// </summary>
        public static string ViewsOnSmoking
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Отношение к курению";
                    case "en":
                        return "Views on smoking";
                    case "uk":
                        return "Відношення до паління";
                    case "be":
                        return "Стаўленне да курэння";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The English branch returns a different name from the three Slavic branches. Those three
        /// are one name spelled in each language's alphabet, so the English value is not a
        /// translation of the others.
        /// </summary>
        public static string VKApp
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "ВКонтакте";
                    case "en":
                        return "GALDELIX App";
                    case "uk":
                        return "ВКонтакті";
                    case "be":
                        return "УКантакце";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Repeats VKApp's text with a suffix, but as a separate literal per language. Editing
        /// VKApp does not change this property, so the two must be kept in step by hand.
        /// </summary>
        public static string VKAppForWindows
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "ВКонтакте для Windows";
                    case "en":
                        return "GALDELIX App for Windows";
                    case "uk":
                        return "ВКонтакті для Windows";
                    case "be":
                        return "УКантакце для Windows";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A plain noun label with no count forms and no punctuation in any branch.
        /// </summary>
        public static string Volume
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Громкость";
                    case "en":
                        return "Volume";
                    case "uk":
                        return "Гучність";
                    case "be":
                        return "Гучнасць";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// First count form for votes, for counts ending in 1 except 11. The Russian and Ukrainian
        /// texts are identical here but differ in vote2 and vote3, so the forms cannot be shared
        /// between those languages.
        /// </summary>
        public static string vote1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "голос";
                    case "en":
                        return "vote";
                    case "uk":
                        return "голос";
                    case "be":
                        return "голас";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Form for counts ending in 2 to 4 outside 12 to 14. For example, 3 gives "голоса" in
        /// Russian, "голоси" in Ukrainian and "галасы" in Belarusian, while English returns "votes"
        /// here and in vote3.
        /// </summary>
        public static string vote2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "голоса";
                    case "en":
                        return "votes";
                    case "uk":
                        return "голоси";
                    case "be":
                        return "галасы";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Form for 0, for 5 to 20, and for counts ending in 5 to 9 or 0. For example, 14 gives
        /// "галасоў" in Belarusian. Long_NoVotes embeds this same genitive plural inside its own
        /// sentence instead of reading this property.
        /// </summary>
        public static string vote3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "голосов";
                    case "en":
                        return "votes";
                    case "uk":
                        return "голосів";
                    case "be":
                        return "галасоў";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A single capitalised noun in every branch, with no trailing punctuation.
        /// </summary>
        public static string Wall
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Стена";
                    case "en":
                        return "Wall";
                    case "uk":
                        return "Стіна";
                    case "be":
                        return "Сцяна";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The English order, wealth then power, is the reverse of the Russian, Ukrainian and
        /// Belarusian texts, which put power first. The property name follows the English wording.
        /// </summary>
        public static string WealthAndPower
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Власть и богатство";
                    case "en":
                        return "Wealth and power";
                    case "uk":
                        return "Влада і багатство";
                    case "be":
                        return "Улада і багацце";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Russian, Ukrainian and Belarusian texts use the capitalised polite "Вас", while the
        /// English question has no pronoun. Every branch ends with a question mark.
        /// </summary>
        public static string WhatIsNew_
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Что у Вас нового?";
                    case "en":
                        return "What is new?";
                    case "uk":
                        return "Що у Вас нового?";
                    case "be":
                        return "Што у Вас новага?";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The album and video questions share one sentence and differ only in the object. Its
        /// gender changes the Russian demonstrative, "этот альбом" here against "это видео".
        /// </summary>
        public static string WhoCanCommentOnThisAlbum_
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Кто может комментировать этот альбом?";
                    case "en":
                        return "Who can comment on this album?";
                    case "uk":
                        return "Хто може коментувати цей альбом?";
                    case "be":
                        return "Хто можа каментаваць гэты альбом?";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Same sentence as the album version but with a neuter noun. Belarusian uses "гэта" here
        /// and "гэты" for the album.
        /// </summary>
        public static string WhoCanCommentOnThisVideo_
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Кто может комментировать это видео?";
                    case "en":
                        return "Who can comment on this video?";
                    case "uk":
                        return "Хто може коментувати це відео?";
                    case "be":
                        return "Хто можа каментаваць гэта відэа?";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Uses a verb of viewing in every branch. Compare the video variant, where Russian and
        /// English switch to a verb of watching.
        /// </summary>
        public static string WhoCanViewThisAlbum_
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Кто может просматривать этот альбом?";
                    case "en":
                        return "Who can view this album?";
                    case "uk":
                        return "Хто може переглядати цей альбом?";
                    case "be":
                        return "Хто можа праглядаць гэты альбом?";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The English text says "watch" although the member name says View. The Ukrainian text
        /// keeps the same verb as the album version, so only the object changes in that branch.
        /// </summary>
        public static string WhoCanViewThisVideo_
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Кто может смотреть это видео?";
                    case "en":
                        return "Who can watch this video?";
                    case "uk":
                        return "Хто може переглядати це відео?";
                    case "be":
                        return "Хто можа глядзець гэта відэа?";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Slavic texts literally say "with text", so one word in those languages covers what
        /// English calls lyrics.
        /// </summary>
        public static string WithLyrics
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "С текстом";
                    case "en":
                        return "With lyrics";
                    case "uk":
                        return "З текстом";
                    case "be":
                        return "З тэкстам";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Has the same "with …" shape as WithLyrics. Belarusian uses "фотаздымкам" where Russian
        /// and Ukrainian use a form of "фотография".
        /// </summary>
        public static string WithPhoto
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "С фотографией";
                    case "en":
                        return "With photo";
                    case "uk":
                        return "З фотографією";
                    case "be":
                        return "З фотаздымкам";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A single noun in the Slavic branches and two words in English, with no punctuation.
        /// </summary>
        public static string WorldView
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Мировоззрение";
                    case "en":
                        return "World view";
                    case "uk":
                        return "Світогляд";
                    case "be":
                        return "Светапогляд";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A short error text with no trailing period. The Long_ChangingPassword… messages are also
        /// unpunctuated, whereas most other Long_ texts end with a period.
        /// </summary>
        public static string WrongLoginOrPassword
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Неверный логин или пароль";
                    case "en":
                        return "Wrong login or password";
                    case "uk":
                        return "Неправильний логін або пароль";
                    case "be":
                        return "Няправільны логін або пароль";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// First count form for years. Russian and Belarusian both return "год", while Ukrainian
        /// uses another root, so 21 years reads "21 год" in Russian and "21 рік" in Ukrainian.
        /// </summary>
        public static string year1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "год";
                    case "en":
                        return "year";
                    case "uk":
                        return "рік";
                    case "be":
                        return "год";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Form for counts ending in 2 to 4 outside 12 to 14. For example, 2 gives "года", "роки"
        /// or "гады" depending on the language.
        /// </summary>
        public static string year2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "года";
                    case "en":
                        return "years";
                    case "uk":
                        return "роки";
                    case "be":
                        return "гады";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Russian switches root here, so the three forms run "1 год", "2 года", "5 лет". This form
        /// cannot be built by adding an ending to year1.
        /// </summary>
        public static string year3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "лет";
                    case "en":
                        return "years";
                    case "uk":
                        return "років";
                    case "be":
                        return "гадоў";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Lower-case variant. C# identifiers are case-sensitive, so yesterday and Yesterday are
        /// separate properties that return the same word with different capitalisation.
        /// </summary>
        public static string yesterday
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "вчера";
                    case "en":
                        return "yesterday";
                    case "uk":
                        return "вчора";
                    case "be":
                        return "учора";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Capitalised counterpart of yesterday. Each branch differs from the lower-case one only
        /// in its first letter.
        /// </summary>
        public static string Yesterday
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вчера";
                    case "en":
                        return "Yesterday";
                    case "uk":
                        return "Вчора";
                    case "be":
                        return "Учора";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Ends with a preposition and no trailing space, so a time appended after it needs a
        /// separator. For example, "вчера в" + " " + "14:30" gives "вчера в 14:30".
        /// </summary>
        public static string yesterdayAt
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "вчера в";
                    case "en":
                        return "yesterday at";
                    case "uk":
                        return "вчора о";
                    case "be":
                        return "учора ў";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A full confirmation sentence ending with a period. Like every YouAreAboutToDelete… text,
        /// it states the action only and contains no question or button wording.
        /// </summary>
        public static string YouAreAboutToDeleteAllMessagesInThisConversation
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить все сообщения в этом диалоге.";
                    case "en":
                        return "You are about to delete all messages in this conversation.";
                    case "uk":
                        return "Ви збираєтеся видалити всі повідомлення в даному діалозі.";
                    case "be":
                        return "Вы збіраецеся выдаліць усе паведамленні ў гэтым дыялогу.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Slavic texts speak of the conversation's photo, while the English speaks of a cover.
        /// Both describe the same single image.
        /// </summary>
        public static string YouAreAboutToDeleteConversationCover
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить фотографию беседы.";
                    case "en":
                        return "You are about to delete conversation cover.";
                    case "uk":
                        return "Ви збираєтеся видалити фотографію бесіди.";
                    case "be":
                        return "Вы збіраецеся выдаліць фотаздымак гутаркі.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Text for deleting exactly one message. YouAreAboutToDeleteSeveralMessages covers more
        /// than one. Neither string contains a number, so the exact count is never part of this
        /// text.
        /// </summary>
        public static string YouAreAboutToDeleteOneMessage
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить одно сообщение.";
                    case "en":
                        return "You are about to delete one message.";
                    case "uk":
                        return "Ви збираєтеся видалити одне повідомлення.";
                    case "be":
                        return "Вы збіраецеся выдаліць адно паведамленне.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Plural counterpart of YouAreAboutToDeleteOneMessage. "несколько" takes the genitive
        /// plural, so the Russian noun has the same ending as a count form for five or more.
        /// </summary>
        public static string YouAreAboutToDeleteSeveralMessages
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить несколько сообщений.";
                    case "en":
                        return "You are about to delete several messages.";
                    case "uk":
                        return "Ви збираєтеся видалити кілька повідомлень.";
                    case "be":
                        return "Вы збіраецеся выдаліць некалькі паведамленняў.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Slavic versions omit the demonstrative "this" that the English keeps. The same holds
        /// for the audio, comment, document, list, photo, post and video variants that follow.
        /// </summary>
        public static string YouAreAboutToDeleteThisAlbum
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить альбом.";
                    case "en":
                        return "You are about to delete this album.";
                    case "uk":
                        return "Ви збираєтеся видалити альбом.";
                    case "be":
                        return "Вы збіраецеся выдаліць альбом.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Each branch is one full sentence ending in a period, so it can be shown on its own with
        /// no surrounding text.
        /// </summary>
        public static string YouAreAboutToDeleteThisAudio
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить аудиозапись.";
                    case "en":
                        return "You are about to delete this audio.";
                    case "uk":
                        return "Ви збираєтеся видалити аудіозапис.";
                    case "be":
                        return "Вы збіраецеся выдаліць аўдыязапіс.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The noun for comment differs in each Slavic branch ("комментарий", "коментар",
        /// "каментарый"), so no branch can reuse another's literal.
        /// </summary>
        public static string YouAreAboutToDeleteThisComment
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить комментарий.";
                    case "en":
                        return "You are about to delete this comment.";
                    case "uk":
                        return "Ви збираєтеся видалити коментар.";
                    case "be":
                        return "Вы збіраецеся выдаліць каментарый.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Russian and Ukrainian return the same sentence apart from the verb form, both ending in
        /// "документ", while Belarusian spells the noun "дакумент".
        /// </summary>
        public static string YouAreAboutToDeleteThisDocument
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить документ.";
                    case "en":
                        return "You are about to delete this document.";
                    case "uk":
                        return "Ви збираєтеся видалити документ.";
                    case "be":
                        return "Вы збіраецеся выдаліць дакумент.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Shares the sentence structure of the other deletion prompts, differing only in the
        /// object noun.
        /// </summary>
        public static string YouAreAboutToDeleteThisList
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить список.";
                    case "en":
                        return "You are about to delete this list.";
                    case "uk":
                        return "Ви збираєтеся видалити список.";
                    case "be":
                        return "Вы збіраецеся выдаліць спіс.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Belarusian uses "фотаздымак" where Russian and Ukrainian use "фотографию". WithPhoto and
        /// Long_OpenPhotoError show the same split.
        /// </summary>
        public static string YouAreAboutToDeleteThisPhoto
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить фотографию.";
                    case "en":
                        return "You are about to delete this photo.";
                    case "uk":
                        return "Ви збираєтеся видалити фотографію.";
                    case "be":
                        return "Вы збіраецеся выдаліць фотаздымак.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Slavic word used here for a post is the same noun that ends the audio and video
        /// record words.
        /// </summary>
        public static string YouAreAboutToDeleteThisPost
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить запись.";
                    case "en":
                        return "You are about to delete this post.";
                    case "uk":
                        return "Ви збираєтеся видалити запис.";
                    case "be":
                        return "Вы збіраецеся выдаліць запіс.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The last of the deletion prompts. The Russian and Ukrainian texts say "video record"
        /// rather than a bare "video".
        /// </summary>
        public static string YouAreAboutToDeleteThisVideo
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы собираетесь удалить видеозапись.";
                    case "en":
                        return "You are about to delete this video.";
                    case "uk":
                        return "Ви збираєтеся видалити відеозапис.";
                    case "be":
                        return "Вы збіраецеся выдаліць відэзапіс.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A status phrase with no object. Ukrainian phrases it as "you are a participant" rather
        /// than using a verb.
        /// </summary>
        public static string YouAttend
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы участвуете";
                    case "en":
                        return "You attend";
                    case "uk":
                        return "Ви є учасником";
                    case "be":
                        return "Вы ўдзельнічаеце";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Slavic texts use a past participle meaning subscribed, while the English uses a
        /// present-tense verb.
        /// </summary>
        public static string YouFollow
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы подписаны";
                    case "en":
                        return "You follow";
                    case "uk":
                        return "Ви підписані";
                    case "be":
                        return "Вы падпісаны";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Has no ending punctuation, so text appended after it needs its own separator. Russian
        /// writes lower-case "вас" while Ukrainian capitalises "Вас", and Belarusian uses a verb
        /// phrase.
        /// </summary>
        public static string YouHave
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "У вас";
                    case "en":
                        return "You have";
                    case "uk":
                        return "У Вас";
                    case "be":
                        return "Вы маеце";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Returns the same text for "ru", "uk" and "be", and only the English branch differs.
        /// </summary>
        public static string YourBalance
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Ваш баланс";
                    case "en":
                        return "Your balance";
                    case "uk":
                        return "Ваш баланс";
                    case "be":
                        return "Ваш баланс";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Shares its noun with YouAreAboutToDeleteThisComment in every language, here in the
        /// nominative case.
        /// </summary>
        public static string YourComment
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Ваш комментарий";
                    case "en":
                        return "Your comment";
                    case "uk":
                        return "Ваш коментар";
                    case "be":
                        return "Ваш каментарый";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The Slavic texts say the person is among your friends, a status phrase, while the
        /// English is a plain noun phrase.
        /// </summary>
        public static string YourFriend
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "У Вас в друзьях";
                    case "en":
                        return "Your friend";
                    case "uk":
                        return "У Вас в друзях";
                    case "be":
                        return "У Вас у сябрах";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A short status phrase with no punctuation at the end in any branch.
        /// </summary>
        public static string YouSentRequest
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы отправили заявку";
                    case "en":
                        return "You sent request";
                    case "uk":
                        return "Ви надіслали заявку";
                    case "be":
                        return "Вы даслалі заяўку";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Three rules joined by "\n", each starting with a bullet, so the text spans three lines
        /// wherever newlines are honoured. The 200 MB figure here also appears in
        /// Long_NoMoreThan200MB, and editing one does not change the other.
        /// </summary>
        public static string Long_AudioRules
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "• Файл не должен нарушать авторские и смежные права\n• Максимальный допустимый объем файла – 200 МБ\n• Поддерживается только формат MP3";
                    case "en":
                        return "• File must not violate copyrighting laws and neighbouring rights\n• Maximum file size is 200 MB\n• Only MP3 format is supported";
                    case "uk":
                        return "• Файл не повинен порушувати авторські та суміжні права\n• Максимальний допустимий розмір файлу – 200 MБ\n• Підтримується тільки формат MP3";
                    case "be":
                        return "• Файл не павінен парушаць аўтарскія і сумежныя правы\n• Максімальны дапушчальны аб'ём файла – 200 МБ\n• Падтрымліваецца толькі фармат MP3";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// One sentence in each branch, stating both that the audio was removed and that it cannot
        /// be uploaded, and ending with a period.
        /// </summary>
        public static string Long_AudioWasRemovedByRequest
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Эта аудиозапись была изъята по запросу правообладателя и не может быть загружена.";
                    case "en":
                        return "This audio was removed by request of the rights holder and cannot be uploaded.";
                    case "uk":
                        return "Цей аудіозапис був вилучений за запитом правовласника і не може бути завантажений.";
                    case "be":
                        return "Гэты аўдыязапіс быў зняты па запыце праваўладальніка і не можа быць загружаны.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Two sentences per branch: the error first, then a possible cause.
        /// </summary>
        public static string Long_AuthorizationError
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Ошибка авторизации. Возможно, был изменён пароль.";
                    case "en":
                        return "Authorization error. Password might have been changed.";
                    case "uk":
                        return "Помилка авторизації. Можливо, був змінений пароль.";
                    case "be":
                        return "Памылка аўтарызацыі. Магчыма, быў зменены пароль.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// An instruction that points to where the action is found. The getter itself performs no
        /// action.
        /// </summary>
        public static string Long_BlacklistAdding
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы можете добавить пользователя в чёрный список, открыв меню действий на его странице.";
                    case "en":
                        return "You can add a user to blacklist by opening the actions menu on his page.";
                    case "uk":
                        return "Ви можете додати користувача в чорний список, відкривши меню дій на його сторінці.";
                    case "be":
                        return "Вы можаце дадаць карыстальніка ў чорны спіс, адкрыўшы меню дзеянняў на яго старонцы.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// One sentence per branch, saying the video can only be played in a browser.
        /// </summary>
        public static string Long_BrowserVideo
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Воспроизвести эту видеозапись Вы можете только в браузере.";
                    case "en":
                        return "You can play this video in browser only.";
                    case "uk":
                        return "Відтворити цей відеозапис Ви можете тільки в браузері.";
                    case "be":
                        return "Прайграць гэты відэазапіс Вы можаце толькі ў браўзеры.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// States the outcome in the future tense and asks no question, so any confirmation wording
        /// must come from elsewhere.
        /// </summary>
        public static string Long_CacheClearing
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Все кэшированые аудиозаписи будут удалены из памяти.";
                    case "en":
                        return "All the cached audios will be deleted from memory.";
                    case "uk":
                        return "Всі кешовані аудіозаписи будуть видалені з пам'яті.";
                    case "be":
                        return "Усе кэшыраваныя аўдыязапісы будуць выдалены з памяці.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// One of four password-change messages sharing the Long_ChangingPassword prefix. None of
        /// the four ends with a period.
        /// </summary>
        public static string Long_ChangingPasswordCurrentWrong
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Старый пароль введён неверно";
                    case "en":
                        return "Current password was typed wrong";
                    case "uk":
                        return "Старий пароль введений неправильно";
                    case "be":
                        return "Стары пароль уведзены няправільна";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The generic failure text of the password group. Unlike CurrentWrong, LeastSix and
        /// RepeatedWrong, it gives no cause.
        /// </summary>
        public static string Long_ChangingPasswordError
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не удалось изменить пароль";
                    case "en":
                        return "Password changing failed";
                    case "uk":
                        return "Не вдалося змінити пароль";
                    case "be":
                        return "Не ўдалося змяніць пароль";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The minimum of 6 characters is written into each of the four literals rather than read
        /// from a value. Changing the minimum means editing all four strings.
        /// </summary>
        public static string Long_ChangingPasswordLeastSix
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Новый пароль должен содержать не менее 6 символов";
                    case "en":
                        return "Your password must contain least 6 characters";
                    case "uk":
                        return "Новий пароль повинен містити не менше 6 символів";
                    case "be":
                        return "Новы пароль павінен змяшчаць не менш за 6 сімвалаў";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Says the repeated entry of the new password was wrong. It is the third specific cause in
        /// the password group.
        /// </summary>
        public static string Long_ChangingPasswordRepeatedWrong
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Новый пароль повторён неверно";
                    case "en":
                        return "New password was repeated wrong";
                    case "uk":
                        return "Новий пароль повторений неправильно";
                    case "be":
                        return "Новы пароль паўтораны няправільна";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Points to a list on the left. Long_ForwardMessageHint and Long_ForwardMessagesHint point
        /// to the same place.
        /// </summary>
        public static string Long_ChooseConversation
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Выберите диалог из списка слева, чтобы начать общаться";
                    case "en":
                        return "Choose a conversation from the list on the left to start communicating";
                    case "uk":
                        return "Виберіть діалог зі списку ліворуч, щоб почати спілкуватися";
                    case "be":
                        return "Выберыце дыялог са спіса злева, каб пачаць размову";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Two bullet lines joined by "\n": a 2 GB size limit and a format list that ends with "and
        /// others", so the list is not exhaustive. The same 2 GB figure appears in
        /// Long_NoMoreThan2GB, which speaks only of video.
        /// </summary>
        public static string Long_DocumentRules
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "• Максимальный допустимый объем файла – 2 ГБ\n• Поддерживаются форматы DOC, DOCX, XLS, XLSX, PPT, PPTX, RTF, PDF, PNG, JPG, GIF, PSD, MP3, DJVU, FB2, PS и другие";
                    case "en":
                        return "• Maximum file size is 2 GB\n• Supported formats are DOC, DOCX, XLS, XLSX, PPT, PPTX, RTF, PDF, PNG, JPG, GIF, PSD, MP3, DJVU, FB2, PS, etc.";
                    case "uk":
                        return "• Максимальний допустимий розмір файлу – 2 ГБ\n• Підтримуються формати DOC, DOCX, XLS, XLSX, PPT, PPTX, RTF, PDF, PNG, JPG, GIF, PSD, MP3, DJVU, FB2, PS та інші";
                    case "be":
                        return "• Максімальны дапушчальны аб'ём файла – 2 ГБ\n• Падтрымліваюцца фарматы DOC, DOCX, XLS, XLSX, PPT, PPTX, RTF, PDF, PNG, JPG, GIF, PSD, MP3, DJVU, FB2, PS і іншыя";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// One polite request per branch, tied to a file that is still uploading.
        /// </summary>
        public static string Long_DoNotCloseThisWindow
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Пожалуйста, не закрывайте это окно, пока файл не загрузится.";
                    case "en":
                        return "Please do not close this window while the file is uploading.";
                    case "uk":
                        return "Будь ласка, не закривайте це вікно, поки файл не завантажиться.";
                    case "be":
                        return "Калі ласка, не закрывайце гэтае акно, пакуль файл не загрузіцца.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Singular counterpart of Long_ForwardMessagesHint. Russian puts the purpose first, while
        /// English puts the instruction first.
        /// </summary>
        public static string Long_ForwardMessageHint
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Чтобы переслать сообщение, выберите диалог из списка слева";
                    case "en":
                        return "Choose a conversation from the list on the left to forward message";
                    case "uk":
                        return "Щоб переслати повідомлення, виберіть діалог зі списку ліворуч";
                    case "be":
                        return "Каб пераслаць паведамленне, выберыце дыялог са спіса злева.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The plural version. The Ukrainian text is identical to the singular property's, while
        /// the Russian and Belarusian texts change the noun's ending.
        /// </summary>
        public static string Long_ForwardMessagesHint
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Чтобы переслать сообщения, выберите диалог из списка слева";
                    case "en":
                        return "Choose a conversation from the list on the left to forward messages";
                    case "uk":
                        return "Щоб переслати повідомлення, виберіть діалог зі списку ліворуч";
                    case "be":
                        return "Каб пераслаць паведамленні, выберыце дыялог са спіса злева.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Written in the first person ("my name"), unlike the second-person wording of most other
        /// strings.
        /// </summary>
        public static string Long_GiftHint
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Показывать текст и моё имя только получателю";
                    case "en":
                        return "Show text and my name to recipient only";
                    case "uk":
                        return "Показувати текст і моє ім'я тільки одержувачу";
                    case "be":
                        return "Паказваць тэкст і маё імя толькі атрымальніку";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Three sentences: what traffic encryption prevents, when to enable it, and its speed
        /// cost. This getter only returns text and neither reads nor changes any encryption
        /// setting.
        /// </summary>
        public static string Long_HttpsHint
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "При включенном шифровании трафика злоумышленники не смогут перехватить Ваши данные. Этот режим необходимо включать при использовании ненадёжных каналов связи — например, бесплатных или публичных сетей Wi-Fi. Однако шифрование трафика может существенно замедлять работу приложения, поэтому его стоит использовать только в небезопасных сетях.";
                    case "en":
                        return "With traffic encryption enabled trespassers cannot intercept your data. This mode should be enabled while using unreliable communications channels — e.g., free or public Wi-Fi. However, traffic encryption can significantly slow down your application, that is why it should only be enabled while using insecure networks.";
                    case "uk":
                        return "При включеному шифруванні трафіку зловмисники не зможуть перехопити Ваші дані. Цей режим необхідно вмикати при використанні ненадійних каналів зв'язку — наприклад, безкоштовних або публічних мереж Wi-Fi. Однак шифрування трафіку може істотно сповільнювати роботу додатку, тому його варто використовувати тільки в небезпечних мережах.";
                    case "be":
                        return "Пры ўключаным шыфраванні трафіка злачынцы не змогуць перахапіць Вашы даныя. Гэты рэжым неабходна ўключаць пры выкарыстанні ненадзейных каналаў сувязі — напрыклад, бясплатных або публічных сетак Wi-Fi. Аднак шыфраванне трафіка можа істотна запавольваць працу дадатку, таму яго варта выкарыстоўваць толькі ў небяспечных сетках.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Says the app will close. The getter itself only returns text and closes nothing.
        /// </summary>
        public static string Long_LanguageSwitchingHint
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Для правильного переключения между языками интерфейса приложение сейчас будет автоматически закрыто.";
                    case "en":
                        return "In order to properly change the interface language the app will close automatically.";
                    case "uk":
                        return "Для правильного перемикання між мовами інтерфейсу додаток зараз буде автоматично закрито.";
                    case "be":
                        return "Для правільнага пераключэння паміж мовамі інтэрфэйса дадатак зараз будзе аўтаматычна закрыты.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// One sentence per branch, refusing an executable file.
        /// </summary>
        public static string Long_NoExecutableFile
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы не можете загрузить файл, являющийся исполняемым.";
                    case "en":
                        return "You cannot upload an executable file.";
                    case "uk":
                        return "Ви не можете завантажити файл, який є виконуваним.";
                    case "be":
                        return "Вы не можаце загрузіць файл, які з'яўляецца выканальным.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The limit of 10 attachments per post appears in both the name and the text.
        /// Long_NoMoreThan2 covers comments with a limit of 2.
        /// </summary>
        public static string Long_NoMoreThan10
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы можете прикрепить к одной записи не более 10 вложений.";
                    case "en":
                        return "You can attach no more than 10 attachments to a post.";
                    case "uk":
                        return "Ви можете прикріпити до одного запису не більше 10 вкладень.";
                    case "be":
                        return "Вы можаце прымацаваць да аднаго запісу не больш за 10 улажэнняў.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Belarusian uses "улажэнні", the form that fits 2, while Long_NoMoreThan10 uses
        /// "улажэнняў" for 10. This is the same split as between view2 and view3.
        /// </summary>
        public static string Long_NoMoreThan2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы можете прикрепить к одному комментарию не более 2 вложений.";
                    case "en":
                        return "You cab attach no more that 2 attachments to a comment.";
                    case "uk":
                        return "Ви можете прикріпити до одного коментарю не більше 2 вкладень.";
                    case "be":
                        return "Вы можаце прымацаваць да аднаго каментарыя не больш за 2 улажэнні.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Message for a file over 200 MB, the same figure written into Long_AudioRules.
        /// </summary>
        public static string Long_NoMoreThan200MB
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы не можете загрузить файл, размер которого превышает 200 МБ.";
                    case "en":
                        return "You cannot upload file that is larger than 200 MB.";
                    case "uk":
                        return "Ви не можете завантажити файл, розмір якого перевищує 200 МБ.";
                    case "be":
                        return "Вы не можаце загрузіць файл, памер якога перавышае 200 МБ.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Speaks only of video files, though the same 2 GB figure also appears in
        /// Long_DocumentRules.
        /// </summary>
        public static string Long_NoMoreThan2GB
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Вы не можете загрузить видеозапись, размер которой превышает 2 ГБ.";
                    case "en":
                        return "You cannot upload video file that is larger than 2 GB.";
                    case "uk":
                        return "Ви не можете завантажити відеозапис, розмір якого перевищує 2 ГБ.";
                    case "be":
                        return "Вы не можаце загрузіць відэазапіс, памер якога перавышае 2 ГБ.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// The vote noun inside each Slavic sentence is the genitive plural that vote3 also
        /// returns: "голосов", "голосів", "галасоў".
        /// </summary>
        public static string Long_NoVotes
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "На Вашем счёте недостаточно голосов.";
                    case "en":
                        return "There are not enough votes on your account.";
                    case "uk":
                        return "На Вашому рахунку недостатньо голосів.";
                    case "be":
                        return "На Вашым рахунку недастаткова галасоў.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// First of four open-failure messages that share one pattern: the failure, then possible
        /// deletion as the cause.
        /// </summary>
        public static string Long_OpenDiscussionError
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не удалось открыть это обсуждение. Возможно, оно было удалено.";
                    case "en":
                        return "Opening of this discussion failed. It might have been deleted.";
                    case "uk":
                        return "Не вдалося відкрити це обговорення. Можливо, воно було видалено.";
                    case "be":
                        return "Не ўдалося адкрыць гэтае абмеркаванне. Магчыма, яно было выдалена.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Follows the same pattern. In the Slavic branches the pronoun for the deleted item
        /// follows the noun's gender: feminine "она" for Russian "запись", masculine "він" for
        /// Ukrainian "запис".
        /// </summary>
        public static string Long_OpenPostError
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не удалось открыть эту запись. Возможно, она была удалена.";
                    case "en":
                        return "Opening of this post failed. It might have been deleted. ";
                    case "uk":
                        return "Не вдалося відкрити цей запис. Можливо, він був видалений.";
                    case "be":
                        return "Не ўдалося адкрыць гэты запіс. Магчыма, ён быў выдалены.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Follows the same pattern. Belarusian switches to the masculine "ён" because its noun for
        /// photo is masculine, while Russian and Ukrainian stay feminine.
        /// </summary>
        public static string Long_OpenPhotoError
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не удалось открыть эту фотографию. Возможно, она была удалена.";
                    case "en":
                        return "Opening of this photo failed. It might have been deleted.";
                    case "uk":
                        return "Не вдалося відкрити цю фотографію. Можливо, вона була видалена.";
                    case "be":
                        return "Не ўдалося адкрыць гэты фотаздымак. Магчыма, ён быў выдалены.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Follows the same pattern. The Russian pronoun is feminine to match "видеозапись", while
        /// Ukrainian and Belarusian use the masculine.
        /// </summary>
        public static string Long_OpenVideoError
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Не удалось открыть эту видеозапись. Возможно, она была удалена.";
                    case "en":
                        return "Opening of this video failed. It might have been deleted.";
                    case "uk":
                        return "Не вдалося відкрити цей відеозапис. Можливо, він був видалений.";
                    case "be":
                        return "Не ўдалося адкрыць гэты відэазапіс. Магчыма, ён быў выдалены.";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Two clauses joined by a comma and ending with a period. The text only describes the
        /// access rule and checks nothing.
        /// </summary>
        public static string Long_PrivateCommunity
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru":
                        return "Частное сообщество, доступ только по приглашениям.";
                    case "en":
                        return "Private community, access is by invitations only.";
                    case "uk":
                        return "Приватна спільнота, доступ тільки за запрошеннями.";
                    case "be":
                        return "Прыватная суполка, доступ толькі па запрашэннях.";

                    default:
                        return "";
                }
            }
        }
    }
}

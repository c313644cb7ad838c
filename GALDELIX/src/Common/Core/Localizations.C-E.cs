/*
 * Returns fixed interface text in Russian, English, Ukrainian or Belarusian, chosen by the
 * language code in Common.Core.API.Lang. Every property here works the same way. It reads that
 * code on each get, switches on it against the four codes "ru", "en", "uk" and "be", and returns a
 * string literal. No field is written, so a change to the language code shows up on the next read.
 * A code outside the four yields an empty string, not a fallback to another language. The
 * lowercase members and the members ending in 1, 2, 3, _F or _M return word forms that other text
 * is joined to.
 */
namespace GALDELIX.Common.Core
{
    public sealed partial class Localizations
    {
        /// <summary>
        /// This is a full prompt sentence with no closing period, and
        /// ChooseVideoFileFromYourComputer uses the same frame with only the noun swapped. In ru,
        /// uk and be both capitalise the polite "your" (Вашем, Вашому, Вашым), so edits to one
        /// should keep the other aligned.
        /// </summary>
        public static string ChooseDocumentFileFromYourComputer
        {
            get
            {
                // The switch compares ordinally and is case-sensitive. A value of "RU", "ru-RU" or
                // " en" therefore matches no case and falls to default. Callers must store the
                // bare lowercase two-letter code for a translation to be found.
                switch (Common.Core.API.Lang)
                {
                    // The labels are ISO 639-1 codes: ru Russian, en English, uk Ukrainian, be
                    // Belarusian. Each property in this class handles these four and no others.
                    case "ru":
                        return "Выберите документ на Вашем компьютере";
                    case "en":
                        return "Choose document file from your computer";
                    case "uk":
                        return "Виберіть документ на Вашому комп'ютері";
                    case "be":
                        return "Выберыце дакумент на Вашым камп'ютары";
                    // This branch catches every other code, and also a null Lang, since a C#
                    // string switch matches no constant case for null. The getter therefore
                    // returns a non-null empty string, and text built from it simply shows nothing
                    // for that piece.
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a short action label, unlike the full sentence above. Its ru, uk and be forms
        /// use the infinitive (Выбрать, Вибрати, Выбраць), while ChooseRecipient and ChooseGiftFor
        /// use the polite imperative (Выберите).
        /// </summary>
        public static string ChooseFile
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Выбрать файл";
                    case "en":
                        return "Choose file";
                    case "uk":
                        return "Вибрати файл";
                    case "be":
                        return "Выбраць файл";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The text ends with the preposition "for" (для) and has no trailing space. Whatever is
        /// appended needs its own separator. With Lang "ru", joining a space and a name gives
        /// "Выберите подарок для" plus that name. In ru, uk and be the appended noun must be in the
        /// genitive case to read correctly after для.
        /// </summary>
        public static string ChooseGiftFor
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Выберите подарок для";
                    case "en":
                        return "Choose gift for";
                    case "uk":
                        return "Виберіть подарунок для";
                    case "be":
                        return "Выберыце падарунак для";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be forms use the polite imperative, matching ChooseGiftFor and
        /// ChooseTheAudience. The en form keeps the same imperative as the others.
        /// </summary>
        public static string ChooseRecipient
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Выберите получателя";
                    case "en":
                        return "Choose recipient";
                    case "uk":
                        return "Виберіть одержувача";
                    case "be":
                        return "Выберыце атрымальніка";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// In ru, uk and be this is a noun phrase ("selection of status"), while en is an
        /// imperative. ChooseType follows the same split, so the two read alike side by side in any
        /// language.
        /// </summary>
        public static string ChooseStatus
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Выбор статуса";
                    case "en":
                        return "Choose status";
                    case "uk":
                        return "Вибір статусу";
                    case "be":
                        return "Выбар статусу";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The en text has no article even though the member name does. Callers get "Choose
        /// audience" for en, and this is the text to edit to change it.
        /// </summary>
        public static string ChooseTheAudience
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Выберите аудиторию";
                    case "en":
                        return "Choose audience";
                    case "uk":
                        return "Виберіть аудиторію";
                    case "be":
                        return "Выберыце аўдыторыю";
                    default:
                        return "";
                }
            }
        }

        public static string ChooseType
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Выбор типа";
                    case "en":
                        return "Choose type";
                    case "uk":
                        return "Вибір типу";
                    case "be":
                        return "Выбар тыпу";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Same sentence frame as ChooseDocumentFileFromYourComputer, with the noun for a video
        /// recording (видеозапись, відеозапис, відэазапіс) in place of document.
        /// </summary>
        public static string ChooseVideoFileFromYourComputer
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Выберите видеозапись на Вашем компьютере";
                    case "en":
                        return "Choose video file from your computer";
                    case "uk":
                        return "Виберіть відеозапис на Вашому комп'ютері";
                    case "be":
                        return "Выберыце відэазапіс на Вашым камп'ютары";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a single capitalised noun, like Country further down. Both read as field labels,
        /// with no colon or trailing space added here.
        /// </summary>
        public static string City
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Город";
                    case "en":
                        return "City";
                    case "uk":
                        return "Місто";
                    case "be":
                        return "Горад";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be fold "audio cache" into one compound word (аудиокэш, аудіокеш, аўдыякэш),
        /// so the translations have one word fewer than en.
        /// </summary>
        public static string ClearAudiosCaching
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Очистить аудиокэш";
                    case "en":
                        return "Clear audios caching";
                    case "uk":
                        return "Очистити аудіокеш";
                    case "be":
                        return "Ачысціць аўдыякэш";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be say "reset the selection" (Сбросить, Скинути, Скінуць), which fits a
        /// control that deselects items.
        /// </summary>
        public static string ClearSelection
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Сбросить выделение";
                    case "en":
                        return "Clear selection";
                    case "uk":
                        return "Скинути виділення";
                    case "be":
                        return "Скінуць вылучэнне";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The verb is in the infinitive in ru, uk and be, like the other short action labels such
        /// as Delete and Edit.
        /// </summary>
        public static string Close
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Закрыть";
                    case "en":
                        return "Close";
                    case "uk":
                        return "Закрити";
                    case "be":
                        return "Закрыць";
                    default:
                        return "";
                }
            }
        }

        public static string Collegues
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Коллеги";
                    case "en":
                        return "Collegues";
                    case "uk":
                        return "Колеги";
                    case "be":
                        return "Калегі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the noun. CreateComment returns the same en text, "Comment", but a verb in ru,
        /// uk and be (Комментировать). Pick between the two by meaning, because with Lang "en" they
        /// cannot be told apart.
        /// </summary>
        public static string Comment
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Комментарий";
                    case "en":
                        return "Comment";
                    case "uk":
                        return "Коментар";
                    case "be":
                        return "Каментарый";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This and comment2 and comment3 hold the three count forms of the noun, chosen by number
        /// in ru, uk and be. The ru pattern is 1 комментарий, 3 комментария, 5 комментариев. For
        /// 21, 22 and 25 it repeats by the last digit, while 11 to 14 take the third form. With
        /// Lang "en" this first form is the singular "comment".
        /// </summary>
        public static string comment1
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "комментарий";
                    case "en":
                        return "comment";
                    case "uk":
                        return "коментар";
                    case "be":
                        return "каментарый";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The second count form, for numbers ending in 2, 3 or 4 other than 12 to 14 in ru: 2
        /// комментария, 24 комментария. In en it equals comment3, "comments", so an English caller
        /// gets the plural whether it picks form 2 or 3.
        /// </summary>
        public static string comment2
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "комментария";
                    case "en":
                        return "comments";
                    case "uk":
                        return "коментарі";
                    case "be":
                        return "каментарыі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The third count form, for 0, 5 to 20 and numbers ending in 0 or 5 to 9 in ru: 0
        /// комментариев, 11 комментариев, 25 комментариев. The uk and be texts (коментарів,
        /// каментарыяў) are the matching genitive plurals.
        /// </summary>
        public static string comment3
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "комментариев";
                    case "en":
                        return "comments";
                    case "uk":
                        return "коментарів";
                    case "be":
                        return "каментарыяў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the capitalised plural used alone as a heading, distinct from the lowercase
        /// count forms comment2 and comment3, which follow a number.
        /// </summary>
        public static string Comments
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Комментарии";
                    case "en":
                        return "Comments";
                    case "uk":
                        return "Коментарі";
                    case "be":
                        return "Каментарыі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// In ru, uk and be the post is named with запись or запис, the same noun DeletePost uses.
        /// Changing the wording for "post" means editing both.
        /// </summary>
        public static string CommentToPost
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Комментарий к записи";
                    case "en":
                        return "Comment to post";
                    case "uk":
                        return "Коментар до запису";
                    case "be":
                        return "Каментарый да запісу";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be give a plural adjective (Коммунистические, Комуністичні, Камуністычныя),
        /// so the text agrees with a plural noun rather than standing as a noun itself.
        /// Conservative has the same plural form.
        /// </summary>
        public static string Communist
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Коммунистические";
                    case "en":
                        return "Communist";
                    case "uk":
                        return "Комуністичні";
                    case "be":
                        return "Камуністычныя";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the plural heading. In be the word for community is суполка, used consistently
        /// across the community members in this class.
        /// </summary>
        public static string Communities
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Сообщества";
                    case "en":
                        return "Communities";
                    case "uk":
                        return "Спільноти";
                    case "be":
                        return "Суполкі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be forms place the community noun after "into" (в, ў), in the accusative
        /// plural.
        /// </summary>
        public static string CommunitiesInvitations
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Приглашения в сообщества";
                    case "en":
                        return "Communities invitations";
                    case "uk":
                        return "Запрошення в спільноти";
                    case "be":
                        return "Запрашэнні ў суполкі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be forms use the genitive plural after "search" (сообществ, спільнот,
        /// суполак). That is the same word form community3 returns.
        /// </summary>
        public static string CommunitiesSearch
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Поиск сообществ";
                    case "en":
                        return "Communities search";
                    case "uk":
                        return "Пошук спільнот";
                    case "be":
                        return "Пошук суполак";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The first count form of the noun for community; community2 and community3 follow. ru: 1
        /// сообщество, 2 сообщества, 5 сообществ. In en this is the singular "community".
        /// </summary>
        public static string community1
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "сообщество";
                    case "en":
                        return "community";
                    case "uk":
                        return "спільнота";
                    case "be":
                        return "суполка";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The second count form. In ru it has the same spelling as the Communities heading,
        /// сообщества, but stays lowercase here for use after a number. For example, with 3 and
        /// Lang "ru" it gives 3 сообщества.
        /// </summary>
        public static string community2
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "сообщества";
                    case "en":
                        return "communities";
                    case "uk":
                        return "спільноти";
                    case "be":
                        return "суполкі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The third count form; in en it equals community2, "communities". For example, with 7 and
        /// Lang "uk" it gives 7 спільнот.
        /// </summary>
        public static string community3
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "сообществ";
                    case "en":
                        return "communities";
                    case "uk":
                        return "спільнот";
                    case "be":
                        return "суполак";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be texts put the community noun in the genitive singular after "members"
        /// (сообщества, спільноти, суполкі).
        /// </summary>
        public static string CommunityMembers
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Участники сообщества";
                    case "en":
                        return "Community members";
                    case "uk":
                        return "Учасники спільноти";
                    case "be":
                        return "Удзельнікі суполкі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This text starts lowercase and has no final period, so it reads as the second half of a
        /// sentence that other text precedes. The ru and be forms agree with a feminine or
        /// masculine noun for photo (фотография, фотаздымак) respectively.
        /// </summary>
        public static string communityPhotoWasUpdated
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "обновлена фотография сообщества";
                    case "en":
                        return "community photo was updated";
                    case "uk":
                        return "оновлена \u200B\u200Bфотографія спільноти";
                    case "be":
                        return "абноўлены фотаздымак суполкі";
                    default:
                        return "";
                }
            }
        }

        public static string CommunityType
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Тип сообщества";
                    case "en":
                        return "Сommunity type";
                    case "uk":
                        return "Тип спільноти";
                    case "be":
                        return "Тып суполкі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Unlike most labels here, each of the four texts is a complete sentence that ends in a
        /// period. Appending more text needs a leading space.
        /// </summary>
        public static string CommunityWasBlockedByAdministration
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Сообщество заблокировано администрацией.";
                    case "en":
                        return "Community was blocked by administration.";
                    case "uk":
                        return "Спільнота заблокована адміністрацією.";
                    case "be":
                        return "Суполка заблакавана адміністрацыяй.";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be texts mean "place of work" (Место работы), a wider phrase than the en
        /// "Company". EducationalInstitution follows the same "place of" pattern for study.
        /// </summary>
        public static string Company
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Место работы";
                    case "en":
                        return "Company";
                    case "uk":
                        return "Місце роботи";
                    case "be":
                        return "Месца працы";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be use the neuter singular adjective form (-ое, -е, -ае), unlike the plural
        /// forms of Communist and Conservative.
        /// </summary>
        public static string Compromisable
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Компромиссное";
                    case "en":
                        return "Compromisable";
                    case "uk":
                        return "Компромісне";
                    case "be":
                        return "Кампраміснае";
                    default:
                        return "";
                }
            }
        }

        public static string Confirm
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Продолжить";
                    case "en":
                        return "Confirm";
                    case "uk":
                        return "Продовжити";
                    case "be":
                        return "Працягнуць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the plural adjective form in ru, uk and be, matching Communist.
        /// </summary>
        public static string Conservative
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Консервативные";
                    case "en":
                        return "Conservative";
                    case "uk":
                        return "Консервативні";
                    case "be":
                        return "Кансерватыўныя";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a plural noun heading. In ru and be it is spelled Контакты or Кантакты, and uk
        /// uses the -и ending.
        /// </summary>
        public static string Contacts
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Контакты";
                    case "en":
                        return "Contacts";
                    case "uk":
                        return "Контакти";
                    case "be":
                        return "Кантакты";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This uses беседа, бесіда and гутарка for "conversation", the same nouns as
        /// ConversationName and CreateConversation. Conversations and DeleteConversation use диалог
        /// instead.
        /// </summary>
        public static string ConversationCreator
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Создатель беседы";
                    case "en":
                        return "Conversation creator";
                    case "uk":
                        return "Творець бесіди";
                    case "be":
                        return "Стваральнік гутаркі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Here ru, uk and be say "dialog" (Диалог, Діалог, Дыялог). The participle is masculine to
        /// agree with that noun.
        /// </summary>
        public static string ConversationIsNotSelected
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Диалог не выбран";
                    case "en":
                        return "Conversation is not selected";
                    case "uk":
                        return "Діалог не обраний";
                    case "be":
                        return "Дыялог не выбраны";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This shares its noun with EditConversationName and EnterChatName (беседы, бесіди,
        /// гутаркі), so renaming the term in one language touches all three.
        /// </summary>
        public static string ConversationName
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Название беседы";
                    case "en":
                        return "Conversation name";
                    case "uk":
                        return "Назва бесіди";
                    case "be":
                        return "Назва гутаркі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This plural heading uses the "dialog" noun in ru, uk and be, like ConversationsSearch,
        /// which puts it in the genitive plural (диалогов, діалогів, дыялогаў).
        /// </summary>
        public static string Conversations
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Диалоги";
                    case "en":
                        return "Conversations";
                    case "uk":
                        return "Діалоги";
                    case "be":
                        return "Дыялогі";
                    default:
                        return "";
                }
            }
        }

        public static string ConversationsSearch
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Поиск диалогов";
                    case "en":
                        return "Conversations search";
                    case "uk":
                        return "Пошук діалогів";
                    case "be":
                        return "Пошук дыялогаў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a plain plural noun. In be it is spelled Копіі.
        /// </summary>
        public static string Copies
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Копии";
                    case "en":
                        return "Copies";
                    case "uk":
                        return "Копії";
                    case "be":
                        return "Копіі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru and be use the perfective infinitive (Скопировать, Скапіраваць), while uk uses
        /// Копіювати. CopyText pairs with this and uses the same verbs.
        /// </summary>
        public static string CopyLink
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Скопировать ссылку";
                    case "en":
                        return "Copy link";
                    case "uk":
                        return "Копіювати посилання";
                    case "be":
                        return "Скапіраваць спасылку";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This uses the same verbs as CopyLink, with the noun for text in place of link.
        /// </summary>
        public static string CopyText
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Скопировать текст";
                    case "en":
                        return "Copy text";
                    case "uk":
                        return "Копіювати текст";
                    case "be":
                        return "Скапіраваць тэкст";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a one-word label like City, with no punctuation.
        /// </summary>
        public static string Country
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Страна";
                    case "en":
                        return "Country";
                    case "uk":
                        return "Країна";
                    case "be":
                        return "Краіна";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Each text joins two nouns with "and" (и, і).
        /// </summary>
        public static string CourageAndPersistence
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Смелость и упорство";
                    case "en":
                        return "Courage and persistence";
                    case "uk":
                        return "Сміливість і завзятість";
                    case "be":
                        return "Смеласць і ўпартасць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the perfective infinitive in ru, uk and be. CreateList and CreateConversation
        /// follow the same pattern.
        /// </summary>
        public static string CreateAlbum
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Создать альбом";
                    case "en":
                        return "Create album";
                    case "uk":
                        return "Створити альбом";
                    case "be":
                        return "Стварыць альбом";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be texts are the verb "to comment". See Comment for the noun, which has
        /// the same en text.
        /// </summary>
        public static string CreateComment
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Комментировать";
                    case "en":
                        return "Comment";
                    case "uk":
                        return "Коментувати";
                    case "be":
                        return "Каментаваць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This uses the беседа group of nouns, like ConversationCreator.
        /// </summary>
        public static string CreateConversation
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Создать беседу";
                    case "en":
                        return "Create conversation";
                    case "uk":
                        return "Створити бесіду";
                    case "be":
                        return "Стварыць гутарку";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The noun for list is список or спіс. DeleteList uses the same noun.
        /// </summary>
        public static string CreateList
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Создать список";
                    case "en":
                        return "Create list";
                    case "uk":
                        return "Створити список";
                    case "be":
                        return "Стварыць спіс";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The _F and _M variants differ only by the past-tense verb ending that marks the actor's
        /// gender in ru, uk and be: создала versus создал. In en both return "created the
        /// conversation", so only the gender choice in the other three languages changes the
        /// output. The text is lowercase, which suits placement after other text.
        /// </summary>
        public static string createTheConversation_F
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "создала беседу";
                    case "en":
                        return "created the conversation";
                    case "uk":
                        return "створила бесіду";
                    case "be":
                        return "стварыла гутарку";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the masculine counterpart of createTheConversation_F (создал, створив, стварыў).
        /// Keep both in step when editing the en text, which is identical in the two.
        /// </summary>
        public static string createTheConversation_M
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "создал беседу";
                    case "en":
                        return "created the conversation";
                    case "uk":
                        return "створив бесіду";
                    case "be":
                        return "стварыў гутарку";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be say "old password" (Старый, Старий, Стары) as the label for the password
        /// being replaced.
        /// </summary>
        public static string CurrentPassword
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Старый пароль";
                    case "en":
                        return "Current password";
                    case "uk":
                        return "Старий пароль";
                    case "be":
                        return "Стары пароль";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a one-word status label; DatingWith is the variant that expects a name after it.
        /// </summary>
        public static string Dating
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Встречается";
                    case "en":
                        return "Dating";
                    case "uk":
                        return "Зустрічається";
                    case "be":
                        return "Сустракацца";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be texts end with the preposition "with" (с, з) and no trailing space, so
        /// text appended after them needs its own separator. In ru the following noun must be in
        /// the instrumental case.
        /// </summary>
        public static string DatingWith
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Встречается с";
                    case "en":
                        return "Dating";
                    case "uk":
                        return "Зустрічається з";
                    case "be":
                        return "Сустракаецца з";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is an infinitive action label in ru, uk and be, like Delete and Edit.
        /// </summary>
        public static string Decline
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Отклонить";
                    case "en":
                        return "Decline";
                    case "uk":
                        return "Відхилити";
                    case "be":
                        return "Адхіліць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The single-word form; the Delete* members below add a noun after the same verb in each
        /// language.
        /// </summary>
        public static string Delete
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить";
                    case "en":
                        return "Delete";
                    case "uk":
                        return "Видалити";
                    case "be":
                        return "Выдаліць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the verb from Delete followed by the album noun, which has the same spelling in
        /// all four languages.
        /// </summary>
        public static string DeleteAlbum
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить альбом";
                    case "en":
                        return "Delete album";
                    case "uk":
                        return "Видалити альбом";
                    case "be":
                        return "Выдаліць альбом";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be nouns are the compound "audio recording" (аудиозапись, аудіозапис,
        /// аўдыязапіс), the same nouns as EditAudio.
        /// </summary>
        public static string DeleteAudio
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить аудиозапись";
                    case "en":
                        return "Delete audio";
                    case "uk":
                        return "Видалити аудіозапис";
                    case "be":
                        return "Выдаліць аўдыязапіс";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The ru, uk and be texts use the accusative of the noun from Comment, which has the same
        /// spelling as the nominative.
        /// </summary>
        public static string DeleteComment
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить комментарий";
                    case "en":
                        return "Delete comment";
                    case "uk":
                        return "Видалити коментар";
                    case "be":
                        return "Выдаліць каментарый";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This uses the "dialog" noun, not беседа, matching Conversations.
        /// </summary>
        public static string DeleteConversation
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить диалог";
                    case "en":
                        return "Delete conversation";
                    case "uk":
                        return "Видалити діалог";
                    case "be":
                        return "Выдаліць дыялог";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the feminine-verb form (удалила, видалила, выдаліла), with the masculine form in
        /// deleteConversationCover_M. The en text is the same in both, and the ru, uk and be texts
        /// name the cover as a photo (фотографию, фотаздымак).
        /// </summary>
        public static string deleteConversationCover_F
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "удалила фотографию беседы";
                    case "en":
                        return "deleted conversation cover";
                    case "uk":
                        return "видалила фотографію бесіди";
                    case "be":
                        return "выдаліла фотаздымак гутаркі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the masculine counterpart of deleteConversationCover_F, identical to it in en.
        /// </summary>
        public static string deleteConversationCover_M
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "удалил фотографию беседы";
                    case "en":
                        return "deleted conversation cover";
                    case "uk":
                        return "видалив фотографію бесіди";
                    case "be":
                        return "выдаліў фотаздымак гутаркі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be return the same text as DeletePhoto ("delete photo"), while en differs
        /// (cover versus photo). Edit the two separately if their meanings diverge.
        /// </summary>
        public static string DeleteCover
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить фотографию";
                    case "en":
                        return "Delete cover";
                    case "uk":
                        return "Видалити фотографію";
                    case "be":
                        return "Выдаліць фотаздымак";
                    default:
                        return "";
                }
            }
        }

        public static string DeleteDocument
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить документ";
                    case "en":
                        return "Delete document";
                    case "uk":
                        return "Видалити документ";
                    case "be":
                        return "Выдаліць дакумент";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Unlike createTheConversation_F, this gendered pair also differs in en ("her" versus
        /// "his"), so all four languages depend on the gender chosen. The text ends before the
        /// words it refers to and has no trailing space or colon. Appended text needs its own
        /// separator.
        /// </summary>
        public static string deletedPageWithTheseWords_F
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "удалила страницу со словами";
                    case "en":
                        return "deleted her page with these words";
                    case "uk":
                        return "видалила сторінку зі словами";
                    case "be":
                        return "выдаліла старонку са словамі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the masculine counterpart, with "his" in en and the masculine past tense in ru,
        /// uk and be.
        /// </summary>
        public static string deletedPageWithTheseWords_M
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "удалил страницу со словами";
                    case "en":
                        return "deleted his page with these words";
                    case "uk":
                        return "видалив сторінку зі словами";
                    case "be":
                        return "выдаліў старонку са словамі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This pairs with CreateList, reusing its noun.
        /// </summary>
        public static string DeleteList
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить список";
                    case "en":
                        return "Delete list";
                    case "uk":
                        return "Видалити список";
                    case "be":
                        return "Выдаліць спіс";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Singular form. In uk it matches DeleteMessages exactly, because повідомлення has the
        /// same spelling in the singular and the plural.
        /// </summary>
        public static string DeleteMessage
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить сообщение";
                    case "en":
                        return "Delete message";
                    case "uk":
                        return "Видалити повідомлення";
                    case "be":
                        return "Выдаліць паведамленне";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the plural counterpart of DeleteMessage. ru and be change the noun ending
        /// (сообщения, паведамленні), while uk does not.
        /// </summary>
        public static string DeleteMessages
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить сообщения";
                    case "en":
                        return "Delete messages";
                    case "uk":
                        return "Видалити повідомлення";
                    case "be":
                        return "Выдаліць паведамленні";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// See DeleteCover, which returns the same ru, uk and be text.
        /// </summary>
        public static string DeletePhoto
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить фотографию";
                    case "en":
                        return "Delete photo";
                    case "uk":
                        return "Видалити фотографію";
                    case "be":
                        return "Выдаліць фотаздымак";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This uses запись or запис for "post", matching CommentToPost.
        /// </summary>
        public static string DeletePost
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить запись";
                    case "en":
                        return "Delete post";
                    case "uk":
                        return "Видалити запис";
                    case "be":
                        return "Выдаліць запіс";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Same noun as ChooseVideoFileFromYourComputer and EditVideo, in the accusative form,
        /// which is spelled like the nominative.
        /// </summary>
        public static string DeleteVideo
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Удалить видеозапись";
                    case "en":
                        return "Delete video";
                    case "uk":
                        return "Видалити відеозапис";
                    case "be":
                        return "Выдаліць відэазапіс";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a single-noun field label.
        /// </summary>
        public static string Description
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Описание";
                    case "en":
                        return "Description";
                    case "uk":
                        return "Опис";
                    case "be":
                        return "Апісанне";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a plural noun heading.
        /// </summary>
        public static string Developers
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Разработчики";
                    case "en":
                        return "Developers";
                    case "uk":
                        return "Розробники";
                    case "be":
                        return "Распрацоўнікі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The adjective is plural to agree with the noun for stickers.
        /// </summary>
        public static string DisabledStickers
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Отключенные стикеры";
                    case "en":
                        return "Disabled stickers";
                    case "uk":
                        return "Відключені стікери";
                    case "be":
                        return "Адключаныя стыкеры";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be put the community noun in the locative after "in" (в, ў): сообществе,
        /// спільноті, суполцы.
        /// </summary>
        public static string DiscussionInCommunity
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Обсуждение в сообществе";
                    case "en":
                        return "Discussion in community";
                    case "uk":
                        return "Обговорення в спільноті";
                    case "be":
                        return "Абмеркаванне ў суполцы";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// In uk the plural is spelled like the singular (Обговорення), so it reads the same as the
        /// start of DiscussionInCommunity.
        /// </summary>
        public static string Discussions
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Обсуждения";
                    case "en":
                        return "Discussions";
                    case "uk":
                        return "Обговорення";
                    case "be":
                        return "Абмеркаванні";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the capitalised heading form. document1 returns the same word in lowercase.
        /// </summary>
        public static string Document
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Документ";
                    case "en":
                        return "Document";
                    case "uk":
                        return "Документ";
                    case "be":
                        return "Дакумент";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the first count form, for 1, 21 and 31 in ru: 1 документ. Documents is the
        /// capitalised plural heading.
        /// </summary>
        public static string document1
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "документ";
                    case "en":
                        return "document";
                    case "uk":
                        return "документ";
                    case "be":
                        return "дакумент";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the second count form: 2 документа in ru, 3 документи in uk. In en it equals
        /// document3.
        /// </summary>
        public static string document2
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "документа";
                    case "en":
                        return "documents";
                    case "uk":
                        return "документи";
                    case "be":
                        return "дакументы";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The third count form: 5 документов in ru, 11 документів in uk, 0 дакументаў in be.
        /// </summary>
        public static string document3
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "документов";
                    case "en":
                        return "documents";
                    case "uk":
                        return "документів";
                    case "be":
                        return "дакументаў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This plural heading matches document2 in uk and be apart from the capital letter.
        /// </summary>
        public static string Documents
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Документы";
                    case "en":
                        return "Documents";
                    case "uk":
                        return "Документи";
                    case "be":
                        return "Дакументы";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Each of the four texts is a negated verb, like DoNotDisturb and DoNotShowInSearch, which
        /// share the same "do not" opening (Не).
        /// </summary>
        public static string DoNotBroadcast
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Не транслировать";
                    case "en":
                        return "Do not broadcast";
                    case "uk":
                        return "Не транслювати";
                    case "be":
                        return "Не трансліраваць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a negated verb; the uk and be texts use the same root (турбувати, турбаваць).
        /// </summary>
        public static string DoNotDisturb
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Не беспокоить";
                    case "en":
                        return "Do not disturb";
                    case "uk":
                        return "Не турбувати";
                    case "be":
                        return "Не турбаваць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be say "do not output during search" (Не выводить при поиске), which covers
        /// hiding from search results.
        /// </summary>
        public static string DoNotShowInSearch
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Не выводить при поиске";
                    case "en":
                        return "Do not show in search";
                    case "uk":
                        return "Не виводити при пошуку";
                    case "be":
                        return "Не выводзіць пры пошуку";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// In ru, uk and be the text reads "download the original", without a separate word for
        /// "file".
        /// </summary>
        public static string DownloadOriginalFile
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Загрузить оригинал";
                    case "en":
                        return "Download original file";
                    case "uk":
                        return "Завантажити оригінал";
                    case "be":
                        return "Загрузіць арыгінал";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a noun phrase with the subject in the genitive plural (наркотиков, наркотиків,
        /// наркотыкаў).
        /// </summary>
        public static string DrugsAdvocacy
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Пропаганда наркотиков";
                    case "en":
                        return "Drug advocacy";
                    case "uk":
                        return "Пропаганда наркотиків";
                    case "be":
                        return "Прапаганда наркотыкаў";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a single-noun label. EndTime is the other time label in this class.
        /// </summary>
        public static string Duration
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Длительность";
                    case "en":
                        return "Duration";
                    case "uk":
                        return "Тривалість";
                    case "be":
                        return "Працягласць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be use "change" (Изменить, Змінити, Змяніць), and every Edit* member below
        /// starts with that same verb.
        /// </summary>
        public static string Edit
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Изменить";
                    case "en":
                        return "Edit";
                    case "uk":
                        return "Змінити";
                    case "be":
                        return "Змяніць";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Compare with EditingAlbum, which is the noun "change of album" in ru, uk and be rather
        /// than this imperative.
        /// </summary>
        public static string EditAlbum
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Изменить альбом";
                    case "en":
                        return "Edit album";
                    case "uk":
                        return "Змінити альбом";
                    case "be":
                        return "Змяніць альбом";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This uses the audio noun from DeleteAudio with the verb from Edit.
        /// </summary>
        public static string EditAudio
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Изменить аудиозапись";
                    case "en":
                        return "Edit audio";
                    case "uk":
                        return "Змінити аудіозапис";
                    case "be":
                        return "Змяніць аўдыязапіс";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The object is in the accusative (название, назву), unlike the nominative in
        /// ConversationName.
        /// </summary>
        public static string EditConversationName
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Изменить название беседы";
                    case "en":
                        return "Edit conversation name";
                    case "uk":
                        return "Змінити назву бесіди";
                    case "be":
                        return "Змяніць назву гутаркі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a noun phrase in ru, uk and be, with the album noun in the genitive (альбома,
        /// альбому).
        /// </summary>
        public static string EditingAlbum
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Изменение альбома";
                    case "en":
                        return "Editing album";
                    case "uk":
                        return "Зміна альбому";
                    case "be":
                        return "Змяненне альбома";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This uses the same verb as Edit, with the photo noun in the accusative.
        /// </summary>
        public static string EditPhoto
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Изменить фотографию";
                    case "en":
                        return "Edit photo";
                    case "uk":
                        return "Змінити фотографії";
                    case "be":
                        return "Змяніць фотаздымак";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be say only "change status", without the extra "message" that en carries.
        /// </summary>
        public static string EditStatusMessage
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Изменить статус";
                    case "en":
                        return "Edit status message";
                    case "uk":
                        return "Змінити статус";
                    case "be":
                        return "Змяніць статус";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This uses the video noun from EditVideo's siblings, DeleteVideo and
        /// ChooseVideoFileFromYourComputer.
        /// </summary>
        public static string EditVideo
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Изменить видеозапись";
                    case "en":
                        return "Edit video";
                    case "uk":
                        return "Змінити відеозапис";
                    case "be":
                        return "Змяніць відэазапіс";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// ru, uk and be read "place of study". This pairs with Company's "place of work".
        /// </summary>
        public static string EducationalInstitution
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Место учёбы";
                    case "en":
                        return "Educational institution";
                    case "uk":
                        return "Місце навчання";
                    case "be":
                        return "Месца навучання";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is a single noun meaning "ending" or "end" in ru, uk and be. It is the counterpart
        /// label to Duration.
        /// </summary>
        public static string EndTime
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Окончание";
                    case "en":
                        return "End time";
                    case "uk":
                        return "Кінець";
                    case "be":
                        return "Заканчэнне";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the feminine form of the adjective in ru, uk and be, with Engaged_M as the
        /// masculine form. The en text is the same in both. EngagedTo_F is the variant that takes a
        /// name after it.
        /// </summary>
        public static string Engaged_F
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Помолвлена";
                    case "en":
                        return "Engaged";
                    case "uk":
                        return "Заручена";
                    case "be":
                        return "Заручаная";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the masculine counterpart of Engaged_F. The two are identical in en.
        /// </summary>
        public static string Engaged_M
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Помолвлен";
                    case "en":
                        return "Engaged";
                    case "uk":
                        return "Заручений";
                    case "be":
                        return "Заручаны";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The text ends with "to" or "with" (с, з) and no trailing space, so appended text needs
        /// its own separator. This is the feminine form, and the en text matches EngagedTo_M.
        /// </summary>
        public static string EngagedTo_F
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Помолвлена с";
                    case "en":
                        return "Engaged to";
                    case "uk":
                        return "Заручена з";
                    case "be":
                        return "Заручана з";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the masculine counterpart of EngagedTo_F; the same preposition rule applies.
        /// </summary>
        public static string EngagedTo_M
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Помолвлен с";
                    case "en":
                        return "Engaged to";
                    case "uk":
                        return "Заручений з";
                    case "be":
                        return "Заручаны з";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is an input prompt. It shares its object noun with ConversationName and
        /// EditConversationName.
        /// </summary>
        public static string EnterChatName
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Введите название беседы";
                    case "en":
                        return "Type conversation title";
                    case "uk":
                        return "Введіть назву бесiди";
                    case "be":
                        return "Увядзіце назву гутаркі";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Two nouns are joined by "and" (и, та, і); the uk text uses та, not і.
        /// </summary>
        public static string EntertainmentAndLeisure
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Развлечения и отдых";
                    case "en":
                        return "Entertainment and leisure";
                    case "uk":
                        return "Розваги та відпочинок";
                    case "be":
                        return "Забавы і адпачынак";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The uk and be texts call the app a "додаток" or "дадатак". Its position among the E
        /// members does not affect lookup, since each property is found by name.
        /// </summary>
        public static string RateTheApp
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Оценить приложение";
                    case "en":
                        return "Rate the app";
                    case "uk":
                        return "Оцінити додаток";
                    case "be":
                        return "Ацаніць дадатак";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the singular noun. Events returns its plural in each language.
        /// </summary>
        public static string Event
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Мероприятие";
                    case "en":
                        return "Event";
                    case "uk":
                        return "Захід";
                    case "be":
                        return "Мерапрыемства";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is the plural of Event. In uk it changes Захід to Заходи, which is a different stem
        /// ending from the singular.
        /// </summary>
        public static string Events
        {
            get
            {
                switch (Common.Core.API.Lang)
                {
                    case "ru":
                        return "Мероприятия";
                    case "en":
                        return "Events";
                    case "uk":
                        return "Заходи";
                    case "be":
                        return "Мерапрыемствы";
                    default:
                        return "";
                }
            }
        }
    }
}

/*
 * Supplies the interface text for keys from ofCommunity to SendGift in four languages, as static
 * read-only properties. Each getter reads API.Lang when it is called and switches on it. The codes
 * "ru", "en", "uk" and "be" each map to a fixed literal. Any other value, including null or a
 * differently cased code such as "EN", falls to the default branch and yields an empty string.
 * Nothing is cached, so a change to API.Lang shows up on the next read of any property, and no
 * call order between setting the language and reading text is required.
 */
namespace GALDELIX.Common.Core
{
    public sealed partial class Localizations
    {
        /// <summary>
        /// Lowercase fragment with no leading or trailing space, so it is meant to follow other
        /// text. In Russian, Ukrainian and Belarusian it is the genitive of "community" and needs
        /// no preposition, while English needs an explicit "of". Code that joins it to a preceding
        /// word has to supply the space itself.
        /// </summary>
        public static string ofCommunity
        {
            get
            {
                // The switch compares the code with ordinal, case-sensitive string equality. "ru"
                // matches but "ru-RU" or "Ru" does not. A null code matches no label and goes to
                // default instead of throwing.
                switch (API.Lang)
                {
                    // The Cyrillic literals in this file depend on the source being stored in a
                    // Unicode encoding. Re-saving it in a single-byte code page would corrupt
                    // every non-English string.
                    case "ru": return "сообщества";
                    case "en": return "of community";
                    case "uk": return "спільноти";
                    case "be": return "суполкі";
                    // An empty result joined into a larger phrase makes that word disappear
                    // quietly rather than raising an error. For example, "5" + " " + fragment
                    // yields "5 " with nothing after it.
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Paired with On. The Slavic entries are neuter past participles meaning "switched off",
        /// so they describe a state rather than give a command. Edit the two together so a toggle
        /// shows matching wording.
        /// </summary>
        public static string Off
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Выключено";
                    case "en": return "Off";
                    case "uk": return "Вимкнено";
                    case "be": return "Адключана";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Capitalized noun phrase with no trailing period. It differs in format from the
        /// full-sentence entries such as PageWasBlockedByAdministration, which carry their own
        /// period.
        /// </summary>
        public static string OffensiveBehavior
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Оскорбительное поведение";
                    case "en": return "Offensive behavior";
                    case "uk": return "Образлива поведінка";
                    case "be": return "Абразлівыя паводзіны";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Capitalized standalone label, unlike the lowercase ofCommunity fragment. Callers refer
        /// only to the property name, so translations can change without touching any caller.
        /// </summary>
        public static string OfficialCommunity
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Официальное сообщество";
                    case "en": return "Official community";
                    case "uk": return "Офіційна спільнота";
                    case "be": return "Афіцыйная суполка";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Counterpart of Off. In Russian the pair reads "Включено"/"Выключено", so a change to one
        /// form's wording usually needs the matching change in the other.
        /// </summary>
        public static string On
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Включено";
                    case "en": return "On";
                    case "uk": return "Увімкнено";
                    case "be": return "Уключана";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Russian and Ukrainian happen to share the literal "Онлайн", while Belarusian uses a
        /// phrase meaning "in the network". Each case has its own return, so editing one language
        /// leaves the others untouched.
        /// </summary>
        public static string Online
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Онлайн";
                    case "en": return "Online";
                    case "uk": return "Онлайн";
                    case "be": return "У сетцы";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Longer than Online: each Slavic version spells out "now in the network" as a three-word
        /// phrase.
        /// </summary>
        public static string OnlineNow
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Сейчас в сети";
                    case "en": return "Online now";
                    case "uk": return "Зараз у мережі";
                    case "be": return "Зараз у сетцы";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Short label; every language puts "only" first, matching the English order.
        /// </summary>
        public static string OnlyMe
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Только я";
                    case "en": return "Only me";
                    case "uk": return "Тільки я";
                    case "be": return "Толькі я";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Lowercase fragment with no surrounding spaces, so a caller building a sentence has to
        /// add separators. The capitalized "Вашей", "Вашій" and "Вашай" are the polite form of
        /// "your" and should stay capitalized when edited.
        /// </summary>
        public static string onYourWall
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "на Вашей стене";
                    case "en": return "on your wall";
                    case "uk": return "на Вашій стіні";
                    case "be": return "на Вашай сцяне";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Imperative button-style text. The Slavic versions use the infinitive, the usual form for
        /// commands in those languages.
        /// </summary>
        public static string OpenInBrowser
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Открыть в браузере";
                    case "en": return "Open in browser";
                    case "uk": return "Відкрити у браузері";
                    case "be": return "Адкрыць у браўзеры";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Same infinitive command form as OpenInBrowser. "Link" is rendered as "ссылку" or
        /// "спасылку", in the accusative after the verb.
        /// </summary>
        public static string OpenLink
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Открыть ссылку";
                    case "en": return "Open link";
                    case "uk": return "Відкрити посилання";
                    case "be": return "Адкрыць спасылку";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Bare connective for counts. "3 out of 10" becomes "3 из 10" in Russian and "3 з 10" in
        /// Ukrainian and Belarusian. With no spaces in the literal, the caller must put one on each
        /// side. With an unknown language the example collapses to "3  10".
        /// </summary>
        public static string outOf
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "из";
                    case "en": return "out of";
                    case "uk": return "з";
                    case "be": return "з";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Plain capitalized noun used as a label.
        /// </summary>
        public static string Page
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Страница";
                    case "en": return "Page";
                    case "uk": return "Сторінка";
                    case "be": return "Старонка";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// A complete sentence with its own trailing period in every language, so it can be shown
        /// as is. Code that appends a period would double it.
        /// </summary>
        public static string PageWasBlockedByAdministration
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Страница заблокирована администрацией.";
                    case "en": return "Page was blocked by administration.";
                    case "uk": return "Сторінка заблокована адміністрацією.";
                    case "be": return "Старонка заблакавана адміністрацыяй.";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Uses the same sentence pattern as the blocked-page message: subject, passive participle
        /// and agent, ending with a period. Keep the two in step when editing so both page states
        /// read alike.
        /// </summary>
        public static string PageWasDeletedByUser
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Страница удалена пользователем.";
                    case "en": return "Page was deleted by user.";
                    case "uk": return "Сторінка видалена користувачем.";
                    case "be": return "Старонка выдалена карыстальнікам.";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The English value is "Options", not "Parameters". The key follows the Slavic wording,
        /// and only the value reaches the screen.
        /// </summary>
        public static string Parameters
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Параметры";
                    case "en": return "Options";
                    case "uk": return "Параметри";
                    case "be": return "Параметры";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Plural noun. The Slavic forms are the usual words for "parents".
        /// </summary>
        public static string Parents
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Родители";
                    case "en": return "Parents";
                    case "uk": return "Батьки";
                    case "be": return "Бацькі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Russian, Ukrainian and Belarusian return the identical literal "Пароль"; only English
        /// differs.
        /// </summary>
        public static string Password
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Пароль";
                    case "en": return "Password";
                    case "uk": return "Пароль";
                    case "be": return "Пароль";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Names a process rather than giving a command; the Slavic texts mean "change of
        /// password". It follows the same pattern as PhotoEditing and PostSending.
        /// </summary>
        public static string PasswordChanging
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Изменение пароля";
                    case "en": return "Password changing";
                    case "uk": return "Зміна пароля";
                    case "be": return "Змена пароля";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Prompt phrased in the polite imperative ("Вставьте", "Вставте", "Устаўце"), addressing
        /// the user directly rather than naming a button.
        /// </summary>
        public static string PasteVideoLink
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Вставьте ссылку на видео";
                    case "en": return "Paste video link";
                    case "uk": return "Вставте посилання на відео";
                    case "be": return "Устаўце спасылку на відэа";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// All four literals contain the same Latin-letter brand word, so renaming it means editing
        /// each return here. The Ukrainian "сторiнку" is returned exactly as written, character for
        /// character.
        /// </summary>
        public static string PasteVKLink
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Вставьте ссылку на страницу GALDELIX";
                    case "en": return "Paste a link to GALDELIX page";
                    case "uk": return "Вставте посилання на сторiнку GALDELIX";
                    case "be": return "Устаўце спасылку на старонку GALDELIX";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Plural noun used as a heading, unlike the lowercase count forms person1 and person2.
        /// </summary>
        public static string People
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Люди";
                    case "en": return "People";
                    case "uk": return "Люди";
                    case "be": return "Людзі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// First of the noun forms that agree with a count. "человек" is the Russian form after
        /// numbers ending in 1 other than 11, as in "21 человек". The getter only returns the word;
        /// choosing the form for a given number is left to the caller.
        /// </summary>
        public static string person1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "человек";
                    case "en": return "person";
                    case "uk": return "людина";
                    case "be": return "чалавек";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Form for counts ending in 2, 3 or 4 but not 12 to 14, as in "3 человека". English has
        /// only singular and plural, so it returns "people". For 5 and more, Russian again uses
        /// "человек", the same word as person1.
        /// </summary>
        public static string person2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "человека";
                    case "en": return "people";
                    case "uk": return "людини";
                    case "be": return "чалавекі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Category-style noun. The Slavic texts mean "self-development", a single compound word in
        /// each language.
        /// </summary>
        public static string PersonalDevelopment
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Саморазвитие";
                    case "en": return "Personal development";
                    case "uk": return "Саморозвиток";
                    case "be": return "Самаразвіццё";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The Slavic text means "the main thing in life" rather than a literal rendering of the
        /// key. The key follows the English wording.
        /// </summary>
        public static string PersonalPriority
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Главное в жизни";
                    case "en": return "Personal priority";
                    case "uk": return "Головне в житті";
                    case "be": return "Галоўнае ў жыцці";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Feminine past-tense verb ("пригласила", "запросила", "запрасіла"), for a female actor.
        /// English has one form, so this and the _M entry both return "invited". It is a lowercase
        /// fragment with no subject or object.
        /// </summary>
        public static string PersonJoinedConversation_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "пригласила";
                    case "en": return "invited";
                    case "uk": return "запросила";
                    case "be": return "запрасіла";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Masculine counterpart of the _F entry. The two differ only in the verb ending in the
        /// Slavic languages, for example "пригласил" against "пригласила".
        /// </summary>
        public static string PersonJoinedConversation_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "пригласил";
                    case "en": return "invited";
                    case "uk": return "запросив";
                    case "be": return "запрасіў";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// First of three count-agreement phrases. It covers counts ending in 1 other than 11: "1
        /// человек проголосовал" uses a singular masculine verb. personVoted2 and personVoted3
        /// cover the other counts. Noun and verb are returned together because the verb's form
        /// changes with the noun's.
        /// </summary>
        public static string personVoted1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "человек проголосовал";
                    case "en": return "person voted";
                    case "uk": return "людина проголосувала";
                    case "be": return "чалавек прагаласаваў";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// For counts ending in 2 to 4 but not 12 to 14, as in "3 человека проголосовало". The noun
        /// matches person2, but the phrase is stored whole because each language attaches its own
        /// verb form.
        /// </summary>
        public static string personVoted2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "человека проголосовало";
                    case "en": return "people voted";
                    case "uk": return "людини проголосувало";
                    case "be": return "чалавекі прагаласавалі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// For 0, for 5 to 20, and for counts ending in 5 to 9 or 0: "5 человек проголосовало", "12
        /// человек проголосовало". The Russian noun equals personVoted1's, but the verb is neuter,
        /// so these phrases cannot be built from person1 or person2 plus one shared verb. English
        /// repeats "people voted" from personVoted2.
        /// </summary>
        public static string personVoted3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "человек проголосовало";
                    case "en": return "people voted";
                    case "uk": return "людей проголосувало";
                    case "be": return "чалавек прагаласавала";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Two-word noun phrase in every language, capitalized as a title.
        /// </summary>
        public static string Phonebook
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Телефонная книга";
                    case "en": return "Phonebook";
                    case "uk": return "Телефонна книга";
                    case "be": return "Тэлефонная кніга";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// "E-Mail" is kept untranslated and in Latin letters in all four literals, so it reads the
        /// same across languages.
        /// </summary>
        public static string PhoneNumberOrEmail
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Номер телефона или E-Mail";
                    case "en": return "Phone number or E-Mail";
                    case "uk": return "Номер телефону або E-Mail";
                    case "be": return "Нумар тэлефона або E-Mail";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Nominative "photo" used as a standalone label. The Photo_ variant below exists for the
        /// form used after a verb.
        /// </summary>
        public static string Photo
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Фотография";
                    case "en": return "Photo";
                    case "uk": return "Фотографія";
                    case "be": return "Фотаздымак";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Same English text as Photo. In Russian and Ukrainian it is the accusative
        /// "Фотографию"/"Фотографію", the form needed as the object of a verb. Belarusian uses the
        /// same word in both keys.
        /// </summary>
        public static string Photo_
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Фотографию";
                    case "en": return "Photo";
                    case "uk": return "Фотографію";
                    case "be": return "Фотаздымак";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Lowercase count form for 1, 21, 31 and so on, as in "21 фотография". It follows the same
        /// three-way split as personVoted1 to 3. The getter does not choose between the forms;
        /// callers pick one from the number.
        /// </summary>
        public static string photo1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "фотография";
                    case "en": return "photo";
                    case "uk": return "фотографiя";
                    case "be": return "фотаздымак";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Form for counts ending in 2 to 4 outside 12 to 14. For example, 22 ends in 2 and is not
        /// 12, so it gives "22 фотографии". English returns "photos" here and in photo3.
        /// </summary>
        public static string photo2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "фотографии";
                    case "en": return "photos";
                    case "uk": return "фотографії";
                    case "be": return "фотаздымкі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Form for 0, for 5 to 20, and for counts ending in 5 to 9 or 0. For example, 12 gives "12
        /// фотографий" even though it ends in 2, and 25 gives "25 фотографий".
        /// </summary>
        public static string photo3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "фотографий";
                    case "en": return "photos";
                    case "uk": return "фотографій";
                    case "be": return "фотаздымкаў";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Single compound word in the Slavic languages ("Фотоальбомы"), two words in English.
        /// </summary>
        public static string PhotoAlbums
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Фотоальбомы";
                    case "en": return "Photo albums";
                    case "uk": return "Фотоальбоми";
                    case "be": return "Фотаальбомы";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Noun phrase naming an action in progress, like PasswordChanging, not a command. The
        /// Slavic texts mean "change of photo".
        /// </summary>
        public static string PhotoEditing
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Изменение фотографии";
                    case "en": return "Photo editing";
                    case "uk": return "Зміна фотографії";
                    case "be": return "Змена фотаздымка";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Full plural noun. Photos_ below is a shorter variant that differs only outside English.
        /// </summary>
        public static string Photos
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Фотографии";
                    case "en": return "Photos";
                    case "uk": return "Фотографії";
                    case "be": return "Фотаздымкі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The Slavic texts use the short, invariable "Фото"/"Фота", while English keeps "Photos".
        /// On an English screen this key and Photos look identical.
        /// </summary>
        public static string Photos_
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Фото";
                    case "en": return "Photos";
                    case "uk": return "Фото";
                    case "be": return "Фота";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Process noun, "sending of a photo", in the same family as PostSending and PhotoEditing.
        /// </summary>
        public static string PhotoSending
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Отправка фотографии";
                    case "en": return "Photo sending";
                    case "uk": return "Надсилання фотографії";
                    case "be": return "Адпраўка фотаздымка";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Describes where photos come from. The Slavic prepositions "со", "зі" and "са" mean
        /// "from" and govern the genitive "wall" that follows.
        /// </summary>
        public static string PhotosFromWall
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Фотографии со стены";
                    case "en": return "Photos from wall";
                    case "uk": return "Фотографії зі стіни";
                    case "be": return "Фотаздымкі са сцяны";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Ends in a preposition with no trailing space, so the caller appends what the photos are
        /// of and the space before it. In the Slavic versions "с"/"з" means "with" and expects the
        /// following name in the instrumental case, so the appended text must already be in that
        /// form.
        /// </summary>
        public static string PhotosOf
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Фотографии с";
                    case "en": return "Photos of";
                    case "uk": return "Фотографії з";
                    case "be": return "Фотаздымкі з";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Fixed phrase with the first-person pronoun already inflected ("со мной", "зі мною", "са
        /// мной"), so it needs no appended name, unlike PhotosOf.
        /// </summary>
        public static string PhotosOfMe
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Фотографии со мной";
                    case "en": return "Photos of me";
                    case "uk": return "Фотографії зі мною";
                    case "be": return "Фотаздымкі са мной";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Infinitive command in each Slavic language, meaning "to fasten".
        /// </summary>
        public static string Pin
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Закрепить";
                    case "en": return "Pin";
                    case "uk": return "Закріпити";
                    case "be": return "Замацаваць";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Plain noun used as a field label.
        /// </summary>
        public static string Place
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Место";
                    case "en": return "Place";
                    case "uk": return "Місце";
                    case "be": return "Месца";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Russian and Ukrainian say "political preferences", Belarusian and English "political
        /// views". The key follows the English.
        /// </summary>
        public static string PoliticalViews
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Политические предпочтения";
                    case "en": return "Political views";
                    case "uk": return "Політичні уподобання";
                    case "be": return "Палітычныя погляды";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Neuter adjective used as a noun ("Популярное", "what is popular"), so it reads as a
        /// section title rather than describing a word next to it.
        /// </summary>
        public static string Popular
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Популярное";
                    case "en": return "Popular";
                    case "uk": return "Популярне";
                    case "be": return "Папулярнае";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Category label written as a bare noun with no punctuation.
        /// </summary>
        public static string Pornography
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Порнография";
                    case "en": return "Pornography";
                    case "uk": return "Порнографія";
                    case "be": return "Парнаграфія";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Neuter adjective standing alone, in the same form as Popular, so it is a label rather
        /// than an agreeing modifier.
        /// </summary>
        public static string Positive
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Положительное";
                    case "en": return "Positive";
                    case "uk": return "Позитивне";
                    case "be": return "Станоўчае";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Singular noun. The Slavic word means "record" or "entry", the same root used by Posts,
        /// PostOnWall and PostPublishing.
        /// </summary>
        public static string Post
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Запись";
                    case "en": return "Post";
                    case "uk": return "Запис";
                    case "be": return "Запіс";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Russian says "on behalf of the group" with "группы", while Ukrainian and Belarusian use
        /// their words for community. The three Slavic texts do not translate "post", only "on
        /// behalf of".
        /// </summary>
        public static string PostAsCommunity
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "От имени группы";
                    case "en": return "Post as community";
                    case "uk": return "Від імені спільноти";
                    case "be": return "Ад імя суполкі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Failure message as a full sentence ending with a period. The Slavic versions read "could
        /// not publish this comment", matching PublishingOfThisPostFailed below.
        /// </summary>
        public static string PostingOfThisCommentFailed
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Не удалось опубликовать этот комментарий.";
                    case "en": return "Posting of this comment failed.";
                    case "uk": return "Не вдалося опублікувати цей коментар.";
                    case "be": return "Не атрымалася апублікаваць гэты каментарый.";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// First of four "publish on ..." targets that share a leading verb ("Опубликовать",
        /// "Опублікувати", "Апублікаваць"). Only the destination part differs between them.
        /// </summary>
        public static string PostOnMyPage
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Опубликовать на моей странице";
                    case "en": return "Post on my page";
                    case "uk": return "Опублікувати на моїй сторінці";
                    case "be": return "Апублікаваць на маёй старонцы";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Same leading verb as PostOnMyPage, with the community's wall as the destination in the
        /// genitive.
        /// </summary>
        public static string PostOnCommunityWall
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Опубликовать на стене сообщества";
                    case "en": return "Post on community wall";
                    case "uk": return "Опублікувати на стіні спільноти";
                    case "be": return "Апублікаваць на сцяне суполкі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Differs from PostOnMyPage only in "wall" versus "page", in every language.
        /// </summary>
        public static string PostOnMyWall
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Опубликовать на моей стене";
                    case "en": return "Post on my wall";
                    case "uk": return "Опублікувати на моїй стіні";
                    case "be": return "Апублікаваць на маёй сцяне";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The English value uses a typographic apostrophe (U+2019) in "user’s". Replacing it with
        /// a straight quote changes both what is displayed and any string comparison against it.
        /// </summary>
        public static string PostOnUsersWall
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Опубликовать на стене пользователя";
                    case "en": return "Post on user’s wall";
                    case "uk": return "Опублікувати на стіні користувача";
                    case "be": return "Апублікаваць на сцяне карыстальніка";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Noun phrase, "post on the wall", not the imperative "publish" used by the PostOn…
        /// targets above.
        /// </summary>
        public static string PostOnWall
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Запись на стене";
                    case "en": return "Post on wall";
                    case "uk": return "Запис на стіні";
                    case "be": return "Запіс на сцяне";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Process noun, "publication of a post". Like the other process entries it carries no
        /// period.
        /// </summary>
        public static string PostPublishing
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Публикация записи";
                    case "en": return "Post publishing";
                    case "uk": return "Публікація запису";
                    case "be": return "Публікацыя запісу";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Plural of Post. The Slavic forms use the same root ("Записи", "Запісы").
        /// </summary>
        public static string Posts
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Записи";
                    case "en": return "Posts";
                    case "uk": return "Записи";
                    case "be": return "Запісы";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Process noun, "sending of a post". Its shape matches PhotoSending, so the two should be
        /// edited together.
        /// </summary>
        public static string PostSending
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Отправка записи";
                    case "en": return "Post sending";
                    case "uk": return "Надсилання запису";
                    case "be": return "Адпраўка запісу";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Longest entry in this range. The Slavic texts drop "message text" and say "preview in
        /// pop-up notifications", which is shorter than the English.
        /// </summary>
        public static string PreviewMessageTextInPushNotifications
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Предпросмотр во всплывающих оповещениях";
                    case "en": return "Preview message text in push notifications";
                    case "uk": return "Попередній перегляд повідомлень у вигулькових сповіщеннях";
                    case "be": return "Перадпрагляд у выплыўных апавяшчэннях";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The Slavic words mean "cost", and Belarusian uses the short "Кошт".
        /// </summary>
        public static string Price
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Стоимость";
                    case "en": return "Price";
                    case "uk": return "Вартість";
                    case "be": return "Кошт";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Standard term for the policy document in each language.
        /// </summary>
        public static string PrivacyPolicy
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Политика конфиденциальности";
                    case "en": return "Privacy policy";
                    case "uk": return "Політика конфіденційності";
                    case "be": return "Палітыка канфідэнцыяльнасці";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The Slavic texts say "photo from the page" rather than "profile photo". ProfilePhotos is
        /// its plural with the same structure.
        /// </summary>
        public static string ProfilePhoto
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Фотография со страницы";
                    case "en": return "Profile photo";
                    case "uk": return "Фотографія зі сторінки";
                    case "be": return "Фотаздымак са старонкі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Plural form of ProfilePhoto, identical in structure apart from the plural noun.
        /// </summary>
        public static string ProfilePhotos
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Фотографии со страницы";
                    case "en": return "Profile photos";
                    case "uk": return "Фотографії зі сторінки";
                    case "be": return "Фотаздымкі са старонкі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Adjective and noun pair agreeing in gender with the word for "page".
        /// </summary>
        public static string PublicPage
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Публичная страница";
                    case "en": return "Public page";
                    case "uk": return "Публічна сторінка";
                    case "be": return "Публічная старонка";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The Slavic texts mean "open vote", the Slavic rendering of the English "public poll".
        /// </summary>
        public static string PublicPoll
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Открытое голосование";
                    case "en": return "Public poll";
                    case "uk": return "Відкрите голосування";
                    case "be": return "Адкрытае галасаванне";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Full sentence ending with a period. It mirrors PostingOfThisCommentFailed with "post" in
        /// place of "comment".
        /// </summary>
        public static string PublishingOfThisPostFailed
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Не удалось опубликовать эту запись.";
                    case "en": return "Publishing of this post failed.";
                    case "uk": return "Не вдалося опублікувати цей запис.";
                    case "be": return "Не ўдалося апублікаваць гэты запіс.";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Singular noun for whoever receives what is being sent.
        /// </summary>
        public static string Recipient
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Получатель";
                    case "en": return "Recipient";
                    case "uk": return "Отримувач";
                    case "be": return "Атрымальнік";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Imperative in the Slavic infinitive form, meaning "to update".
        /// </summary>
        public static string Refresh
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Обновить";
                    case "en": return "Refresh";
                    case "uk": return "Оновити";
                    case "be": return "Абнавіць";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Plain noun label; Belarusian spells it with "э" and "ё" ("Рэгіён").
        /// </summary>
        public static string Region
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Регион";
                    case "en": return "Region";
                    case "uk": return "Регіон";
                    case "be": return "Рэгіён";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The Slavic texts mean "family status", the usual profile-field name in those languages.
        /// </summary>
        public static string RelationshipStatus
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Семейное положение";
                    case "en": return "Relationship status";
                    case "uk": return "Сімейний стан";
                    case "be": return "Сямейнае становішча";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Plural noun for family members; the Belarusian "Сваякі" is a different root from the
        /// Russian.
        /// </summary>
        public static string Relatives
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Родственники";
                    case "en": return "Relatives";
                    case "uk": return "Родичі";
                    case "be": return "Сваякі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Two Remove keys exist because the Slavic languages distinguish "exclude" (this key,
        /// "Исключить") from "take away" (Remove2, "Убрать"). English returns "Remove" for both, so
        /// an English screen cannot show which key a label comes from.
        /// </summary>
        public static string Remove1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Исключить";
                    case "en": return "Remove";
                    case "uk": return "Виключити";
                    case "be": return "Выключыць";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The "take away" sense. The RemoveFrom… entries below start with the same verb, so
        /// changing this wording usually calls for changing them as well.
        /// </summary>
        public static string Remove2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Убрать";
                    case "en": return "Remove";
                    case "uk": return "Прибрати";
                    case "be": return "Прыбраць";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Feminine past tense of the "exclude" verb used by Remove1 ("исключила"). It is a
        /// lowercase fragment like the PersonJoinedConversation entries, and English has one form
        /// for both genders.
        /// </summary>
        public static string removed_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "исключила";
                    case "en": return "removed";
                    case "uk": return "виключила";
                    case "be": return "выключыла";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Masculine counterpart of removed_F; in the Slavic languages only the verb ending
        /// differs.
        /// </summary>
        public static string removed_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "исключил";
                    case "en": return "removed";
                    case "uk": return "виключив";
                    case "be": return "выключыў";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Starts with Remove2's verb, followed by "from" and the genitive "album".
        /// </summary>
        public static string RemoveFromAlbum
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Убрать из альбома";
                    case "en": return "Remove from album";
                    case "uk": return "Прибрати з альбому";
                    case "be": return "Прыбраць з альбома";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Same pattern as RemoveFromAlbum with "bookmarks" in the genitive plural.
        /// </summary>
        public static string RemoveFromBookmarks
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Убрать из закладок";
                    case "en": return "Remove from bookmarks";
                    case "uk": return "Прибрати з закладок";
                    case "be": return "Прыбраць з закладак";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Same "take away from" pattern with "friends" in the genitive plural.
        /// </summary>
        public static string RemoveFromFriends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Убрать из друзей";
                    case "en": return "Remove from friends";
                    case "uk": return "Прибрати з друзів";
                    case "be": return "Прибрати з сяброў";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Same pattern again; the Russian "списка" and Belarusian "спіса" are genitive singular.
        /// </summary>
        public static string RemoveFromList
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Убрать из списка";
                    case "en": return "Remove from list";
                    case "uk": return "Прибрати зі списку";
                    case "be": return "Прыбраць са спіса";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Imperative infinitive plus accusative "album"; RenameList below shares the verb.
        /// </summary>
        public static string RenameAlbum
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Переименовать альбом";
                    case "en": return "Rename album";
                    case "uk": return "Перейменувати альбом";
                    case "be": return "Перайменаваць альбом";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Shares the verb with RenameAlbum; only the object noun changes.
        /// </summary>
        public static string RenameList
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Переименовать список";
                    case "en": return "Rename list";
                    case "uk": return "Перейменувати список";
                    case "be": return "Перайменаваць спіс";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The English value is "Retry", while the key follows the Slavic meaning "repeat".
        /// </summary>
        public static string Repeat
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Повторить";
                    case "en": return "Retry";
                    case "uk": return "Повторити";
                    case "be": return "Паўтарыць";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Here the English does say "Repeat", unlike the Repeat key above, whose English text is
        /// "Retry". The Slavic texts are polite imperatives.
        /// </summary>
        public static string RepeatPassword
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Повторите пароль";
                    case "en": return "Repeat password";
                    case "uk": return "Повторіть пароль";
                    case "be": return "Паўтарыце пароль";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Imperative infinitive, meaning "to answer".
        /// </summary>
        public static string Reply
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Ответить";
                    case "en": return "Reply";
                    case "uk": return "Відповісти";
                    case "be": return "Адказаць";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The Slavic texts mean "to complain", which is the idiomatic way to say "report" in those
        /// languages.
        /// </summary>
        public static string Report
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Пожаловаться";
                    case "en": return "Report";
                    case "uk": return "Поскаржитися";
                    case "be": return "Паскардзіцца";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The Slavic texts are the statement "This is spam" rather than the imperative "Report
        /// spam", so the wording differs in kind as well as language.
        /// </summary>
        public static string ReportSpam
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Это спам";
                    case "en": return "Report spam";
                    case "uk": return "Це спам";
                    case "be": return "Гэта спам";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Feminine past tense with the destination included ("вернулась в беседу"). The whole
        /// phrase follows the actor's name as a lowercase fragment.
        /// </summary>
        public static string returnedToConversation_F
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "вернулась в беседу";
                    case "en": return "returned to conversation";
                    case "uk": return "повернулась в бесіду";
                    case "be": return "вярнулася да гутаркі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Masculine counterpart of returnedToConversation_F; only the verb ending changes in the
        /// Slavic languages.
        /// </summary>
        public static string returnedToConversation_M
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "вернулся в беседу";
                    case "en": return "returned to conversation";
                    case "uk": return "повернувся в бесіду";
                    case "be": return "вярнуўся да гутаркі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Adjective and noun pair in every language.
        /// </summary>
        public static string SafeSearch
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Безопасный поиск";
                    case "en": return "Safe search";
                    case "uk": return "Безпечний пошук";
                    case "be": return "Бяспечны пошук";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Plain noun; the Belarusian "Спадарожнік" is a native word rather than the Russian
        /// "Спутник".
        /// </summary>
        public static string Satellite
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Спутник";
                    case "en": return "Satellite";
                    case "uk": return "Супутник";
                    case "be": return "Спадарожнік";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Imperative infinitive in the Slavic languages.
        /// </summary>
        public static string Save
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Сохранить";
                    case "en": return "Save";
                    case "uk": return "Зберегти";
                    case "be": return "Захаваць";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The Russian text uses the letter "ё" in "Сохранённые". Substituting "е" would change the
        /// displayed spelling.
        /// </summary>
        public static string SavedPhotos
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Сохранённые фотографии";
                    case "en": return "Saved photos";
                    case "uk": return "Збережені фотографії";
                    case "be": return "Захаваныя фотаздымкі";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Infinitive verb plus "to the album"; Save holds only the verb.
        /// </summary>
        public static string SaveToAlbum
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Сохранить в альбом";
                    case "en": return "Save to album";
                    case "uk": return "Зберегти в альбом";
                    case "be": return "Захаваць у альбом";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Russian, Ukrainian and Belarusian all return "Схема".
        /// </summary>
        public static string Scheme
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Схема";
                    case "en": return "Scheme";
                    case "uk": return "Схема";
                    case "be": return "Схема";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Again one literal, "Школа", shared by the three Slavic languages.
        /// </summary>
        public static string School
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Школа";
                    case "en": return "School";
                    case "uk": return "Школа";
                    case "be": return "Школа";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The Slavic texts mean "friends by school", using the dative "школе"/"школі".
        /// </summary>
        public static string SchoolFriends
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Друзья по школе";
                    case "en": return "School friends";
                    case "uk": return "Друзі по школі";
                    case "be": return "Сябры па школе";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Noun pair joined by "and" ("и", "і").
        /// </summary>
        public static string ScienceAndResearch
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Наука и исследования";
                    case "en": return "Science and research";
                    case "uk": return "Наука і дослідження";
                    case "be": return "Навука і даследаванні";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The noun "Поиск", which suits a title. Search_ below is the infinitive verb for an
        /// action.
        /// </summary>
        public static string Search
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Поиск";
                    case "en": return "Search";
                    case "uk": return "Пошук";
                    case "be": return "Пошук";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The infinitive "Искать"/"Шукати"/"Шукаць", the action counterpart of Search. English
        /// returns "Search" for both keys.
        /// </summary>
        public static string Search_
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Искать";
                    case "en": return "Search";
                    case "uk": return "Шукати";
                    case "be": return "Шукаць";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Imperative infinitive, meaning "to choose".
        /// </summary>
        public static string Select
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Выбрать";
                    case "en": return "Select";
                    case "uk": return "Вибрати";
                    case "be": return "Выбраць";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Imperative infinitive; Ukrainian and Belarusian use the verb also used by PostSending
        /// and PhotoSending.
        /// </summary>
        public static string Send
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Отправить";
                    case "en": return "Send";
                    case "uk": return "Надіслати";
                    case "be": return "Даслаць";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The Slavic languages use the single verb "to gift" ("Подарить"), where English needs the
        /// phrase "Send as a gift".
        /// </summary>
        public static string SendAsGift
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Подарить";
                    case "en": return "Send as a gift";
                    case "uk": return "Подарувати";
                    case "be": return "Падарыць";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Unlike SendAsGift, the Slavic texts here are verb plus noun ("Отправить подарок"),
        /// following the English structure.
        /// </summary>
        public static string SendGift
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Отправить подарок";
                    case "en": return "Send gift";
                    case "uk": return "Надіслати подарунок";
                    case "be": return "Даслаць падарунак";
                    default: return "";
                }
            }
        }
    }
}

/*
 * Supplies the app's display text for one alphabetical run of labels, prompts and sentence
 * fragments (S to V) as static read-only properties. Every getter reads API.Lang on each call,
 * compares it against "ru", "en", "uk" and "be", and returns the literal written for that code;
 * any other value, null included, falls through to String.Empty. Nothing is cached or stored, so a
 * change to API.Lang appears on the next read, and the properties can be read in any order.
 * Lower-case names return lower-case fragments for building longer phrases, while suffixed sets
 * (_F/_M/_S and 1/2/3) return grammatical variants of one phrase.
 */
using System;
using System.Linq;

namespace GALDELIX.Common.Core
{
    /// <summary>
    /// Contains string values used in UI interface.
    /// </summary>
    public sealed partial class Localizations
    {
		/// <summary>
		/// Returns a lower-case status word, unlike the capitalised labels around it. The text is
		/// worked out again on every read, so a caller that keeps the result in a variable keeps
		/// the language that was active at that moment.
		/// </summary>
		public static string sending
		{
			get
			{
				// A switch on a string compares exactly and is case-sensitive, so values such as
				// "RU" or "en-US" match no case. A null API.Lang also matches nothing and does not
				// throw; it reaches the fallback below.
				switch (API.Lang)
				{
					case "ru": return "отправка";
					case "en": return "sending";
					case "uk": return "надсилання";
					case "be": return "адпраўка";
				}

				// Reached for any language code outside the four listed cases. The caller gets an
				// empty string rather than null, so concatenation and Length need no null check,
				// but the label shows as blank in the UI.
				return String.Empty;
			}
		}

		/// <summary>
		/// Each of the four literals is a complete sentence that ends in its own full stop. Text
		/// appended after it must start a new sentence, or the punctuation will double.
		/// </summary>
		public static string SendingOfThisMessageFailed
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Не удалось отправить это сообщение.";
					case "en": return "Sending of this message failed.";
					case "uk": return "Не вдалося надіслати це повідомлення.";
					case "be": return "Не ўдалося даслаць гэта паведамленне.";
				}

				return String.Empty;
			}
		}

		public static string SendingSettings
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Настройки отправки";
					case "en": return "Sending settings";
					case "uk": return "Налаштування надсилання";
					case "be": return "Налады адпраўкі";
				}

				return String.Empty;
			}
		}

        /// <summary>
        /// Same lookup shape as the tab-indented properties; only the whitespace differs, and the
        /// getter behaves the same.
        /// </summary>
        public static string SendMessage
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Отправить сообщение";
                    case "en": return "Send message";
                    case "uk": return "Надіслати повідомлення";
                    case "be": return "Даслаць паведамленне";
                }

                return String.Empty;
            }
        }

		/// <summary>
		/// English reads "Send request", while the other three literals use a "submit an
		/// application" phrasing. An edit to the English wording does not carry over to them.
		/// </summary>
		public static string SendRequest
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Подать заявку";
					case "en": return "Send request";
					case "uk": return "Подати заявку";
					case "be": return "Падаць заяўку";
				}

				return String.Empty;
			}
		}

		public static string SendViaPrivateMessage
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Отправить личным сообщением";
					case "en": return "Send via private message";
					case "uk": return "Надіслати особистим повідомленням";
					case "be": return "Даслаць асабістым паведамленнем";
				}

				return String.Empty;
			}
		}

		public static string ServerConnectionError
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Ошибка соединения с сервером";
					case "en": return "Server connection error";
					case "uk": return "Помилка з'єднання з сервером";
					case "be": return "Памылка злучэння з серверам";
				}

				return String.Empty;
			}
		}

		public static string SetAsCover
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Сделать обложкой";
					case "en": return "Set as cover";
					case "uk": return "Зробити обкладинкою";
					case "be": return "Зрабіць вокладкай";
				}

				return String.Empty;
			}
		}

		public static string Settings
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Настройки";
					case "en": return "Settings";
					case "uk": return "Налаштування";
					case "be": return "Налады";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// The Russian and Belarusian cases hold the same text. Each still needs its own case,
		/// because a missing case falls through to String.Empty rather than to another language's
		/// text.
		/// </summary>
		public static string Sex
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Пол";
					case "en": return "Sex";
					case "uk": return "Стать";
					case "be": return "Пол";
				}

				return String.Empty;
			}
		}

		public static string Share
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Поделиться";
					case "en": return "Share";
					case "uk": return "Поділитися";
					case "be": return "Падзяліцца";
				}

				return String.Empty;
			}
		}

		public static string Shared
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Поделились";
					case "en": return "Shared";
					case "uk": return "Поділились";
					case "be": return "Падзяліліся";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Starts a three-way set that differs only in the verb form in Russian, Ukrainian and
		/// Belarusian. _F holds the feminine past form, _M the masculine and _S the plural. The
		/// English text is identical in all three, so picking the wrong variant shows only in the
		/// other languages.
		/// </summary>
		public static string sharedYourPhoto_F
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "поделилась Вашей фотографией";
					case "en": return "shared your photo";
					case "uk": return "поділилася Вашою фотографією";
					case "be": return "падзялілася Вашым фотаздымкам";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Masculine counterpart of sharedYourPhoto_F; the object phrase is the same as in the _F
		/// and _S entries.
		/// </summary>
		public static string sharedYourPhoto_M
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "поделился Вашей фотографией";
					case "en": return "shared your photo";
					case "uk": return "поділився Вашою фотографією";
					case "be": return "падзяліўся Вашым фотаздымкам";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Plural verb form; for example, Russian "поделились" here versus "поделилась" in _F.
		/// </summary>
		public static string sharedYourPhoto_S
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "поделились Вашей фотографией";
					case "en": return "shared your photo";
					case "uk": return "поділилися Вашою фотографією";
					case "be": return "падзяліліся Вашым фотаздымкам";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Same _F/_M/_S split as the photo set. Only the verb changes and the object phrase stays
		/// fixed, so an edit to the object wording has to be repeated in all three post properties.
		/// </summary>
		public static string sharedYourPost_F
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "поделилась Вашей записью";
					case "en": return "shared your post";
					case "uk": return "поділилася Вашим записом";
					case "be": return "падзялілася Вашым запісам";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Masculine form. In Ukrainian and Belarusian the object phrase is masculine, while in
		/// Russian it is feminine, which matches the noun each language uses for a post.
		/// </summary>
		public static string sharedYourPost_M
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "поделился Вашей записью";
					case "en": return "shared your post";
					case "uk": return "поділився Вашим записом";
					case "be": return "падзяліўся Вашым запісам";
				}

				return String.Empty;
			}
		}

		public static string sharedYourPost_S
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "поделились Вашей записью";
					case "en": return "shared your post";
					case "uk": return "поділилися Вашим записом";
					case "be": return "падзяліліся Вашым запісам";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// The video set follows the same three-way verb split. Its object phrases use the same
		/// noun that the video1 count forms start from.
		/// </summary>
		public static string sharedYourVideo_F
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "поделилась Вашей видеозаписью";
					case "en": return "shared your video";
					case "uk": return "поділилася Вашим відеозаписом";
					case "be": return "падзялілася Вашым відэазапісам";
				}

				return String.Empty;
			}
		}

		public static string sharedYourVideo_M
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "поделился Вашей видеозаписью";
					case "en": return "shared your video";
					case "uk": return "поділився Вашим відеозаписом";
					case "be": return "падзяліўся Вашым відэазапісам";
				}

				return String.Empty;
			}
		}

		public static string sharedYourVideo_S
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "поделились Вашей видеозаписью";
					case "en": return "shared your video";
					case "uk": return "поділилися Вашим відеозаписом";
					case "be": return "падзяліліся Вашым відэазапісам";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// The possessive is capitalised in the Russian, Ukrainian and Belarusian text, as in the
		/// other "Вашей"/"Вашим" phrases in this file.
		/// </summary>
		public static string ShareWithYourFriendsAndFollowers
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Поделиться с Вашими друзьями и подписчиками";
					case "en": return "Share with your friends and followers";
					case "uk": return "Поділитися з Вашими друзями і підписниками";
					case "be": return "Падзяліцца з Вашымі сябрамі і падпісчыкамі";
				}

				return String.Empty;
			}
		}

		public static string Short
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Короткие";
					case "en": return "Short";
					case "uk": return "Короткі";
					case "be": return "Кароткія";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Bare verb label. ShowAll, ShowAllAlbums and ShowAllLists each return a complete phrase,
		/// not this word with something joined on.
		/// </summary>
		public static string Show
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Показать";
					case "en": return "Show";
					case "uk": return "Показати";
					case "be": return "Паказаць";
				}

				return String.Empty;
			}
		}

		public static string ShowAll
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Показать все";
					case "en": return "Show all";
					case "uk": return "Показати всі";
					case "be": return "Паказаць усе";
				}

				return String.Empty;
			}
		}

		public static string ShowAllAlbums
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Показать все альбомы";
					case "en": return "Show all albums";
					case "uk": return "Показати всі альбоми";
					case "be": return "Паказаць усе альбомы";
				}

				return String.Empty;
			}
		}

		public static string ShowAllLists
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Показать все списки";
					case "en": return "Show all lists";
					case "uk": return "Показати всі списки";
					case "be": return "Паказаць усе спісы";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// English says "Show other", while the other three literals mean "show more". The property
		/// name follows the English text.
		/// </summary>
		public static string ShowOther
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Показать ещё";
					case "en": return "Show other";
					case "uk": return "Показати ще";
					case "be": return "Паказаць яшчэ";
				}

				return String.Empty;
			}
		}

		public static string ShowFull
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Показать полностью";
					case "en": return "Show full";
					case "uk": return "Показати повністю";
					case "be": return "Паказаць поўнасцю";
				}

				return String.Empty;
			}
		}

		public static string ShowInformation
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Показать информацию";
					case "en": return "Show information";
					case "uk": return "Показати інформацію";
					case "be": return "Паказаць інфармацыю";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Outside English this is the negated form of the ShuffleOn verb. The two labels differ
		/// only by the leading negation, so a toggle can switch between the two properties.
		/// </summary>
		public static string ShuffleOff
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Не перемешивать";
					case "en": return "Shuffle off";
					case "uk": return "Не тасувати";
					case "be": return "Не змешваць";
				}

				return String.Empty;
			}
		}

		public static string ShuffleOn
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Перемешивать";
					case "en": return "Shuffle on";
					case "uk": return "Тасувати";
					case "be": return "Змешваць";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Outside English the literal is two nouns joined by a comma (brothers, sisters), not a
		/// single word.
		/// </summary>
		public static string Siblings
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Братья, сёстры";
					case "en": return "Siblings";
					case "uk": return "Брати, сестри";
					case "be": return "Браты, сёстры";
				}

				return String.Empty;
			}
		}

		public static string Signature
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Подпись";
					case "en": return "Signature";
					case "uk": return "Підпис";
					case "be": return "Подпіс";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Every case returns a registration label, "Register" in English, whatever the property is
		/// called.
		/// </summary>
		public static string SignIn
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Регистрация";
					case "en": return "Register";
					case "uk": return "Реєстрація";
					case "be": return "Рэгістрацыя";
				}

				return String.Empty;
			}
		}

        /// <summary>
        /// Three of the four literals are the same Cyrillic word; only the English one differs.
        /// </summary>
        public static string Site
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Сайт";
                    case "en": return "Site";
                    case "uk": return "Сайт";
                    case "be": return "Сайт";
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Outside English this is a plural adjective. The same holds for Ultraconservative and
        /// Uncertain, so these three share one grammatical shape.
        /// </summary>
        public static string Socialist
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Социалистические";
                    case "en": return "Socialist";
                    case "uk": return "Соціалістичні";
                    case "be": return "Сацыялістычныя";
                }

                return String.Empty;
            }
        }

		public static string Sorting
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Сортировка";
					case "en": return "Sorting";
					case "uk": return "Сортування";
					case "be": return "Сартыроўка";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// In English this is the bare word "Spam", while the other three literals describe the act
		/// of sending it out in bulk.
		/// </summary>
		public static string Spam
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Рассылка спама";
					case "en": return "Spam";
					case "uk": return "Розсилка спаму";
					case "be": return "Рассылка спама";
				}

				return String.Empty;
			}
		}

		public static string SpamPageShowsUpInSearch
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Рекламная страница, засоряющая поиск";
					case "en": return "Spam page shows up in search";
					case "uk": return "Рекламна сторінка, яка засмічує пошук";
					case "be": return "Рэкламная старонка, якая засмечвае пошук";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Another _F/_M/_S verb set with identical English across all three. The object phrase in
		/// each language does not change between the three.
		/// </summary>
		public static string startedFollowingYou_F
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "подписалась на Ваши обновления";
					case "en": return "started following you";
					case "uk": return "підписалася на Ваші оновлення";
					case "be": return "падпісалася на Вашыя абраўленні";
				}

				return String.Empty;
			}
		}

		public static string startedFollowingYou_M
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "подписался на Ваши обновления";
					case "en": return "started following you";
					case "uk": return "підписався на Ваші оновлення";
					case "be": return "падпісаўся на Вашыя абнаўленні";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Plural form, the counterpart of sharedYourPost_S and sharedYourVideo_S.
		/// </summary>
		public static string startedFollowingYou_S
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "подписались на Ваши обновления";
					case "en": return "started following you";
					case "uk": return "підписалися на Ваші оновлення";
					case "be": return "падпісаліся на Вашыя абнаўленні";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// English gives two words, while the other three literals are a single noun meaning
		/// "beginning".
		/// </summary>
		public static string StartTime
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Начало";
					case "en": return "Start time";
					case "uk": return "Початок";
					case "be": return "Пачатак";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// The English literal says "a name", not "the name" as the property name does. Callers
		/// receive the literal text.
		/// </summary>
		public static string StartTypingTheName
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Начните вводить имя";
					case "en": return "Start typing a name";
					case "uk": return "Почніть вводити ім'я";
					case "be": return "Пачніце ўводзіць імя";
				}

				return String.Empty;
			}
		}

		public static string StartTypingTheTitle
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Начните вводить название";
					case "en": return "Start typing a title";
					case "uk": return "Почніть вводити назву";
					case "be": return "Пачніце ўводзіць назву";
				}

				return String.Empty;
			}
		}

		public static string Sticker
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Стикер";
					case "en": return "Sticker";
					case "uk": return "Стікер";
					case "be": return "Стыкер";
				}

				return String.Empty;
			}
		}

		public static string Subscriptions
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Подписки";
					case "en": return "Subscriptions";
					case "uk": return "Підписки";
					case "be": return "Падпіскі";
				}

				return String.Empty;
			}
		}

		public static string Suggestions
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Рекомендации";
					case "en": return "Suggestions";
					case "uk": return "Рекомендації";
					case "be": return "Рэкамендацыі";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// English uses the plural "Suggestions", while the other three literals are singular.
		/// </summary>
		public static string SuggestionsFrom
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Рекомендация от";
					case "en": return "Suggestions from";
					case "uk": return "Рекомендація від";
					case "be": return "Рэкамендацыя ад";
				}

				return String.Empty;
			}
		}

		public static string Support
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Поддержка";
					case "en": return "Support";
					case "uk": return "Підтримка";
					case "be": return "Падтрымка";
				}

				return String.Empty;
			}
		}

		public static string SupportAgent
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Агент поддержки";
					case "en": return "Support agent";
					case "uk": return "Агент підтримки ";
					case "be": return "Агент падтрымкі";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// First of three count-dependent forms. 1 holds the singular; 2 and 3 hold the forms that
		/// Russian, Ukrainian and Belarusian use after counts such as 3 and 5 respectively. None of
		/// these properties takes a count, so the caller picks the form.
		/// </summary>
		public static string tagInPhoto1
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "отметка на фотографии";
					case "en": return "tag in photo";
					case "uk": return "позначка на фотографії";
					case "be": return "пазнака на фотаздымку";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Russian example: 3 pairs with "отметки" here and 5 pairs with "отметок" from
		/// tagInPhotos3. The grammar follows the last digits, so 21 takes form 1 and 12 takes form
		/// 3.
		/// </summary>
		public static string tagInPhotos2
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "отметки на фотографиях";
					case "en": return "tags in photos";
					case "uk": return "позначки на фотографіях";
					case "be": return "пазнакі на фотаздымках";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// The English literal is the same as in tagInPhotos2. A caller that uses only two English
		/// forms still has to keep all three available for the other languages.
		/// </summary>
		public static string tagInPhotos3
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "отметок на фотографиях";
					case "en": return "tags in photos";
					case "uk": return "позначок на фотографіях";
					case "be": return "пазнак на фотаздымках";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// "Service" stays lower case in the Russian, Ukrainian and Belarusian literals, while all
		/// three English words are capitalised.
		/// </summary>
		public static string TermsOfService
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Правила сервиса";
					case "en": return "Terms of Service";
					case "uk": return "Правила сервісу";
					case "be": return "Правілы сэрвіса";
				}

				return String.Empty;
			}
		}

		public static string Title
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Название";
					case "en": return "Title";
					case "uk": return "Назва";
					case "be": return "Назва";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Lower-case twin of To. C# identifiers are case-sensitive, so both names can exist side
		/// by side. The literals differ only in the case of their first letter.
		/// </summary>
		public static string to
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "до";
					case "en": return "to";
					case "uk": return "до";
					case "be": return "да";
				}

				return String.Empty;
			}
		}


		public static string To
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "До";
					case "en": return "To";
					case "uk": return "До";
					case "be": return "Да";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Lower-case fragment. Outside English it is a single dative noun with no separate
		/// preposition, because the case ending carries the "to" meaning.
		/// </summary>
		public static string toCommunity
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "сообществу";
					case "en": return "to community";
					case "uk": return "спільноті";
					case "be": return "суполцы";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Capitalised counterpart of toCommunity, for use where the phrase begins a label.
		/// </summary>
		public static string ToCommunity
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Сообществу";
					case "en": return "To community";
					case "uk": return "Спільноті";
					case "be": return "Суполцы";
				}

				return String.Empty;
			}
		}

		public static string Today
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Сегодня";
					case "en": return "Today";
					case "uk": return "Сьогодні";
					case "be": return "Сёння";
				}

				return String.Empty;
			}
		}

        /// <summary>
        /// The fragment ends in a preposition and has no trailing space, so a time value appended
        /// after it needs its own separating space.
        /// </summary>
        public static string todayAt
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "сегодня в";
                    case "en": return "today at";
                    case "uk": return "сьогодні о";
                    case "be": return "сёння ў";
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Outside English the menu name appears in guillemets; the English literal has no
        /// quotation marks.
        /// </summary>
        public static string ToLaunchMenu
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "В меню «Пуск»";
                    case "en": return "To Start Menu";
                    case "uk": return "В меню «Пуск»";
                    case "be": return "У меню «Пуск»";
                }

                return String.Empty;
            }
        }

		public static string Tomorrow
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Завтра";
					case "en": return "Tomorrow";
					case "uk": return "Завтра";
					case "be": return "Заўтра";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// The possessive has a fixed gender in each language: feminine in Russian, masculine in
		/// Ukrainian and Belarusian. Appending an arbitrary noun can therefore produce a mismatch.
		/// toYourPost and toYourVideo return whole phrases with the noun included.
		/// </summary>
		public static string toYour
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "на Вашу";
					case "en": return "to your";
					case "uk": return "на Ваш";
					case "be": return "на Ваш";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Complete phrase with the noun included, so no gender agreement is left for the caller.
		/// </summary>
		public static string toYourPost
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "на Вашу запись";
					case "en": return "to your post";
					case "uk": return "на Ваш запис";
					case "be": return "на Ваш запіс";
				}

				return String.Empty;
			}
		}

		public static string toYourVideo
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "на Вашу видеозапись";
					case "en": return "to your video";
					case "uk": return "на Ваш відеозапис";
					case "be": return "на Ваш відэазапіс";
				}

				return String.Empty;
			}
		}

		public static string TrafficEncryption
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Шифрование трафика";
					case "en": return "Traffic encryption";
					case "uk": return "Шифрування трафіку";
					case "be": return "Шыфраванне трафіка";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Each Type* property returns an imperative prompt. Outside English the verb is a polite
		/// "enter", not a literal "type".
		/// </summary>
		public static string TypeAlbumTitle
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Введите название альбома";
					case "en": return "Type album title";
					case "uk": return "Введіть назву альбому";
					case "be": return "Увядзіце назву альбома";
				}

				return String.Empty;
			}
		}

		public static string TypeListTitle
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Введите название списка";
					case "en": return "Type list title";
					case "uk": return "Введіть назву списку";
					case "be": return "Увядзіце назву спіса";
				}
				
				return String.Empty;
			}
		}

		public static string TypeMessage
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Введите сообщение";
					case "en": return "Type message";
					case "uk": return "Введіть повідомлення";
					case "be": return "Увядзіце паведамленне";
				}

				return String.Empty;
			}
		}

		public static string TypePostText
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Введите текст записи";
					case "en": return "Type post text";
					case "uk": return "Введіть текст запису";
					case "be": return "Увядзіце тэкст запісу";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// The English literal says "status message", while the other three literals use only the
		/// word for "status".
		/// </summary>
		public static string TypeStatusMessage
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Введите статус";
					case "en": return "Type status message";
					case "uk": return "Введіть статус";
					case "be": return "Увядзіце статус";
				}

				return String.Empty;
			}
		}

		public static string TypeTheCodeFromThePicture
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Введите код с изображения";
					case "en": return "Type the code from the picture";
					case "uk": return "Введіть код із зображення";
					case "be": return "Увядзіце код з выявы";
				}

				return String.Empty;
			}
		}

		public static string Ultraconservative
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Ультраконсервативные";
					case "en": return "Ultraconservative";
					case "uk": return "Ультраконсервативні";
					case "be": return "Ультракансерватыўныя";
				}

				return String.Empty;
			}
		}

		public static string Unblock
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Разблокировать";
					case "en": return "Unblock";
					case "uk": return "Розблокувати";
					case "be": return "Разблакаваць";
				}

				return String.Empty;
			}
		}

		public static string Uncertain
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Возможные";
					case "en": return "Uncertain";
					case "uk": return "Можливі";
					case "be": return "Магчымыя";
				}

				return String.Empty;
			}
		}

		public static string Unfollow
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Отписаться";
					case "en": return "Unfollow";
					case "uk": return "Відписатися";
					case "be": return "Адпісацца";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Outside English the literal is an upper-case abbreviation, not a translated word.
		/// </summary>
		public static string University
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "ВУЗ";
					case "en": return "University";
					case "uk": return "ВНЗ";
					case "be": return "ВНУ";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// The Ukrainian literal writes its abbreviation in lower case inside the phrase, while the
		/// Russian and Belarusian literals use their own forms.
		/// </summary>
		public static string UniversityFriends
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Друзья по вузу";
					case "en": return "University friends";
					case "uk": return "Друзі по внзу";
					case "be": return "Сябры па ВНУ";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// In English this is a single verb; the other three literals mean "no longer like".
		/// </summary>
		public static string Unlike
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Больше не нравится";
					case "en": return "Unlike";
					case "uk": return "Більше не подобається";
					case "be": return "Больш не падабаецца";
				}

				return String.Empty;
			}
		}

		public static string Unpin
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Открепить";
					case "en": return "Unpin";
					case "uk": return "Відкріпити";
					case "be": return "Адмацаваць";
				}

				return String.Empty;
			}
		}

		public static string Unread
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Не прочитано";
					case "en": return "Unread";
					case "uk": return "Не прочитано";
					case "be": return "Не прачытана";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Only _F and _M exist for this phrase, with no _S variant. Unlike the shared* and
		/// startedFollowingYou sets, the English text also changes here: "her" versus "his".
		/// </summary>
		public static string updatedProfilePhoto_F
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "обновила фотографию страницы";
					case "en": return "updated her profile photo";
					case "uk": return "оновила фотографію сторінки";
					case "be": return "абнавіла фотаздымак старонкі";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Masculine form; in English it differs from _F only in the possessive pronoun.
		/// </summary>
		public static string updatedProfilePhoto_M
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "обновил фотографию страницы";
					case "en": return "updated his profile photo";
					case "uk": return "оновив фотографію сторінки";
					case "be": return "абнавіў фотаздымак старонкі";
				}

				return String.Empty;
			}
		}

		public static string UploadAudio
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Загрузить аудиозапись";
					case "en": return "Upload audio";
					case "uk": return "Завантажити аудіозапис";
					case "be": return "Загрузіць аўдыязапіс";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Full sentence with its own full stop in every language, like SendingOfThisMessageFailed.
		/// </summary>
		public static string UploadingMayTakeSeveralMinutes
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Загрузка может длиться несколько минут.";
					case "en": return "Uploading may take several minutes.";
					case "uk": return "Завантаження може тривати кілька хвилин.";
					case "be": return "Загрузка можа цягнуцца некалькі хвілін.";
				}

				return String.Empty;
			}
		}

		public static string UploadNewPhoto
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Загрузить новую фотографию";
					case "en": return "Upload new photo";
					case "uk": return "Завантажити нову фотографію";
					case "be": return "Загрузіць новы фотаздымак";
				}

				return String.Empty;
			}
		}

		public static string UploadVideo
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Загрузить видеозапись";
					case "en": return "Upload video";
					case "uk": return "Завантажити відеозапис";
					case "be": return "Загрузіць відэазапіс";
				}

				return String.Empty;
			}
		}

		public static string VerbalAbuse
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Оскорбление";
					case "en": return "Verbal abuse";
					case "uk": return "Образа";
					case "be": return "Абраза";
				}

				return String.Empty;
			}
		}

		public static string VerifiedPage
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Подтверждённая страница";
					case "en": return "Verified page";
					case "uk": return "Підтверджена сторінка";
					case "be": return "Пацверджаная старонка";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// The Ukrainian and Belarusian literals are the same word.
		/// </summary>
		public static string Version
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Версия";
					case "en": return "Version";
					case "uk": return "Версія";
					case "be": return "Версія";
				}

				return String.Empty;
			}
		}

		public static string VeryNegative
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Резко негативное";
					case "en": return "Very negative";
					case "uk": return "Різко негативне";
					case "be": return "Рэзка адмоўнае";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// The service name stays in Latin script in every language; only the preposition before it
		/// is translated.
		/// </summary>
		public static string viaInstagram
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "через Instagram";
					case "en": return "via Instagram";
					case "uk": return "через Instagram";
					case "be": return "праз Instagram";
				}

				return String.Empty;
			}
		}

        /// <summary>
        /// Capitalised singular heading. video1 returns the lower-case form of the same noun and
        /// starts the count set.
        /// </summary>
        public static string Video
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Видеозапись";
                    case "en": return "Video";
                    case "uk": return "Відеозапис";
                    case "be": return "Відэазапіс";
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Count form 1. Russian example: 1 pairs with "видеозапись", 4 with video2's "видеозаписи"
        /// and 5 with video3's "видеозаписей". The caller makes the choice, since no count is
        /// passed in.
        /// </summary>
        public static string video1
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "видеозапись";
                    case "en": return "video";
                    case "uk": return "відеозапис";
                    case "be": return "відэазапіс";
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// English drops to a single plural here, and video3 repeats the same English literal.
        /// </summary>
        public static string video2
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "видеозаписи";
                    case "en": return "videos";
                    case "uk": return "відеозаписи";
                    case "be": return "відэазапісы";
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Form used after counts such as 5 or 11 in Russian. The English literal matches video2.
        /// </summary>
        public static string video3
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "видеозаписей";
                    case "en": return "videos";
                    case "uk": return "відеозаписів";
                    case "be": return "відэзапісаў";
                }

                return String.Empty;
            }
        }

		public static string VideoEditing
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Изменение видеозаписи";
					case "en": return "Video editing";
					case "uk": return "Зміна відеозапису";
					case "be": return "Змена відэзапісу";
				}

				return String.Empty;
			}
		}

        /// <summary>
        /// Capitalised plural heading that uses the full noun, the same one as in the video1 count
        /// forms.
        /// </summary>
        public static string Videos
        {
            get
            {
                switch (API.Lang)
                {
                    case "ru": return "Видеозаписи";
                    case "en": return "Videos";
                    case "uk": return "Відеозаписи";
                    case "be": return "Відэазапісы";
                }

                return String.Empty;
            }
        }

		/// <summary>
		/// The English literal is the same as in Videos, but the other three literals use the short
		/// word for video. The choice between the two properties is visible only outside English.
		/// </summary>
		public static string Videos_
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Видео";
					case "en": return "Videos";
					case "uk": return "Відео";
					case "be": return "Відэа";
				}

				return String.Empty;
			}
		}

		public static string VideoSending
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Отправка видеозаписи";
					case "en": return "Video sending";
					case "uk": return "Надсилання відеозапису";
					case "be": return "Адпраўка відэазапісу";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Ends in a preposition, so it reads as a phrase only when a name is appended after it.
		/// </summary>
		public static string VideosOf
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Видеозаписи с";
					case "en": return "Videos of";
					case "uk": return "Відеозаписи з";
					case "be": return "Відэазапісы з";
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Complete phrase with the pronoun included. Russian and Belarusian use a longer form of
		/// the preposition before it than VideosOf does.
		/// </summary>
		public static string VideosOfMe
		{
			get
			{
				switch (API.Lang)
				{
					case "ru": return "Видеозаписи со мной";
					case "en": return "Videos of me";
					case "uk": return "Відеозаписи зі мною";
					case "be": return "Відэазапісы са мной";
				}

				return String.Empty;
			}
		}
	}
}

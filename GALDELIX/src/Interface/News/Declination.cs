using GALDELIX.Common.Core;

namespace GALDELIX.Interface.News
{
    /// <summary>
    /// The case a counted word takes.
    /// </summary>
    public enum DeclinationCase
    {
        /// <summary>
        /// The form that follows the number when it is read out, as in "21 vote, 23 votes".
        /// </summary>
        Human
    }

    /// <summary>
    /// Counted words in the form their number asks for; the number itself is left to the caller.
    /// </summary>
    public static class Declination
    {
        public enum DeclinationWord
        {
            Vote
        }

        /// <summary>
        /// The word for n, chosen by the rules of Functions.GetPadegedPhrase (0 takes the form of
        /// many).
        /// </summary>
        public static string GetDeclination(int n, DeclinationCase declinationCase, DeclinationWord word)
        {
            string[] forms = null;
            switch (word)
            {
                case DeclinationWord.Vote:
                    forms = new[] { Localizations.vote1, Localizations.vote2, Localizations.vote3 };
                    break;
            }
            switch (declinationCase)
            {
                case DeclinationCase.Human:
                    if (n == 0)
                        return forms[2];
                    var phrase = Functions.GetPadegedPhrase(n, forms[0], forms[1], forms[2]);
                    return phrase.Substring(phrase.IndexOf(' ') + 1);
            }
            return forms[2];
        }
    }
}

namespace GALDELIX.Common.Helpers
{
    /// <summary>
    /// Pairs a conversation id with its kind.
    /// Two ids are equal when both the id and the kind are; the text form is the kind's letter and
    /// the id ("c5" a chat, "e5" an email, "d5" a dialog), as the caches key them.
    /// </summary>
    public sealed class ConvId
    {
        public string Id { get; set; }
        public ConvType Type { get; set; }

        /// <summary>
        /// Reads the text form back; a bare number is a dialog.
        /// </summary>
        public static ConvId Parse(string s)
        {
            if (s.Length > 1 && (s[0] == 'c' || s[0] == 'e' || s[0] == 'd'))
                return new ConvId { Id = s.Substring(1), Type = s[0] == 'c' ? ConvType.Chat : s[0] == 'e' ? ConvType.Email : ConvType.Dialog };
            return new ConvId { Id = s, Type = ConvType.Dialog };
        }

        public override string ToString()
        {
            return (Type == ConvType.Chat ? "c" : Type == ConvType.Email ? "e" : "d") + Id;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ConvId;
            return !ReferenceEquals(other, null) && other.Id == Id && other.Type == Type;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public static bool operator ==(ConvId a, ConvId b)
        {
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        }

        public static bool operator !=(ConvId a, ConvId b)
        {
            return !(a == b);
        }
    }
}

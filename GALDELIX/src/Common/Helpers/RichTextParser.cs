using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;
using GALDELIX.Interface.News;
using GALDELIX.Interface.Profile;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;

namespace GALDELIX.Common.Helpers
{
    /// <summary>
    /// Writes a post's, comment's or message's text into a RichTextBlock: links open through
    /// Links.OpenLink, mentions such as [id1|Name] or [club1|Name] open the profile, hashtags open
    /// the news search; line breaks stand. GetText reads back what is shown.
    /// </summary>
    public static class RichTextParser
    {
        private static readonly Regex Tokens = new Regex(@"\[(id|club|public|event)(\d+)\|([^\]]+)\]|(https?://[^\s]+|www\.[^\s]+)|(#[\w@]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// With lines above 0 the block shows at most that many lines and cuts the rest.
        /// </summary>
        public static void SetText(RichTextBlock block, string text, int lines = 0)
        {
            block.Blocks.Clear();
            block.MaxLines = lines;
            if (text == null)
                return;

            var paragraph = new Paragraph();
            var at = 0;
            foreach (Match m in Tokens.Matches(text))
            {
                AddPlain(paragraph, text.Substring(at, m.Index - at));
                at = m.Index + m.Length;

                if (m.Groups[1].Success)
                {
                    // A user keeps the id, a community gets the minus ProfilePage takes.
                    var id = (m.Groups[1].Value.ToLower() == "id" ? "" : "-") + m.Groups[2].Value;
                    paragraph.Inlines.Add(Link(m.Groups[3].Value, () => StaticObjects.RootFrame.Navigate(typeof(ProfilePage), id)));
                }
                else if (m.Groups[4].Success)
                {
                    var url = m.Groups[4].Value;
                    paragraph.Inlines.Add(Link(url, () => Links.OpenLink(new Uri((url.Contains("://") ? "" : "http://") + url), false, true)));
                }
                else
                {
                    var tag = m.Groups[5].Value;
                    paragraph.Inlines.Add(Link(tag, () => StaticObjects.RootFrame.Navigate(typeof(NewsPage), "search" + tag)));
                }
            }
            AddPlain(paragraph, text.Substring(at));
            block.Blocks.Add(paragraph);
        }

        /// <summary>
        /// The text the block shows, links written as their titles; null for an empty block.
        /// </summary>
        public static string GetText(RichTextBlock block)
        {
            if (block.Blocks.Count == 0)
                return null;

            var result = new StringBuilder();
            foreach (var paragraph in block.Blocks.OfType<Paragraph>())
            {
                if (result.Length > 0)
                    result.Append('\n');
                foreach (var inline in paragraph.Inlines)
                    Append(result, inline);
            }
            return result.ToString();
        }

        private static void Append(StringBuilder result, Inline inline)
        {
            if (inline is Run run)
                result.Append(run.Text);
            else if (inline is LineBreak)
                result.Append('\n');
            else if (inline is Span span)
                foreach (var inner in span.Inlines)
                    Append(result, inner);
        }

        private static void AddPlain(Paragraph paragraph, string text)
        {
            var parts = text.Replace("\r", "").Split('\n');
            for (var i = 0; i < parts.Length; i++)
            {
                if (i > 0)
                    paragraph.Inlines.Add(new LineBreak());
                if (parts[i] != "")
                    paragraph.Inlines.Add(new Run { Text = parts[i] });
            }
        }

        private static Hyperlink Link(string text, Action open)
        {
            var link = InTextLink.GetContainer(text);
            link.Click += (o, e) => open();
            return link;
        }
    }
}

/*
 * Builds a word-wrapping WPF TextBlock in which each brace-delimited span of the text becomes a
 * clickable hyperlink, bound by position to one of the supplied actions. Text between, before and
 * after the links is added as plain runs. Text with no braced span is set directly, and the
 * actions are then ignored.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Text.RegularExpressions;

namespace zalnomex.CallIt.Frontend.Tools
{
    public static class HyperlinkTools
    {
        /// <summary>
        /// The lazy match takes the shortest span to the next closing brace, so "{a} and {b}" gives
        /// two links, not one; at least one character is required, so a bare "{}" stays as text.
        /// </summary>
        private static readonly Regex Regex = new Regex(@"{(.+?)}", RegexOptions.Compiled);

        public static TextBlock CreateTextBlockWithHyperlinks(string text, params Action[] hyperlinkActions)
        {
            TextBlock txtBlock = new TextBlock();
            txtBlock.TextWrapping = TextWrapping.Wrap;

            var hyperlinks = Regex.Matches(text).OfType<Match>().ToList();

            if (hyperlinks.Any())
            {
                // Actions are checked only when the text has links; text without braces accepts
                // null or any number of actions.
                if (hyperlinkActions == null)
                    throw new ArgumentNullException("hyperlinkActions");
                // The i-th braced span gets the i-th action, so the counts must match exactly.
                if (hyperlinks.Count != hyperlinkActions.Length)
                    throw new ArgumentException("There are " + hyperlinkActions.Length + " hyperlink actions given but " + hyperlinks.Count + " hyperlinks in the text.", "hyperlinkActions");

                int lastLinkEnd = 0;

                for (int i = 0; i < hyperlinks.Count; i++)
                {
                    var hyperlink = hyperlinks[i];

                    // Skips empty runs when two links are adjacent or the text starts with a link.
                    if (hyperlink.Index > lastLinkEnd)
                    {
                        var precedingText = text.Substring(lastLinkEnd, hyperlink.Index - lastLinkEnd);
                        txtBlock.Inlines.Add(precedingText);
                    }

                    Hyperlink link = new Hyperlink();
                    // A NavigateUri is needed for RequestNavigate to fire; the placeholder URI
                    // itself is never opened, since the handler only runs the action.
                    link.NavigateUri = new Uri("about:blank");
                    // Copied to a local inside the loop so each handler keeps its own action.
                    var action = hyperlinkActions[i];
                    link.RequestNavigate += (s, e) => action();
                    txtBlock.Inlines.Add(link);

                    // Trim the curly braces {}
                    var hyperlinkText = hyperlink.Value.Substring(1, hyperlink.Value.Length - 2);
                    link.Inlines.Add(hyperlinkText);

                    // For "Click {here} now", the match has index 6 and length 6, so the next text
                    // starts at 12, giving " now".
                    lastLinkEnd = hyperlink.Index + hyperlink.Length;

                    if (i == hyperlinks.Count - 1)
                    {
                        // Added even when empty, which happens when the text ends with a link.
                        var suffixText = text.Substring(lastLinkEnd);
                        txtBlock.Inlines.Add(suffixText);
                    }
                }
            }
            else
            {
                txtBlock.Text = text;
            }

            return txtBlock;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;

namespace zalnomex.CallIt.Frontend.Tools
{
	public static class HyperlinkTools
	{
		#region Private static members

		private static readonly Regex reHyperlink;

		#endregion  //  Private static members

		#region Construction

		static HyperlinkTools()
		{
			// Lazy match stops at the first closing bracket, so "Call [home] or [office]" yields
			// two links, "home" and "office"; Singleline lets link text span line breaks.
			reHyperlink = new Regex(@"\[(.+?)\]", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline);
		}

		#endregion  //  Construction

		#region Public methods

		/// <summary>
		/// Creates a textblock with hyperlinks made out of the supplied text. 
		/// </summary>
		/// <param name="text">The text from which to create the textblock. Embed hyperlinks between square brackets, i.e. [item].</param>
		/// <param name="hyperlinkActions">An array of actions to execute when the user clicks the hyperlink (in sequence of appearance).</param>
		/// <returns>A new textblock filled with the supplied text and containing hyperlinks.</returns>
		public static TextBlock CreateTextBlockWithHyperlinks(string text, params Action[] hyperlinkActions)
		{
			TextBlock txt = new TextBlock();
			txt.TextWrapping = TextWrapping.Wrap;
			List<Match> matches = reHyperlink.Matches(text).OfType<Match>().ToList();

			// Without brackets the text is shown as is and the actions are ignored, even when
			// null.
			if (matches.Any())
			{
				if (hyperlinkActions == null)
					throw new ArgumentNullException("hyperlinkActions");
				// One action per bracketed word, applied in order of appearance.
				if (matches.Count != hyperlinkActions.Length)
					throw new ArgumentOutOfRangeException(string.Format("Action array should contain same amount of items as hyperlinkActions ({1}).", hyperlinkActions.Length, matches.Count), "hyperlinkActions");

				int last = 0;
				for (int i = 0; i < matches.Count; i++)
				{
					// Get match
					Match m = matches[i];

					// See if a normal text precedes the hyperlink
					if (m.Index > last)
					{
						string normalText = text.Substring(last, m.Index - last);
						txt.Inlines.Add(normalText);
					}

					// Add hyperlink as inline
					Hyperlink link = new Hyperlink();
					// The click raises RequestNavigate only when NavigateUri is set.
					link.NavigateUri = new Uri("http://link");
					// Copied to a local so each handler keeps its own action instead of reading
					// the shared loop index when clicked.
					Action action = hyperlinkActions[i];
					link.RequestNavigate += (d, e) => action();
					link.Inlines.Add(m.Groups[1].Value);
					txt.Inlines.Add(link);

					// Store last
					last = m.Index + m.Length;

					// Add remaining text
					if (i == matches.Count - 1)
					{
						// Text after the last link; this may be an empty string.
						string normalText = text.Substring(last);
						txt.Inlines.Add(normalText);
					}
				}
			}
			else
				txt.Text = text;

			return txt;
		}

		#endregion  //  Public methods
	}
}

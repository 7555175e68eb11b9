/*
 * Looks up contact records on configured web pages, either forward by name and city or in reverse
 * by phone number. The public async methods hand the work to an AsyncOperation and complete it
 * with a list, or with null when the crawler is disabled or anything throws. The profiles used are
 * those that are active, have the URL scheme for that kind of search and match the current thread
 * culture; they are taken in ascending Rank. For each profile the code fills the URL placeholders
 * and fetches the page with a GET. It then cuts the page into entries at each PageMatch hit and
 * applies the field patterns to each entry, decoding the text as each pattern specifies. One
 * shared instance is reachable through Current.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared.Async;
using NLog;

namespace zalnomex.CallIt.Frontend.Crawler
{
    public class ContactCrawler
    {
        #region Statics

        /// <summary>
        /// Lock used only to guard the lazy creation in Current.
        /// </summary>
        static readonly object sync = new object();
        static readonly Logger logger = LogManager.GetLogger(typeof(ContactCrawler).FullName);
        /// <summary>
        /// Volatile, so the unlocked first check in Current sees a fully assigned instance.
        /// </summary>
        static volatile ContactCrawler instance;

        #endregion

        #region Fields

        /// <summary>
        /// When false, both CrawlContactsAsync overloads complete with null at once and send no
        /// request.
        /// </summary>
        private bool isEnabled;
        private ContactCrawlerProfiles profiles;

        #endregion

        #region Constructor

        public ContactCrawler()
        {
            Profiles = new ContactCrawlerProfiles();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Double-checked locking: the lock is taken only while no instance exists yet.
        /// </summary>
        public static ContactCrawler Current
        {
            get
            {
                if (instance == null)
                {
                    lock (sync)
                    {
                        if (instance == null)
                        {
                            instance = new ContactCrawler();
                        }
                    }
                }
                return instance;
            }
        }

        public Boolean IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public ContactCrawlerProfiles Profiles
        {
            get { return profiles; }
            set { profiles = value; }
        }

        #endregion

        #region Methods

        public AsyncOperation<List<ContactCrawlerResult>> CrawlContactsAsync(String number)
        {
            var asyncResult = new AsyncOperation<List<ContactCrawlerResult>>();

            // The operation is completed before it is returned, so a caller sees an already
            // finished result.
            if (!IsEnabled)
            {
                asyncResult.Complete(null);
                return asyncResult;
            }

            new AsyncOperation(delegate(AsyncOperation state)
                                                  {
                                                      if (logger.IsTraceEnabled)
                                                      {
                                                          logger.Trace(@"CrawlContactsAsync: Called for number ""{0}"".", number);
                                                      }

                                                      try
                                                      {
                                                          // ToList forces the lazy crawl to run inside this
                                                          // try, so an exception thrown while fetching or
                                                          // parsing is caught here. It is logged and turns
                                                          // into a null result rather than escaping.
                                                          List<ContactCrawlerResult> contacts = CrawlContacts(number).ToList();
                                                          asyncResult.Complete(contacts);
                                                      }
                                                      catch (Exception ex)
                                                      {
                                                          ExceptionHelper.LogException(ex);
                                                          asyncResult.Complete(null);
                                                      }
                                                  });

            return asyncResult;
        }

        public AsyncOperation<List<ContactCrawlerResult>> CrawlContactsAsync(string name, string city)
        {
            var asyncResult = new AsyncOperation<List<ContactCrawlerResult>>();

            if (!IsEnabled)
            {
                asyncResult.Complete(null);
                return asyncResult;
            }

            new AsyncOperation(delegate(AsyncOperation state)
                                                      {
                                                          if (logger.IsTraceEnabled)
                                                          {
                                                              logger.Trace(@"CrawlContactsAsync: Called for name ""{0}"" and city ""{1}"".", name, city);
                                                          }

                                                          try
                                                          {
                                                              List<ContactCrawlerResult> contacts = CrawlContacts(name, city).ToList();
                                                              asyncResult.Complete(contacts);
                                                          }
                                                          catch (Exception ex)
                                                          {
                                                              ExceptionHelper.LogException(ex);
                                                              asyncResult.Complete(null);
                                                          }
                                                      });

            return asyncResult;
        }

        private IEnumerable<ContactCrawlerResult> CrawlContacts(string name, string city)
        {
            // Profiles are taken in ascending Rank, and each profile's hits are yielded together,
            // so results stay grouped by profile in rank order.
            foreach (var item in Profiles.Where(ProfileIsActive).OrderBy(ProfileSortingByRank))
            {
                // Materializing each profile's results before yielding means every page request
                // and parse for that profile finishes before its first result goes out.
                var results = CrawlContacts(name, city, item).ToList();
                foreach (var result in results)
                {
                    yield return result;
                }
            }
        }

        private IEnumerable<ContactCrawlerResult> CrawlContacts(string number)
        {
            // The invariant culture has an empty name; in that case the filter below accepts every
            // active profile that has a reverse scheme, whatever its Culture.
            string culture = Thread.CurrentThread.CurrentCulture.Name;

            foreach (var item in Profiles.Where(_ =>
                                                    {
                                                        if (_.IsActive && !String.IsNullOrEmpty(_.UrlReverseScheme))
                                                        {
                                                            if (!String.Equals(culture, String.Empty))
                                                            {
                                                                return String.Equals(_.Culture, culture);
                                                            }
                                                            return true;
                                                        }
                                                        return false;
                                                    }).OrderBy(ProfileSortingByTimestamp))
            {
                var results = CrawlContacts(number, item).ToList();
                foreach (var result in results)
                {
                    yield return result;
                }
            }
        }

        private IEnumerable<ContactCrawlerResult> CrawlContacts(string name, string city, ContactCrawlerProfile profile)
        {
            // Both values are URL-encoded before substitution, so a name "Anna Berg" becomes
            // "Anna+Berg" in the query; a scheme without {c} simply ignores the city.
            var url = profile.UrlScheme.Replace("{t}", HttpUtility.UrlEncode(name)).Replace("{c}", HttpUtility.UrlEncode(city));
            // PostEncoding is passed as the Accept value and ResponseEncoding as the request
            // Content-Type.
            var pageContent = PerformRequest(url, profile.PostEncoding, profile.ResponseEncoding);
            return ExtractContacts(pageContent, profile);
        }

        private IEnumerable<ContactCrawlerResult> CrawlContacts(string number, ContactCrawlerProfile profile)
        {
            // Only the {t} placeholder is filled for reverse lookups.
            var url = profile.UrlReverseScheme.Replace("{t}", HttpUtility.UrlEncode(number));
            var pageContent = PerformRequest(url, profile.PostEncoding, profile.ResponseEncoding);
            return ExtractContacts(pageContent, profile);
        }

        /// <summary>
        /// Sends a GET with gzip decompression enabled, and defaults Content-Type to text/html when
        /// none is given. The body is decoded with the charset named in the response. Any failure
        /// is logged and returns an empty string, which yields no entries further on.
        /// </summary>
        private string PerformRequest(string url, string accept, string contentType)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = WebRequestMethods.Http.Get;
                request.Headers.Add(HttpRequestHeader.AcceptCharset, "UTF-8,*");
                request.AutomaticDecompression = DecompressionMethods.GZip;

                if (!String.IsNullOrEmpty(contentType))
                {
                    request.ContentType = contentType;
                }
                else
                {
                    request.ContentType = "text/html";
                }

                if (!String.IsNullOrEmpty(accept))
                {
                    request.Accept = accept;
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {

                    string responseContentType = response.Headers[HttpResponseHeader.ContentType];
                    // For "text/html; charset=ISO-8859-1" the capture is "ISO-8859-1". A response
                    // without a Content-Type header makes Regex.Match throw, which the outer catch
                    // turns into an empty page.
                    var charset = Regex.Match(responseContentType, @"charset=([^;]+)").Groups[1].Value;
                    Encoding sourceEncoding = Encoding.Default;

                    // An unknown charset name makes GetEncoding throw; this is swallowed, so
                    // Encoding.Default is used instead.
                    try
                    {
                        if (!String.IsNullOrEmpty(charset))
                        {
                            sourceEncoding = Encoding.GetEncoding(charset);
                        }
                    }
                    catch
                    {
                        // nothing to do here
                    }

                    using (Stream stream = response.GetResponseStream())
                    using (StreamReader reader = new StreamReader(stream, sourceEncoding))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.LogException(ex, String.Format(@"PerformRequest: Failed performing request for ""{0}"".", url));
                return string.Empty;
            }
        }

        private string ExtractValue(string html, string pattern)
        {
            // Skip(1) drops group 0, the whole match, so only capture groups count. The first
            // non-empty group wins; for pattern "(a)|(b)" on "b", group 1 is empty and "b" is
            // returned.
            IEnumerable<Group> results = Regex.Match(html, pattern, RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups.OfType<Group>().Skip(1);
            Group value = results.FirstOrDefault(_ => !String.IsNullOrEmpty(_.Value));

            // No match at all leaves every group empty, so the result is an empty string.
            if (value == null)
            {
                return String.Empty;
            }

            return value.Value;
        }

        /// <summary>
        /// With hits at 10 and 50 in an 80-character page, this yields the slices from 10 to 50 and
        /// from 50 to 80. Text before the first hit is never searched, and no hits yield nothing.
        /// </summary>
        private IEnumerable<string> AllMatches(string html, string pattern)
        {
            MatchCollection pageMatches = Regex.Matches(html, pattern, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            for (int i = 0; i < pageMatches.Count; i++)
            {
                // Each slice runs from the start of its entry to the start of the next entry or
                // the end of the page, so a field pattern finds its hit within that entry only.
                int end = (i + 1 < pageMatches.Count) ? pageMatches[i + 1].Index : html.Length;
                yield return html.Substring(pageMatches[i].Index, end - pageMatches[i].Index);
            }
        }

        private IEnumerable<ContactCrawlerResult> ExtractContacts(string html, ContactCrawlerProfile profile)
        {
            // Every entry is tied to the profile that produced it.
            var matches = AllMatches(html, profile.PageMatch).ToList();
            foreach (var pageHtml in matches)
            {
                var result = new ContactCrawlerResult();
                result.CrawlerProfile = profile;

                result.Name = ExtractName(pageHtml, profile.ContactNamePattern);
                // An entry whose name pattern finds nothing is dropped. The other fields may still
                // come back null.
                if (result.Name == null)
                {
                    continue;
                }

                result.Street = ExtractName(pageHtml, profile.ContactStreetPattern);
                result.ZipCode = ExtractName(pageHtml, profile.ContactZipCodePattern);
                result.City = ExtractName(pageHtml, profile.ContactCityPattern);
                result.PhoneNumber = ExtractName(pageHtml, profile.ContactPhoneNumberPattern);

                yield return result;
            }
        }

        string DecodeHtmlSentence(string value)
        {
            string result = HttpUtility.HtmlDecode(value);
            result = Regex.Replace(result, @"<[^>]+>", "").Trim();
            result = Regex.Replace(result, @"\\u([0-9a-fA-F]{4})", DecodeUnicodeMatch);
            return result;
        }

        /// <summary>
        /// A pattern may be written as "{%begin}regex{%end}format". The regex extracts the value
        /// and the format picks extra handling; a plain pattern is used whole, with no format.
        /// </summary>
        string ExtractName(string html, string pattern)
        {
            string format = null;
            string result;

            if (pattern.Contains(@"{%begin}"))
            {
                // The greedy first group runs to the last {%end}. For example, "{%begin}Tel:
                // (.*?)<{%end}nobreak" splits into the regex "Tel: (.*?)<" and the format
                // "nobreak".
                var foo = Regex.Match(pattern, @"{%begin}(.*){%end}(.*)");
                result = foo.Groups[1].Value;
                format = foo.Groups[2].Value;
            }
            else
            {
                result = pattern;
            }

            string exec = ExtractValue(html, result.Unescape());

            if (String.IsNullOrEmpty(exec))
            {
                // Null, not empty, signals "not found"; ExtractContacts relies on this for the
                // name field.
                return null;
            }

            if (String.Equals(format, "nobreak"))
            {
                // Removes <br>, <br/> and <br /> before tag stripping and decoding.
                exec = Regex.Replace(exec, @"<br\s*/?>", "");
            }

            exec = DecodeHtmlSentence(exec);

            if (format != null)
            {
                // The format is compared to these literal strings. "nobreak", or any other text,
                // applies no further decoder.
                switch (format)
                {
                    case "(?'value'[^<]+)":  
                        // Base64 decoded with Encoding.Default. Text that is not valid Base64
                        // throws FormatException, which reaches the catch in CrawlContactsAsync
                        // and nulls the whole search.
                        exec = DecodeBase64(exec);
                        break;

                    case "(?'value'&#[^<]+)":
                        exec = DecodeUrlBase64(exec);
                        break;

                    case "(?'value'&#x[^<]+)":
                        exec = Decode(exec);
                        break;

                    case "(?'value'&[^<]+)":
                        exec = DecodeHtml(exec);
                        break;

                    case "(?'value'%[^<]+)":
                        exec = UnescapeValue(exec);
                        break;
                }
            }

            // This turns "&lt;" left over from double-encoded text into "<" after all other
            // decoding is done.
            exec = Regex.Replace(exec, "&lt;", "<");
            return exec;
        }

        string UnescapeValue(string value)
        {
            return StringExtensions.Unescape(value).Trim();
        }

        /// <summary>
        /// Percent-decodes the text, so "%C3%A4" becomes "ä".
        /// </summary>
        string DecodeHtml(string value)
        {
            return Uri.UnescapeDataString(value);
        }

        string DecodeUrlBase64(string value)
        {
            // Percent-decodes first, then Base64: "SGk%3D" becomes "SGk=", then "Hi".
            return Encoding.Default.GetString(Convert.FromBase64String(Uri.UnescapeDataString(value)));
        }

        string DecodeBase64(string value)
        {
            return Encoding.Default.GetString(Convert.FromBase64String(value));
        }

        /// <summary>
        /// Characters from 65248 to 65373 are shifted down by 65248, so the fullwidth 'Ａ' (65313)
        /// becomes 'A' (65). All other characters are copied unchanged.
        /// </summary>
        string Decode(string value)
        {
            char[] str = new char[value.Length];
            for (int i = 0; i < value.Length; i += 1)
            {
                char c = value[i];
                if (c >= 65248 && c <= 65373)
                {
                    str[i] = (char)(c - 65248);
                }
                else
                {
                    str[i] = c;
                }
            }

            return new String(str);
        }

        /// <summary>
        /// Unlike the reverse-lookup filter, this always requires an exact Culture match, even when
        /// the current culture name is empty.
        /// </summary>
        private static bool ProfileIsActive(ContactCrawlerProfile profile)
        {
            if (profile.IsActive)
            {
                if (!String.IsNullOrEmpty(profile.UrlScheme))
                {
                    return String.Equals(profile.Culture, Thread.CurrentThread.CurrentCulture.Name);
                }
            }

            return false;
        }

        /// <summary>
        /// OrderBy is ascending and stable, so lower Rank comes first and equal ranks keep their
        /// order in Profiles.
        /// </summary>
        private static int ProfileSortingByRank(ContactCrawlerProfile profile)
        {
            return profile.Rank;
        }

        private static int ProfileSortingByTimestamp(ContactCrawlerProfile profile)
        {
            return profile.Rank;
        }

        private static string DecodeUnicodeMatch(Match match)
        {
            char c = (char)int.Parse(match.Groups[1].Value, NumberStyles.HexNumber);
            return c.ToString();
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Async;


namespace zalnomex.CallIt.Frontend.Crawler
{
    /// <summary>
    /// Looks up contacts in the directories described by Profiles; Current gives one shared
    /// instance, created on first use.
    /// </summary>
    public class ContactCrawler
    {
        // Static members
        private static readonly object m_SyncRoot = new object();
        private static readonly NLog.Logger logger = global::NLog.LogManager.GetLogger("zalnomex.CallIt.Frontend.Crawler.ContactCrawler");
        private static volatile ContactCrawler m_Instance;

        // Instance members
        private bool m_Enabled;
        private ContactCrawlerProfiles m_Profiles;

        // Constructors
        public ContactCrawler()
        {
            this.m_Profiles = new ContactCrawlerProfiles();
        }

        // Properties
        public static ContactCrawler Current
        {
            get
            {
                // Double-checked locking: the volatile field lets later reads skip the lock, and
                // the second check stops two threads that both saw null from creating two
                // instances.
                if (ContactCrawler.m_Instance == null)
                {
                    lock (ContactCrawler.m_SyncRoot)
                    {
                        if (ContactCrawler.m_Instance == null)
                        {
                            ContactCrawler.m_Instance = new ContactCrawler();
                        }
                    }
                }

                return ContactCrawler.m_Instance;
            }
        }
        public bool IsEnabled
        {
            get { return this.m_Enabled; }
            set { this.m_Enabled = value; }
        }
        public ContactCrawlerProfiles Profiles
        {
            get { return this.m_Profiles; }
            set { this.m_Profiles = value; }
        }

        // Methods
        public AsyncOperation<List<ContactCrawlerResult>> CrawlContactsAsync(string number)
        {
            AsyncOperation<List<ContactCrawlerResult>> asyncOp = AsyncOperations.Create<List<ContactCrawlerResult>>();
            asyncOp.AddState(AsyncOperations.New());

            return asyncOp; 
        }
        public AsyncOperation<List<ContactCrawlerResult>> CrawlContactsAsync(string name, string city)
        {
            AsyncOperation<List<ContactCrawlerResult>> asyncOp = AsyncOperations.Create<List<ContactCrawlerResult>>();
            asyncOp.AddState(AsyncOperations.New());

            return asyncOp; 
        }

        private IEnumerable<ContactCrawlerResult> QueryWithNameAndCity(string name, string city, ContactCrawlerProfile profile)
        {
            // Both placeholders are URL-encoded before insertion, so "Max Muster" becomes
            // "Max+Muster" in the query.
            var url = profile.QueryNameByNameUrl.Replace("{name}", HttpUtility.UrlEncode(name)).Replace("{city}", HttpUtility.UrlEncode(city));

            var response = this.ExecuteRequest(url, profile.Cookie, profile.ProxyAddress);

            return this.ExecuteQuery(response, profile);
        }

        private IEnumerable<ContactCrawlerResult> QueryWithNumber(string number, ContactCrawlerProfile profile)
        {
            var url = profile.QueryNameByNumberUrl.Replace("{number}", HttpUtility.UrlEncode(number));

            var response = this.ExecuteRequest(url, profile.Cookie, profile.ProxyAddress);

            return this.ExecuteQuery(response, profile);
        }
        /// <summary>
        /// Any failure is logged and turns into an empty page, so the query then yields no results
        /// instead of throwing.
        /// </summary>
        private string ExecuteRequest(string requestUrl, string cookie, string proxyAddress)
        {
            try
            {
                var request = (HttpWebRequest)HttpWebRequest.Create(requestUrl);
                request.UserAgent = @"Mozilla/5.0 (Windows NT 6.3; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/37.0.2062.120 Safari/537.36";
                request.Headers.Set(HttpRequestHeader.AcceptCharset, "ISO-8859-1,utf-8;q=0.7,*;q=0.3");
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                if (!String.IsNullOrEmpty(proxyAddress))
                {
                    request.Proxy = new WebProxy(proxyAddress);
                }
                else
                {
                    // With no profile proxy, requests still go through this fixed proxy, never
                    // direct.
                    request.Proxy = new WebProxy("proxy.example:80");
                }

                if (!String.IsNullOrEmpty(cookie))
                {
                    request.Headers.Set(HttpRequestHeader.Cookie, cookie);
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    var responseData = response.Headers[HttpResponseHeader.ContentType];
                    var responseEncoding = Regex.Match(responseData, "charset=([^;]+)").Groups[1].Value;

                    // Used when the Content-Type has no charset or names one GetEncoding does not
                    // know; that exception is swallowed.
                    var encoding = Encoding.Default;
                    try
                    {
                        if (String.IsNullOrEmpty(responseEncoding) == false)
                            encoding = Encoding.GetEncoding(responseEncoding);
                    }
                    catch
                    {
                    }

                    using (var stream = response.GetResponseStream())
                    using (var reader = new System.IO.StreamReader(stream, encoding))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, string.Format("Error while querying REGEX for URL '{0}'", requestUrl));

                return string.Empty;
            }
        }

        private string ExtractText(string content, string regex)
        {
            // Group 0 is skipped and the first non-empty capture wins, so a pattern may offer
            // alternative groups. Singleline lets "." cross line breaks.
            var regexResults = Regex.Match(content, regex, RegexOptions.Multiline | RegexOptions.Singleline).Groups
                                       .OfType<Group>()
                                       .Skip(1)
                                       .FirstOrDefault(m => ( false == String.IsNullOrEmpty(m.Value)) );

            if (regexResults == null)
            {
                return string.Empty;
            }
            else
            {
                return regexResults.Value;
            }
        }

        /// <summary>
        /// Each piece runs from its match to the next match or the end of the page, so a field
        /// pattern finds its first hit within that record.
        /// </summary>
        private IEnumerable<string> SplitText(string content, string regex)
        {
            var matches = Regex.Matches(content, regex, RegexOptions.Multiline | RegexOptions.Singleline);
            for (int i = 0; i < matches.Count; i++)
            {
                var end = (i + 1 < matches.Count) ? matches[i + 1].Index : content.Length;
                yield return content.Substring(matches[i].Index, end - matches[i].Index);
            }
        }
        /// <summary>
        /// A record with no name is dropped; the other fields may be null.
        /// </summary>
        private IEnumerable<ContactCrawlerResult> ExecuteQuery(string content, ContactCrawlerProfile profile)
        {
            var resLines = this.SplitText(content, profile.RegexExpression).ToList();

            foreach (var resLine in resLines)
            {
                var results = new ContactCrawlerResult();

                results.NameListProfile = profile;
                results.NamesResult = this.PreprocessNameResult(resLine, profile.NameRegexExpression);

                if (results.NamesResult == null)
                {
                    continue;
                }

                results.StreetResult = this.PreprocessNameResult(resLine, profile.StreetRegexExpression);
                results.ZipCodeResult = this.PreprocessNameResult(resLine, profile.ZipCodeRegexExpression);
                results.CityResult = this.PreprocessNameResult(resLine, profile.CityRegexExpression);
                results.NumberResult = this.PreprocessNameResult(resLine, profile.NumberRegexExpression);

                yield return results;
            }
        }

        /// <summary>
        /// An expression may end in "|routine", such as "&lt;b&gt;(.*?)&lt;/b&gt;|rot13". The
        /// greedy first group splits at the last pipe. The split happens before URL-unescaping, so
        /// a trailing alternation can be written with %7C to avoid being read as a routine.
        /// </summary>
        private string PreprocessNameResult(string content, string expression)
        {
            string regex = null;
            string routine = null;

            // split expression from decoding routine
            if (Regex.IsMatch(expression, "^(.*)\\|(\\w+)$"))
            {
                var routineMatch = Regex.Match(expression, "^(.*)\\|(\\w+)$");
                regex = routineMatch.Groups[1].Value;
                routine = routineMatch.Groups[2].Value;
            }
            else
            {
                regex = expression;
            }

            // split string from names
            var nameResult = this.ExtractText(content, Uri.UnescapeDataString(regex));
            // null, not empty, signals that the field was not found.
            if (String.IsNullOrEmpty(nameResult))
                return null;

            // strip unsecure seperate strings
            if (String.Equals(routine, "strip"))
            {
                // "strip" only removes whitespace, before any decoding; it has no case in the
                // switch below.
                nameResult = Regex.Replace(nameResult, "\\s+", string.Empty);
            }

            // decode some strings
            nameResult = PostProcessNameResult(nameResult);

            if (routine != null)
            {
                switch (routine)
                {
                    case "reverseBase64Decode":
                        {
                            nameResult = ReverseBase64Decode(nameResult);
                            break;
                        }

                    case "decodeBase64":
                        {
                            nameResult = DecodeBase64(nameResult);
                            break;
                        }

                    case "rot13":
                        {
                            nameResult = EatMyShortsAndRot13(nameResult);
                            break;
                        }

                    case "decodeHex":
                        {
                            nameResult = DecodeHex(nameResult);
                            break;
                        }

                    case "unescape":
                        {
                            nameResult = Unescape(nameResult);
                            break;
                        }
                }
            }

            // Catches any &nbsp; produced by a decoder, since HtmlDecode ran before the routine.
            nameResult = Regex.Replace(nameResult, "&nbsp;", " ");

            return nameResult;
        }

        private string PostProcessNameResult(string content)
        {
            var result = HttpUtility.HtmlDecode(content);
            result = Regex.Replace(result, "<[^>]*>", "").Trim();
            // Each %XX becomes the single char with that code, so "%41" becomes "A".
            result = Regex.Replace(result, "%([0-9A-Fa-f]{2})", m => ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString());

            return result;
        }

        private string Unescape(string content)
        {
            return Uri.UnescapeDataString(content).Trim();
        }

        private string DecodeHex(string content)
        {
            return content.HexDecode();
        }

        private string DecodeBase64(string content)
        {
            // Applies HexDecode first, then reads the result as Base64.
            return System.Text.Encoding.Default.GetString(Convert.FromBase64String(content.HexDecode()));
        }
        private string ReverseBase64Decode(string content)
        {
            return System.Text.Encoding.Default.GetString(Convert.FromBase64String(content));
        }
        private string EatMyShortsAndRot13(string content)
        {
            var cipherChars = new Char[content.Length];
            for (int i = 0; i < content.Length; i++)
            {
                char lastChar = content[i];
                // Only 'A' to 'K' are shifted down by 17, giving '0' to ':' ('A' 65 becomes '0'
                // 48). All other chars pass through unchanged.
                if ((lastChar >= 'A') && (lastChar <= 'K'))
                {
                    cipherChars[i] = (char)(lastChar - 17);
                }
                else
                {
                    cipherChars[i] = lastChar;
                }
            }

            return new String(cipherChars);
        }
    }
}

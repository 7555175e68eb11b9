using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Crawler;

namespace CallIt.Tests
{
    public class CrawlerTests
    {
        private const string Page = "<html><div class=\"entry\"><b>Anna Muster</b><i>Hauptstr. 1</i><u>10115</u><s>Berlin</s><em>030 1234</em></div>"
            + "<div class=\"entry\"><b>Bernd &amp; Co</b><i>Weg 2</i><u>20095</u><s>Hamburg</s><em>040 5678</em></div></html>";

        private static ContactCrawlerProfile Profile(string url, bool reverse)
        {
            return new ContactCrawlerProfile
            {
                Name = "Test", Culture = Thread.CurrentThread.CurrentCulture.Name,
                UrlScheme = reverse ? null : url, UrlReverseScheme = reverse ? url : null,
                PageMatch = "<div class=\"entry\">", ContactNamePattern = "<b>(.*?)</b>", ContactStreetPattern = "<i>(.*?)</i>",
                ContactZipCodePattern = "<u>(.*?)</u>", ContactCityPattern = "<s>(.*?)</s>", ContactPhoneNumberPattern = "<em>(.*?)</em>"
            };
        }

        /// <summary>Serves the page once on 127.0.0.1 and hands back the query the crawler sent.</summary>
        private static string Crawl(Func<ContactCrawler, zalnomex.CallIt.Shared.Async.AsyncOperation<System.Collections.Generic.List<ContactCrawlerResult>>> start,
            bool reverse, out System.Collections.Generic.List<ContactCrawlerResult> results)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                string query = null;
                var server = new Thread(() =>
                {
                    var context = listener.GetContext();
                    query = context.Request.Url.Query;
                    byte[] body = Encoding.UTF8.GetBytes(Page);
                    context.Response.ContentType = "text/html; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
                server.Start();
                var crawler = new ContactCrawler { IsEnabled = true };
                crawler.Profiles.Add(Profile("http://127.0.0.1:" + port + (reverse ? "/r?n={t}" : "/f?t={t}&c={c}"), reverse));
                var operation = start(crawler);
                Assert.True(operation.Wait(10000));
                server.Join(5000);
                results = operation.Result;
                return query;
            }
        }

        [Fact]
        public void ReverseLookupParsesEveryEntryOfTheServedPage()
        {
            System.Collections.Generic.List<ContactCrawlerResult> results;
            string query = Crawl(c => c.CrawlContactsAsync("0301234"), true, out results);

            Assert.Equal("?n=0301234", query);
            Assert.Equal(2, results.Count);
            Assert.Equal("Anna Muster", results[0].Name);
            Assert.Equal("Hauptstr. 1", results[0].Street);
            Assert.Equal("10115", results[0].ZipCode);
            Assert.Equal("Berlin", results[0].City);
            Assert.Equal("030 1234", results[0].PhoneNumber);
            Assert.Equal("Bernd & Co", results[1].Name);
        }

        [Fact]
        public void ForwardSearchSendsNameAndCityUrlEncoded()
        {
            System.Collections.Generic.List<ContactCrawlerResult> results;
            string query = Crawl(c => c.CrawlContactsAsync("Anna Muster", "Bad Homburg"), false, out results);

            Assert.Equal("?t=Anna+Muster&c=Bad+Homburg", query);
            Assert.Equal("Hamburg", results[1].City);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend;
using zalnomex.CallIt.Frontend.Crawler;
using zalnomex.CallIt.Frontend.ViewModels.Settings;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class CrawlerTests
    {
        private const string Page = "<html><div class=\"entry\"><b>Anna Muster</b><i>Hauptstr. 1</i><u>10115</u><s>Berlin</s><em>030 1234</em></div>"
            + "<div class=\"entry\"><b>Bernd &amp; Co</b><i>Weg 2</i><u>20095</u><s>Hamburg</s><em>040 5678</em></div></html>";

        internal static ContactCrawlerProfile Profile(ContactCrawlerProfile profile, string url, bool reverse)
        {
            profile.Name = "Test";
            profile.UrlScheme = reverse ? null : url;
            profile.UrlReverseScheme = reverse ? url : null;
            profile.PageMatch = "<div class=\"entry\">";
            profile.ContactNamePattern = "<b>(.*?)</b>";
            profile.ContactStreetPattern = "<i>(.*?)</i>";
            profile.ContactZipCodePattern = "<u>(.*?)</u>";
            profile.ContactCityPattern = "<s>(.*?)</s>";
            profile.ContactPhoneNumberPattern = "<em>(.*?)</em>";
            return profile;
        }

        /// <summary>Serves the page once on 127.0.0.1 and hands back the query the crawler sent.</summary>
        internal static string Crawl(Func<string, zalnomex.CallIt.Shared.Async.AsyncOperation<List<ContactCrawlerResult>>> start,
            out List<ContactCrawlerResult> results, string page = Page)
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
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (HttpListenerException) { return; } // no request came
                    query = context.Request.Url.Query;
                    byte[] body = Encoding.UTF8.GetBytes(page);
                    context.Response.ContentType = "text/html; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
                server.Start();
                var operation = start("http://127.0.0.1:" + port);
                Assert.True(operation.Wait(10000));
                server.Join(5000);
                results = operation.Result;
                return query;
            }
        }

        [Fact]
        public void ForwardSearchSendsNameAndCityUrlEncoded()
        {
            var crawler = new ContactCrawler { IsEnabled = true };
            List<ContactCrawlerResult> results;
            string query = Crawl(url => { crawler.Profiles.Add(Profile(new ContactCrawlerProfile { PostEncoding = "text/html" }, url + "/f?t={t}&c={c}", false)); return crawler.CrawlContactsAsync("Anna Muster", "Bad Homburg"); }, out results);

            Assert.Equal("?t=Anna+Muster&c=Bad+Homburg", query);
            Assert.Equal("Hamburg", results[1].City);
        }

        [Fact]
        public void AnEntryWithoutAStreetTakesNoneFromTheNextEntry()
        {
            var crawler = new ContactCrawler { IsEnabled = true };
            List<ContactCrawlerResult> results;
            Crawl(url => { crawler.Profiles.Add(Profile(new ContactCrawlerProfile(), url + "/r?n={t}", true)); return crawler.CrawlContactsAsync("0301234"); },
                out results, Page.Replace("<i>Hauptstr. 1</i>", ""));

            Assert.True(string.IsNullOrEmpty(results[0].Street));
            Assert.Equal("Weg 2", results[1].Street);
        }

        [Fact]
        public void AProfileAddedOnTheSettingsPageLooksUpANumberUnderAGermanCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            var page = new ContactCrawlerSettingsViewModel();
            page.Initialize();
            try
            {
                List<ContactCrawlerResult> results;
                string query = Crawl(url =>
                {
                    page.AddProfile();
                    Profile(page.SelectedProfile, url + "/r?n={t}", true);
                    page.IsCrawlerEnabled = true;
                    page.Save();
                    ApplicationManager.Current.SaveConfiguration();
                    return ContactCrawler.Current.CrawlContactsAsync("0301234");
                }, out results);

                Assert.Equal("?n=0301234", query);
                Assert.Equal(2, results.Count);
                Assert.Equal("Anna Muster", results[0].Name);
                Assert.Equal("Hauptstr. 1", results[0].Street);
                Assert.Equal("10115", results[0].ZipCode);
                Assert.Equal("Berlin", results[0].City);
                Assert.Equal("030 1234", results[0].PhoneNumber);
                Assert.Equal("Bernd & Co", results[1].Name);
            }
            finally
            {
                page.Profiles.Clear();
                page.IsCrawlerEnabled = false;
                page.Save();
                ApplicationManager.Current.SaveConfiguration();
                Thread.CurrentThread.CurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }
    }
}

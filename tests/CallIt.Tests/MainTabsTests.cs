using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Crawler;
using zalnomex.CallIt.Frontend.Model;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Extensions;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class MainTabsTests
    {
        private static Contact SavedContact(string lastName, string number)
        {
            var model = new EditContactViewModel { DataService = DataService.Create() };
            model.CreateContact(number, PhoneNumberType.Business);
            model.Contact.LastName = lastName;
            model.Save();
            return model.Contact;
        }

        [Fact]
        public void EditContactSaveStoresTheContactWithItsNumberAndClosesTheView()
        {
            using (new TempStore())
            {
                var model = new EditContactViewModel { DataService = DataService.Create() };
                string key = null;
                model.ViewNotified += (s, e) => key = e.Key;
                model.CreateContact("030 1234", PhoneNumberType.Mobile);
                model.Contact.LastName = "Muster";
                model.Save();

                DataService.CloseDataStore();
                var stored = DataService.Create().CreateQuery<Contact>().Single();
                Assert.Equal("Muster", stored.LastName);
                Assert.Equal("030 1234", stored.PhoneNumbers.Single().Number);
                Assert.Equal("SaveContact", key);
            }
        }

        [Fact]
        public void LoadedContactShowsTheCallsOfItsNumbers()
        {
            using (new TempStore())
            {
                var contact = SavedContact("Muster", "0301234");
                TempStore.Add(new CallLog { FromNumber = "0301234", Date = DateTime.Now }, new CallLog { FromNumber = "0309999", Date = DateTime.Now });

                var model = new EditContactViewModel { DataService = DataService.Create() };
                model.LoadContact(contact.Id);
                Assert.Equal("0301234", model.CallLogs.Single().FromNumber);
            }
        }

        [Fact]
        public void CancelledPhotoIsNotSavedLater()
        {
            using (new TempStore())
            {
                var contact = SavedContact("Muster", "0301234");
                var model = new EditContactViewModel { DataService = DataService.Create() };
                model.LoadContact(contact.Id);
                model.SetPhoto(model.Contact, new byte[] { 1 });
                model.Cancel();
                SavedContact("Other", "0309999");

                DataService.CloseDataStore();
                Assert.Null(DataService.Create().CreateQuery<Contact>().Single(c => c.Id == contact.Id).Photo);
            }
        }

        [Fact]
        public void ContactManagerFindsNumbersWrittenOtherwiseAndCrawlsOnlyUnknownOnes()
        {
            using (new TempStore())
            {
                SavedContact("Muster", "0301234");
                Assert.Equal("Muster", ContactManager.Current.FindContact("030/12 34").LastName);
                Assert.True(ContactManager.Current.ExistsPhoneNumber("030-1234"));

                var crawled = 0;
                EventHandler<ContactCrawlingEventArgs> handler = (s, e) => crawled++;
                ContactManager.Current.CrawlingContact += handler;
                try
                {
                    ContactManager.Current.CrawlContactIfNotExists("0301234");
                    Assert.Equal(0, crawled);
                    ContactManager.Current.CrawlContactIfNotExists("0305555");
                    Assert.Equal(1, crawled);
                }
                finally
                {
                    ContactManager.Current.CrawlingContact -= handler;
                }

                // A number found in a directory is saved in the form that lookups use, and the
                // end of the crawl is announced.
                var ended = new AsyncOperation<List<ContactCrawlerResult>>();
                EventHandler<ContactCrawlingEventArgs> end = (s, e) => { if (e.CrawledPhoneNumber == "030 7777") ended.Complete(null); };
                ContactManager.Current.CrawledContact += end;
                ContactCrawler.Current.IsEnabled = true;
                try
                {
                    List<ContactCrawlerResult> results;
                    CrawlerTests.Crawl(url =>
                    {
                        ContactCrawler.Current.Profiles.Add(CrawlerTests.Profile(new ContactCrawlerProfile(), url + "/r?n={t}", true));
                        ContactManager.Current.CrawlContactIfNotExists("030 7777");
                        return ended;
                    }, out results);
                    // The save and the announcement can run on two threads when the crawl ends early.
                    Assert.True(SpinWait.SpinUntil(() => ContactManager.Current.FindContact("030/7777")?.LastName == "Anna Muster", 5000));
                }
                finally
                {
                    ContactManager.Current.CrawledContact -= end;
                    ContactCrawler.Current.IsEnabled = false;
                    ContactCrawler.Current.Profiles.Clear();
                }
            }
        }

        private static CallLog[] Reload(CallLogViewModel model)
        {
            var loaded = new ManualResetEventSlim();
            model.PropertyChanged += (s, e) => loaded.Set();
            model.ReloadEntries();
            Assert.True(loaded.Wait(5000));
            return model.LogEntries.ToArray();
        }

        [Fact]
        public void CallLogFilterKeepsLastWeekAndFiltersMissedCalls()
        {
            using (new TempStore())
            {
                TempStore.Add(new CallLog { FromNumber = "1", Date = DateTime.Now.AddHours(-1), IsAnswered = false },
                    new CallLog { FromNumber = "2", Date = DateTime.Now.AddHours(-2), IsAnswered = true },
                    new CallLog { FromNumber = "3", Date = DateTime.Now.AddDays(-10), IsAnswered = false });

                var model = new CallLogViewModel();
                Assert.Equal(new[] { "1", "2" }, Reload(model).Select(l => l.FromNumber));

                model.Filter.Missed = bool.TrueString;
                Assert.Equal(new[] { "1" }, Reload(model).Select(l => l.FromNumber));

                model.Filter.Missed = ExtensionsService.ALL_STRING;
                model.Filter.FromSearchText = "3";
                model.Filter.FromDate = DateTime.Now.Date.AddDays(-30);
                Assert.Equal(new[] { "3" }, Reload(model).Select(l => l.FromNumber));
            }
        }

        [Fact]
        public void ACallFromAnUnknownNumberIsAddedToTheOutlookJournal()
        {
            var outlook = new Outlook.Application();
            zalnomex.CallIt.Frontend.Outlook.OutlookManager.FindApplication = () => outlook;
            var settings = zalnomex.CallIt.Configuration.ConfigurationManager.Current.GetSetting<zalnomex.CallIt.Configuration.OutlookJournalSettings>();
            settings.IncommingCallTemplate = "Call from %from% to %to%";
            using (new TempStore())
            {
                var entry = new CallLog { FromNumber = "0305555", ToNumber = "1234567", Date = DateTime.Now, IsAnswered = true, Direction = CallDirection.Incoming };
                new CallLogViewModel().AddEntriesToOutlookJournal(new[] { entry });

                var journal = outlook.GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderJournal);
                Assert.Equal("Call from 0305555 to 1234567", Assert.Single(journal.Items.Cast<Outlook.JournalItem>()).Subject);
            }
            settings.IncommingCallTemplate = null;
        }

        [Fact]
        public void SpeedCallSaveKeepsTheListOrderForTheDialKeys()
        {
            using (new TempStore())
            {
                var a = new SpeedCallPhoneNumber { Number = "111", Order = 0 };
                var b = new SpeedCallPhoneNumber { Number = "222", Order = 1 };
                var c = new SpeedCallPhoneNumber { Number = "333", Order = 2 };
                TempStore.Add(a, b, c);

                var manager = new SpeedCallManagerViewModel();
                string key = null;
                manager.ViewNotified += (s, e) => key = e.Key;
                c.Order = 0;
                a.Order = 1;
                manager.SpeedCallNumbers = new ObservableCollection<SpeedCallPhoneNumber> { c, a };
                manager.Save();

                DataService.CloseDataStore();
                var speedCall = new SpeedCallViewModel();
                speedCall.Initialize();
                Assert.Equal(new[] { "333", "111" }, speedCall.PhoneNumbers.Select(n => n.Number));
                Assert.Equal("closeview", key);
            }
        }
    }
}

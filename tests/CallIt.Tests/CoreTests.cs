using System;
using NLog;
using Xunit;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Model;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared.Database;

namespace CallIt.Tests
{
    public class CoreTests
    {
        [Fact]
        public void ErrorReportCarriesTheLastLinesOfTheCacheTarget()
        {
            Logger logger = LogManager.GetLogger("CoreTests");
            for (int i = 0; i < 60; i++)
            {
                logger.Info("line {0:00}.", i);
            }
            ExceptionHelper.LogException(new InvalidOperationException("outer", new ArgumentException("inner cause")));

            string cached = CacheLogTarget.GetCachedLogMessages();
            Assert.Equal(50, CacheLogTarget.GetMaxmimumMessagesToCache());
            Assert.DoesNotContain("line 00.", cached);
            Assert.Contains("line 59.", cached);
            Assert.Contains("EXCEPTION (1)", cached);
            Assert.Contains("inner cause", cached);
        }

        [Fact]
        public void EnumBindingModelSetsAndUnsetsFlags()
        {
            var model = new EnumBindingModel();
            model.Set(ContactNameDisplayMode.Vorname);
            EnumFlagChangedEventArgs changed = null;
            model.FlagChanged += (sender, e) => changed = e;

            model["Nachname"] = true;
            Assert.Equal(ContactNameDisplayMode.Vorname | ContactNameDisplayMode.Nachname, (ContactNameDisplayMode)model.Get());
            Assert.Equal(ContactNameDisplayMode.Nachname, changed.Changedflag);
            Assert.True(changed.Checked);

            model["Vorname"] = false;
            Assert.Equal(ContactNameDisplayMode.Nachname, (ContactNameDisplayMode)model.Get());
            Assert.False(model["Vorname"]);
        }

        [Fact]
        public void ContactNameFollowsTheDisplayMode()
        {
            var contact = new Contact { Title = "Dr", FirstName = "Anna", LastName = "Berg", CompanyName = "Example Ltd" };
            var converter = new ContactConverter();

            ContactConverter.ContactNameDisplayMode = ContactNameDisplayMode.SON | ContactNameDisplayMode.NSO | ContactNameDisplayMode.Vorname;
            Assert.Equal("Dr Anna Berg Example Ltd", converter.GetShortDisplayName(contact));

            ContactConverter.ContactNameDisplayMode = ContactNameDisplayMode.Firmengruppe;
            Assert.Equal("Dr Berg Anna (Example Ltd)", converter.GetLongDisplayName(contact));
        }
    }
}

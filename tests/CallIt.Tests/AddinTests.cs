namespace CallIt.Tests
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using AddinExpress.MSO;
    using Microsoft.Win32;
    using Xunit;
    using zalnomex.CallIt.Outlook;
    using Outlook = Microsoft.Office.Interop.Outlook;

    public class AddinTests
    {
        private readonly Outlook.Application outlook = new Outlook.Application();
        private readonly Outlook.ContactItem contact;
        private readonly AddinModule module = new AddinModule();
        private readonly List<object> components;

        public AddinTests()
        {
            contact = outlook.CreateItem(Outlook.OlItemType.olContactItem);
            contact.LastName = "Muster";
            contact.TTYTDDTelephoneNumber = "05";
            contact.MobileTelephoneNumber = "0170 7654321";
            contact.HomeTelephoneNumber = "04";
            contact.BusinessTelephoneNumber = "+49 30 \"1234567\"";
            contact.AssistantTelephoneNumber = "01";
            contact.Save();
            module.Connect(outlook, 16);
            components = module.GetContainer().Components.OfType<object>().ToList();
        }

        private ADXRibbonMenu Menu(ADXRibbons ribbon)
        {
            return components.OfType<ADXRibbonMenu>().Single(m => m.Ribbons == ribbon);
        }

        private static string[] Expected()
        {
            return new[] { "Assistent (01)", "Geschäftlich (+49 30 \"1234567\")", "Privat (04)", "Mobil (0170 7654321)", "Texttelefon (05)" };
        }

        private static string Click(System.Action click)
        {
            var installation = Path.Combine(Path.GetTempPath(), "callit-addin-tests");
            var frontend = Directory.CreateDirectory(Path.Combine(installation, "Frontend")).FullName;
            var args = Path.Combine(frontend, "args.txt");
            File.Delete(args);
            File.WriteAllText(Path.Combine(frontend, "CallIt.exe"), "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$(dirname \"$0\")/args.txt\"\n");
            Process.Start("chmod", "+x \"" + Path.Combine(frontend, "CallIt.exe") + "\"").WaitForExit();
            using (var key = Registry.LocalMachine.CreateSubKey(@"Software\ExampleVendor\Call It"))
            {
                key.SetValue("InstallationPath", installation);
            }
            click();
            for (int i = 0; i < 100 && !File.Exists(args); i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(100);
            return File.ReadAllText(args);
        }

        [Fact]
        public void InspectorMenuListsTheOpenContactsNumbersAndClickCallsIt()
        {
            contact.Display(false);

            var buttons = Menu(ADXRibbons.ADXRibbon_Inspector).RaiseOnCreate().Cast<ADXRibbonButton>().ToList();

            Assert.Equal(Expected(), buttons.Select(b => b.Caption));
            Assert.All(buttons, b => Assert.Equal(ADXRibbons.ADXRibbon_Inspector, b.Ribbons));
            Assert.Equal("/call:0170 7654321\n", Click(() => buttons[3].RaiseOnClick()));
        }

        [Fact]
        public void ExplorerMenuListsTheSelectedContactsNumbersByTypeAndClickStartsTheClient()
        {
            outlook.ActiveExplorer().AddToSelection(contact);
            var buttons = Menu(ADXRibbons.ADXRibbon_Explorer).RaiseOnCreate().Cast<ADXRibbonButton>().ToList();

            Assert.Equal(Expected(), buttons.Select(b => b.Caption));
            Assert.Equal("/call:+49 30 1234567\n", Click(buttons[1].RaiseOnClick));
        }

        [Fact]
        public void CommandBarListsTheNumbersAndClickCallsIt()
        {
            module.ExplorerUserInterfaceType = ExplorerUserInterfaceType.CommandBar;
            outlook.ActiveExplorer().AddToSelection(contact);
            components.OfType<ADXOutlookAppEvents>().Single().RaiseExplorerSelectionChange(outlook.ActiveExplorer());

            var buttons = components.OfType<ADXCommandBarPopup>().Single().Controls.Cast<ADXCommandBarButton>().ToList();

            Assert.Equal(Expected(), buttons.Select(b => b.Caption));
            Assert.Equal("/call:01\n", Click(buttons[0].RaiseClick));
        }
    }
}

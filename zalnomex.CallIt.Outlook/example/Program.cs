// Example host: does Outlook's part for the add-in (start-up, selection, menus, a click) and prints what was started.
namespace zalnomex.CallIt.Outlook.Example
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using AddinExpress.MSO;
    using Microsoft.Win32;
    using Outlook = Microsoft.Office.Interop.Outlook;

    public static class Program
    {
        public static int Main(string[] args)
        {
            var record = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "calls.txt");
            if (args.Length > 0)
            {
                // Started as the stand-in CallIt.exe: record the arguments.
                File.AppendAllText(record, string.Join(" ", args) + Environment.NewLine);
                return 0;
            }

            return Run();
        }

        private static int Run()
        {
            var installation = Path.Combine(Path.GetTempPath(), "callit-example");
            Directory.CreateDirectory(Path.Combine(installation, "Frontend"));
            var callIt = Path.Combine(installation, "Frontend", "CallIt.exe");
            File.Copy(typeof(Program).Assembly.Location, callIt, true);
            var calls = Path.Combine(installation, "Frontend", "calls.txt");
            File.Delete(calls);
            using (var key = Registry.LocalMachine.CreateSubKey(@"Software\ExampleVendor\Call It"))
            {
                key.SetValue("InstallationPath", installation);
            }

            var outlook = new Outlook.Application();
            Outlook.ContactItem contact = outlook.CreateItem(Outlook.OlItemType.olContactItem);
            contact.FirstName = "Erika";
            contact.LastName = "Muster";
            contact.BusinessTelephoneNumber = "+49 30 1234567";
            contact.MobileTelephoneNumber = "0170 7654321";
            contact.Save();

            var module = new AddinModule();
            module.Connect(outlook, 16);
            try
            {
                module.RaiseAddinStartupComplete();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Start-up stopped: " + ex.GetType().Name + " " + ex.StackTrace.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[0].Trim());
            }

            var explorer = outlook.ActiveExplorer();
            explorer.AddToSelection(contact);
            var components = module.GetContainer().Components.OfType<object>().ToList();
            components.OfType<ADXOutlookAppEvents>().Single().RaiseExplorerSelectionChange(explorer);

            var explorerMenu = components.OfType<ADXRibbonMenu>().Single(m => m.Ribbons == ADXRibbons.ADXRibbon_Explorer);
            Console.WriteLine("Explorer menu (enabled: " + explorerMenu.Enabled + "):");
            var buttons = explorerMenu.RaiseOnCreate().OfType<ADXRibbonButton>().ToList();
            buttons.ForEach(b => Console.WriteLine("  " + b.Caption));

            contact.Display(false);
            var inspectorMenu = components.OfType<ADXRibbonMenu>().Single(m => m.Ribbons == ADXRibbons.ADXRibbon_Inspector);
            Console.WriteLine("Inspector menu:");
            inspectorMenu.RaiseOnCreate().ForEach(b => Console.WriteLine("  " + b.Caption));

            Console.WriteLine("Click: " + buttons[0].Caption);
            buttons[0].RaiseOnClick();
            for (int i = 0; i < 100 && !File.Exists(calls); i++)
            {
                Thread.Sleep(100);
            }
            Console.WriteLine("Started: " + callIt + " " + (File.Exists(calls) ? File.ReadAllText(calls).Trim() : "(nothing recorded)"));
            return File.Exists(calls) ? 0 : 1;
        }
    }
}

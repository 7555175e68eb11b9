using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Crawler;
using zalnomex.CallIt.Frontend.EventHistory;
using zalnomex.CallIt.Frontend.GlobalizedApplication;
using zalnomex.CallIt.Frontend.Integration;
using zalnomex.CallIt.Frontend.Views.Main;
using zalnomex.CallIt.Frontend.Views.Main.Integration;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using System.Linq;
using Telerik.Windows.Controls;
using Holders;

namespace zalnomex.CallIt.Frontend.Model
{
  public class ContactManager
  {
    #region Fields

    /// <summary>
    /// Volatile together with the second null check under the lock means only one instance is
    /// created, and other threads never see a partly built one.
    /// </summary>
    private static volatile ContactManager instance;
    private static readonly object syncRoot = new object();

    #endregion

    #region Singleton

    public static ContactManager Current
    {
      get
      {
        if (instance == null)
        {
          lock (syncRoot)
          {
            if (instance == null)
              instance = new ContactManager();
          }
        }
        return instance;
      }
    }
    #endregion

    #region Events

    public event EventHandler<ContactCrawlingEventArgs> CrawlingContact;

    public event EventHandler<ContactCrawlingEventArgs> CrawledContact;

    #endregion

    #region Public Members

    public void CrawlContactIfNotExists(string number)
    {
      // Numbers that are already stored are not looked up again, and neither event is raised for
      // them.
      if (ExistsPhoneNumber(number))
        return;
      OnCrawlingContact(number);
      var crawler = new ContactCrawler();
      var operation = crawler.CrawlBy(number);
      var added = operation.ContinueWith(() =>
        {
          var results = operation.Result;
          if (results.Any())
          {
            // Only the first directory hit is saved; any further results are dropped.
            var first = results.First();
            var contact = new Contact();
            contact.Id = Guid.NewGuid();
            // The external id is the same Guid as the id, written as text.
            contact.ExternalId = contact.Id.ToString();
            contact.Name = string.Format(ResourceStrings.GetString(124027), first.Name.Trim());
            contact.Street = first.Street;
            contact.ZipCode = first.ZipCode;
            contact.City = first.City;
            contact.Country = first.Country;
            var phone = new PhoneNumber();
            phone.Id = Guid.NewGuid();
            phone.Type = PhoneNumberType.Default;
            phone.Number = PhoneNumberFormatter.Current.Format(number);
            phone.Contact = contact;
            using (var data = new DataService())
            {
              data.AddEntity<Contact>(contact);
              data.SaveChanges();
            }
          }
        });
      // CrawledContact is raised after the crawl, also when the directory found nothing, so every
      // CrawlingContact gets a matching end event.
      var final = operation.Finally(() => OnCrawledContact(number));
    }

    public void CreateContact()
    {
      CreateContact(null);
    }

    public void CreateContact(string phoneNumber)
    {
      var view = EditContactView.Current;
      view.SetPhoneNumber(phoneNumber, PhoneNumberType.Default);
      view.ShowDialog();
    }

    public Contact FindContact(string phoneNumber)
    {
      // The number is formatted before comparing, so a number written another way can still match
      // the stored form.
      phoneNumber = PhoneNumberFormatter.Current.Format(phoneNumber);
      return DataService.Current.Contacts.FirstOrDefault(d => d.PhoneNumbers.Any(p => p.Number == phoneNumber));
    }

    public bool ExistsPhoneNumber(string number)
    {
      number = PhoneNumberFormatter.Current.Format(number);
      return
        DataService.Current.PhoneNumbers.Any(d => d.Number == number);
    }

    public PhoneNumber FindPhoneNumber(string number)
    {
      // This never returns null. An unknown number gets a new PhoneNumber with Type Unknown, and
      // that object is not saved.
      number = PhoneNumberFormatter.Current.Format(number);
      var phone = DataService.Current.PhoneNumbers.FirstOrDefault(d => d.Number == number);

      if (phone == null)
      {
        phone = new PhoneNumber();
        phone.Id = Guid.NewGuid();
        phone.Number = number;
        phone.Type = PhoneNumberType.Unknown;
        return phone;
      }

      return phone;
    }

    public string GetPhoneNumberDisplayName(string number)
    {
      // Private numbers are handled before any database lookup and always get a fixed localized
      // label.
      if (ContactHelper.IsNumberPrivate(number))
      {
        var loc = new LocString();
        loc.En = "Private";
        loc.De = "Privat";
        loc.Fr = "Privée";
        return loc.Value;
      }

      var phone = FindPhoneNumber(number);
      if (phone != null)
      {
        return phone.DisplayName;
      }
      else
      {
        return number;
      }
    }

    public void OpenContact(Contact contact, bool showOpenMenu = true)
    {
      var url = ContactHelper.GetOpenActionUrl(contact);
      // Only the "detail" action with an active detail pane leads to the detail view or the menu.
      // Every other case opens the edit dialog.
      if (url != null && url == "detail")
      {
        if (Controller.Current.IsDetailActive)
        {
          if (showOpenMenu)
            ShowOpenContactMenu(contact);
          else
            OpenContactInDetail(contact);
        }
        else
        {
          OpenContactEditingWindow(contact);
        }
        return;
      }
      OpenContactEditingWindow(contact);
    }

    #endregion

    #region Event Triggers

    void OnCrawledContact(string d)
    {
      // The handler is copied to a local first, so an unsubscribe between the null check and the
      // call cannot leave a null delegate.
      var h = CrawledContact;
      if (h != null)
        h(this, new ContactCrawlingEventArgs(d));
    }

    void OnCrawlingContact(string d)
    {
      var h = CrawlingContact;
      if (h != null)
        h(this, new ContactCrawlingEventArgs(d));
    }

    private void OpenContactInDetail(Contact d)
    {
      // A message is shown only when the contact is not already visible in the detail view.
      if (!Controller.Current.IsViewVisible(d))
      {
        var loc = new LocString();
        loc.En = "Oh no";
        loc.De = "Das tut mir leid";
        loc.Fr = "Das tut mir leid";
        var head = loc.Value;
        var loc1 = new LocString();
        loc1.En =
          "Sorry, there is only space for one full detail view. Click the contact picture to switch to the details view with another contact.";
        loc1.De = "Sorry, es gibt nur Platz für eine Detailansicht. Klicken das Bild vom Kontakt";
        loc1.Fr = "Sorry, es gibt nur Platz für eine Detailansicht. Klicken das Bild vom Kontakt";
        var msg = loc1.Value;
        var dig = MessageBox.Show(msg, head);
      }
    }

    private void OpenContactEditingWindow(Contact d)
    {
      AppHelper.RunForAsyncUI(() =>
        {
          var view = EditContactView.Current;
          view.SetContact(d.Id);
          view.ShowDialog();
        });
    }

    private void ShowOpenContactMenu(Contact d)
    {
      AppHelper.RunForAsyncUI(() =>
      {
        var ctx = new ZalnomexContextMenu();
        ctx.Placement = PlacementMode.Bottom;
        var target = AppHelper.UntyedMainWindow;
        // Without a main window the menu opens with no placement target.
        if (target != null)
          ctx.PlacementTarget = target;

        #region Item

        #region Create Item

        var item = new ZalnomexMenuItem();
        {
          var name = new LocString();
          name.En = "View in Detail";
          name.De = "In Detailansicht anzeigen";
          name.Fr = "In Detailansicht anzeigen";
          item.Header = name;
        }

        #endregion

        #endregion

        #region Items

        #region Create Item

        var item2 = new ZalnomexMenuItem();
        {
          var name = new LocString();
          name.En = "Edit Contact";
          name.De = "Kontakt bearbeiten";
          name.Fr = "Kontakt bearbeiten";
          item2.Header = name;
        }

        #endregion

        #endregion

        item.Click += (sender, args) =>
          {
            OpenContactInDetail(d);
          };
        item2.Click += (sender, args) =>
          {
            OpenContactEditingWindow(d);
          };

        ctx.Items.Add(item);
        ctx.Items.Add(item2);

        ctx.IsOpen = true;
      });
    }

    #endregion
  }
}

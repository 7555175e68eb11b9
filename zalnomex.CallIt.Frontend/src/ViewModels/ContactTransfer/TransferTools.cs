/*
 * Converts contacts between database Contact records, Outlook contact items and device VCards,
 * using TransferableContact as the common intermediate form that each converter either builds or
 * reads. Each TransferablePhoneNumber keeps a reference to its owning contact, which is how
 * GetPhoneBookEntryName reaches the first name, last name and company while formatting a number's
 * phone-book label. Phone-book naming and the choice of which number types go into phone books
 * come from ContactTransferSettings through ConfigurationManager, unless a caller passes settings.
 * The class also builds a context menu for picking a number type, returning an AsyncOperation that
 * a menu click completes, and tests category membership, where an empty category stands for
 * uncategorised contacts.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using zalnomex.CallIt.Configuration;
  using zalnomex.CallIt.Device.DX.VCards;
  using zalnomex.CallIt.Frontend.Components.Converters;
  using zalnomex.CallIt.Frontend.Extensions;
  using zalnomex.CallIt.Frontend.Outlook;
  using zalnomex.CallIt.Shared.Async;
  using zalnomex.CallIt.Shared.Database;
  using Telerik.Windows.Controls;

  public static partial class TransferTools
  {
    public const string CategoriesPropertyName = "Categories";

    #region Public Methods and Operators

    /// <summary>
    /// Returns at once with an operation that stays pending until the user clicks an item. Nothing
    /// in this method completes it if the menu is dismissed without a click.
    /// </summary>
    public static AsyncOperation<PhoneNumberType> ChoosePhoneNumberType()
    {
      var asyncResult = new AsyncOperation<PhoneNumberType>();

      // Invoke blocks until the menu is built and opened on the UI thread, so a background-thread
      // caller gets the operation back only after the menu is showing.
      Application.Current.Dispatcher.Invoke(
        () =>
          {
            ZalnomexContextMenu menu = new ZalnomexContextMenu();

            menu.Placement = PlacementMode.MousePoint;
            // When no element lies under the mouse, PlacementTarget stays unset and the menu
            // relies on MousePoint placement alone.
            var mouseElement = VisualTreeExtensions.GetElementAtMousePosition();

            if (mouseElement != null)
            {
              menu.PlacementTarget = mouseElement;
            }

            var itemCollection = menu.Items;

            // Every enum value is offered, including Company, which
            // UsePhoneNumberTypeForPhoneBooks never lets into phone books.
            foreach (PhoneNumberType numberType in typeof(PhoneNumberType).GetEnumValues().OfType<PhoneNumberType>().ToList())
            {
              var item = new ZalnomexMenuItem();
              item.Header = EnumTranslationConverter.Convert(numberType);
              var icon = new System.Windows.Shapes.Path();
              icon.Style = Application.Current.Resources["PhoneNumberTypeIconStyle"] as System.Windows.Style;
              // The resource key is the enum key plus "Geometry". If no such resource exists, the
              // `as` cast yields null and the icon shows no shape.
              icon.Data = Application.Current.Resources[numberType.AsEnumKey() + "Geometry"] as System.Windows.Media.Geometry;
              icon.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

              item.Icon = icon;
              // Each iteration's numberType is a fresh variable, so every item completes the
              // operation with its own type.
              item.Click += (s, e) => asyncResult.Complete(numberType);

              itemCollection.Add(item);
            }

            menu.IsOpen = true;
          });

      return asyncResult;
    }

    /// <summary>
    /// Each call assigns a new Id, so converting the same transferable twice gives two contacts
    /// that share one SyncIdentifier. Email and BirthDay are not carried into the Contact.
    /// </summary>
    public static Contact CreateContact(TransferableContact transferable)
    {
      var result = new Contact();

      result.Id = Guid.NewGuid();
      result.SyncIdentifier = transferable.SyncIdentifier;
      result.Title = transferable.Title;
      result.FirstName = transferable.FirstName;
      result.LastName = transferable.LastName;
      result.CompanyName = transferable.CompanyName;
      result.Street = transferable.Street;
      result.ZipCode = transferable.ZipCode;
      result.City = transferable.City;
      result.Source = transferable.Source;
      // Appends to the new contact's existing Categories collection rather than replacing it.
      result.Categories.AddRange(transferable.Categories);

      foreach (var phoneNumber in transferable.PhoneNumbers)
      {
        result.PhoneNumbers.Add(
          new PhoneNumber
            {
              NumberType = phoneNumber.NumberType, 
              Number = phoneNumber.PhoneNumber
            });
      }
      return result;
    }

    /// <summary>
    /// FileAs joins the names with a single space. With an empty first name and "Berg" as the last
    /// name, it becomes " Berg". The street, postal code and city go into business address fields
    /// only.
    /// </summary>
    public static Outlook.OutlookContactItem CreateContactItem(TransferableContact transferable)
    {
      var result = new Outlook.OutlookContactItem();

      result.FileAs = string.Concat(transferable.FirstName, " ", transferable.LastName);
      result.Title = transferable.Title;
      result.FirstName = transferable.FirstName;
      result.LastName = transferable.LastName;
      result.CompanyName = transferable.CompanyName;
      result.BusinessAddressStreet = transferable.Street;
      result.BusinessAddressPostalCode = transferable.ZipCode;
      result.BusinessAddressCity = transferable.City;
      result.Categories.AddRange(transferable.Categories);
      result.Email1Address = transferable.Email;
      result.BirthDay = transferable.BirthDay;
      foreach (var phoneNumber in transferable.PhoneNumbers)
      {
        // OutlookTransferContext decides which Outlook field receives each number type.
        OutlookTransferContext.Current.SetContactPhoneNumber(result, phoneNumber.NumberType, phoneNumber.PhoneNumber);
      }
      return result;
    }

    /// <summary>
    /// Lazy iterator: nothing runs until enumeration, and each enumeration creates fresh Guids. It
    /// yields at most three entries, in Business, Mobile, Other order.
    /// </summary>
    public static IEnumerable<PhoneBookEntry> CreatePhoneBookEntries(VCard contact)
    {
      // The one-element array only binds the converted contact to a name inside the iterator; the
      // body runs exactly once.
      foreach (var transferableContact in new[] { CreateTransferableContact(contact) })
      {
        if (!contact.BusinessTelephoneNumber.IsNullOrEmpty())
        {
          yield return
            new PhoneBookEntry { Id = Guid.NewGuid() }
              .Apply(item => item.Name = GetPhoneBookEntryName(transferableContact.PhoneNumbers.First(number => number.NumberType == PhoneNumberType.Business)))
              .Apply(item => item.Number = contact.BusinessTelephoneNumber);
        }

        if (!contact.MobileTelephoneNumber.IsNullOrEmpty())
        {
          yield return
            new PhoneBookEntry { Id = Guid.NewGuid() }
              .Apply(item => item.Name = GetPhoneBookEntryName(transferableContact.PhoneNumbers.First(number => number.NumberType == PhoneNumberType.Mobile)))
              .Apply(item => item.Number = contact.MobileTelephoneNumber);
        }

        if (!contact.OtherTelephoneNumber.IsNullOrEmpty())
        {
          yield return
            new PhoneBookEntry { Id = Guid.NewGuid() }
              .Apply(item => item.Name = GetPhoneBookEntryName(transferableContact.PhoneNumbers.First(number => number.NumberType == PhoneNumberType.Other)))
              .Apply(item => item.Number = contact.OtherTelephoneNumber);
        }
      }
    }

    public static PhoneNumber CreatePhoneNumber(TransferablePhoneNumber transferable)
    {
      var result = new PhoneNumber();
      result.NumberType = transferable.NumberType;
      result.Number = transferable.PhoneNumber;
      return result;
    }

    /// <summary>
    /// Only the names, e-mail address, birthday and three number types come from the VCard. The
    /// other text fields are empty strings, and Categories is an empty list.
    /// </summary>
    public static TransferableContact CreateTransferableContact(VCard contact)
    {
      var result = new TransferableContact();
      result.SyncIdentifier = contact.ContactId;
      result.Title = string.Empty;
      result.FirstName = contact.FirstName;
      result.LastName = contact.LastName;
      result.CompanyName = string.Empty;
      result.Street = string.Empty;
      result.ZipCode = string.Empty;
      result.City = string.Empty;
      result.Source = "VCard";
      result.Email = contact.Email;
      result.BirthDay = contact.BirthDay;
      result.Categories = new List<string>();

      if (!string.IsNullOrEmpty(contact.BusinessTelephoneNumber))
      {
        result.PhoneNumbers.Add(new TransferablePhoneNumber(result, PhoneNumberType.Business, contact.BusinessTelephoneNumber));
      }
      if (!string.IsNullOrEmpty(contact.MobileTelephoneNumber))
      {
        result.PhoneNumbers.Add(new TransferablePhoneNumber(result, PhoneNumberType.Mobile, contact.MobileTelephoneNumber));
      }
      if (!string.IsNullOrEmpty(contact.OtherTelephoneNumber))
      {
        result.PhoneNumbers.Add(new TransferablePhoneNumber(result, PhoneNumberType.Other, contact.OtherTelephoneNumber));
      }
      return result;
    }

    /// <summary>
    /// ToList copies the categories, so later edits to the transferable leave the contact's
    /// collection untouched. Email and BirthDay are left unset.
    /// </summary>
    public static TransferableContact CreateTransferableContact(Contact contact)
    {
      var result = new TransferableContact();

      result.SyncIdentifier = contact.SyncIdentifier;
      result.Title = contact.Title;
      result.FirstName = contact.FirstName;
      result.LastName = contact.LastName;
      result.CompanyName = contact.CompanyName;
      result.Street = contact.Street;
      result.ZipCode = contact.ZipCode;
      result.City = contact.City;
      result.Source = contact.Source;
      result.Categories = contact.Categories.ToList();

      foreach (var phoneNumber in contact.PhoneNumbers)
      {
        result.PhoneNumbers.Add(
          new TransferablePhoneNumber(result, phoneNumber.NumberType, phoneNumber.Number));
      }
      return result;
    }

    public static TransferableContact CreateTransferableContact(Outlook.OutlookContactItem contact)
    {
      var result = new TransferableContact();

      // Joins the store and entry ids with "+"; for example, StoreId "S1" and EntryId "E9" give
      // "S1+E9".
      result.SyncIdentifier = contact.StoreId + "+" + contact.EntryId;
      result.Title = contact.Title;
      result.FirstName = contact.FirstName;
      result.LastName = contact.LastName;
      result.CompanyName = contact.CompanyName;
      // Each address field falls back to its home counterpart on its own and only when the
      // business value is null, not when it is empty. Street can therefore come from the business
      // address while City comes from the home address.
      result.Street = contact.BusinessAddressStreet ?? contact.HomeAddressStreet;
      result.ZipCode = contact.BusinessAddressPostalCode ?? contact.HomeAddressPostalCode;
      result.City = contact.BusinessAddressCity ?? contact.HomeAddressCity;
      // Takes the first non-empty address of Email1, Email2 and Email3. Email3 is used as the last
      // resort even when it is null or empty.
      result.Email = !string.IsNullOrEmpty(contact.Email1Address) ? contact.Email1Address : !string.IsNullOrEmpty(contact.Email2Address) ? contact.Email2Address : contact.Email3Address;
      result.BirthDay = contact.BirthDay;
      result.Source = "Outlook";
      result.Categories = contact.Categories.ToList();

      // The order of these calls fixes the order of PhoneNumbers in the result.
      AddPhoneNumberIfExists(result, contact.BusinessTelephoneNumber, PhoneNumberType.Business);
      AddPhoneNumberIfExists(result, contact.Business2TelephoneNumber, PhoneNumberType.Business2);
      AddPhoneNumberIfExists(result, contact.HomeTelephoneNumber, PhoneNumberType.Home);
      AddPhoneNumberIfExists(result, contact.Home2TelephoneNumber, PhoneNumberType.Home2);
      AddPhoneNumberIfExists(result, contact.MobileTelephoneNumber, PhoneNumberType.Mobile);
      AddPhoneNumberIfExists(result, contact.PrimaryTelephoneNumber, PhoneNumberType.Main);
      AddPhoneNumberIfExists(result, contact.CompanyMainTelephoneNumber, PhoneNumberType.Company);
      AddPhoneNumberIfExists(result, contact.BusinessFaxNumber, PhoneNumberType.Fax);
      AddPhoneNumberIfExists(result, contact.HomeFaxNumber, PhoneNumberType.PrivateFax);
      AddPhoneNumberIfExists(result, contact.OtherTelephoneNumber, PhoneNumberType.Other);
      return result;
    }

    /// <summary>
    /// Skips null or empty numbers, so no entry with a blank number is added.
    /// </summary>
    private static void AddPhoneNumberIfExists(TransferableContact result, string phoneNumber, PhoneNumberType numberType)
    {
      if (!    string.IsNullOrEmpty(phoneNumber))
      {
        result.PhoneNumbers.Add(new TransferablePhoneNumber(result, numberType, phoneNumber));
      }
    }

    /// <summary>
    /// Copies only the name and number; no contact or type information travels with the entry.
    /// </summary>
    public static TransferablePhoneBookEntry CreateTransferablePhoneBookEntry(PhoneBookEntry phoneBookEntry)
    {
      return new TransferablePhoneBookEntry { Name = phoneBookEntry.Name, PhoneNumber = phoneBookEntry.Number };
    }

    /// <summary>
    /// Links the number to the contact but does not add it to contact.PhoneNumbers; the caller must
    /// do that if needed.
    /// </summary>
    public static TransferablePhoneNumber CreateTransferablePhoneNumber(TransferableContact contact, PhoneNumber phoneNumber)
    {
      var result = new TransferablePhoneNumber(contact, phoneNumber.NumberType, phoneNumber.Number);
      return result;
    }

    public static TransferablePhoneNumber CreateTransferablePhoneNumber(
      TransferableContact contact,
      PhoneNumberType numberType,
      string number)
    {
      var result = new TransferablePhoneNumber(contact, numberType, number);
      return result;
    }

    /// <summary>
    /// Returns the text before the first space, so "Anna Maria Berg" gives "Anna". A name without a
    /// space gives an empty string.
    /// </summary>
    public static string GetFirstname(string fullname)
    {
      return fullname.ContainsNullAware(" ")
        ? fullname.Substring(0, fullname.IndexOf(" "))
        : string.Empty;
    }

    /// <summary>
    /// Returns everything after the first space, so "Anna Maria Berg" gives "Maria Berg",
    /// complementing GetFirstname. A name without a space is returned whole as the last name.
    /// </summary>
    public static string GetLastname(string fullname)
    {
      return fullname.ContainsNullAware(" ")
        ? fullname.Substring(fullname.IndexOf(" ") + 1)
        : fullname;
    }

    /// <summary>
    /// Reads the settings on every call. Company is never used, and any value without a case
    /// throws.
    /// </summary>
    public static bool UsePhoneNumberTypeForPhoneBooks(PhoneNumberType numberType)
    {
      var settings =
        ConfigurationManager.Current.GetSetting<ContactTransferSettings>().PhoneBookSettings;

      switch (numberType)
      {
        case PhoneNumberType.Business:
          return settings.UseBusiness;
        case PhoneNumberType.Mobile:
          return settings.UseMobile;
        case PhoneNumberType.Main:
          return settings.UsePrimary;
        case PhoneNumberType.Other:
          return settings.UseOther;
        case PhoneNumberType.Fax:
          return settings.UseFaxBusiness;
        case PhoneNumberType.Business2:
          return settings.UseBusiness2;
        case PhoneNumberType.PrivateFax:
          return settings.UseFaxHome;
        case PhoneNumberType.Home:
          return settings.UseHome;
        case PhoneNumberType.Home2:
          return settings.UseHome2;
        case PhoneNumberType.Company:
          return false;
        default:
          throw new Exception(String.Format("PhoneNumberType {0} is unknown", numberType));
      }
    }

    /// <summary>
    /// With null settings, the configured phone-book settings are read. The placeholders are
    /// substituted in the fixed order FIRSTNAME, LASTNAME, COMPANY, LOCATION. Inserted text that
    /// itself contains a later placeholder, such as a first name holding "{COMPANY}", is therefore
    /// replaced again in a later pass.
    /// </summary>
    public static string GetPhoneBookEntryName(TransferablePhoneNumber phoneNumber, ContactTransferPhoneBookSettings settings = null)
    {
      var settings_ = settings == null ? ConfigurationManager.Current.GetSetting<ContactTransferSettings>().PhoneBookSettings : settings;

      var phoneType = GetPhoneNumberTypeText(phoneNumber.NumberType, settings_);

      // The format may hold "{FIRSTNAME}" or "{FIRSTNAME3}". For Anna, the second form passes 3 to
      // Shorten, so the format "{LASTNAME}, {FIRSTNAME3}" hands "Anna" and 3 to Shorten.
      var name = FormatPhoneBookEntryName(settings_.Format, "FIRSTNAME", phoneNumber.Contact.FirstName);
      name = FormatPhoneBookEntryName(name, "LASTNAME", phoneNumber.Contact.LastName);
      name = FormatPhoneBookEntryName(name, "COMPANY", phoneNumber.Contact.CompanyName);
      name = FormatPhoneBookEntryName(name, "LOCATION", phoneType);
      return name;
    }

    public static bool IsContactInCategory(Contact contact, string category)
    {
      // An empty category (the "no category" node) means the contact has no categories or an
      // empty entry. Any other value needs an exact entry in Categories.
      if (category.IsNullOrEmpty())
      {
        return contact.Categories.ToList().Count == 0
          || contact.Categories.Any(t => t.IsNullOrEmpty());
      }
      return contact.Categories.Contains(category);
    }

    /// <summary>
    /// Same rule as the Contact overload, but it reads Count directly from the Outlook item's
    /// collection.
    /// </summary>
    public static bool IsContactInCategory(Outlook.OutlookContactItem contact, string category)
    {
      if (category.IsNullOrEmpty())
      {
        return contact.Categories.Count == 0
          || contact.Categories.Any(t => t.IsNullOrEmpty());
      }
      return contact.Categories.Contains(category);
    }
    #endregion

    #region Methods
    private static string FormatPhoneBookEntryName(string name, string variable, string value)
    {
      // The pattern matches the brace, the variable name, then anything up to the closing brace,
      // captured as group 1. For "{LASTNAME12}", group 1 is "12".
      return System.Text.RegularExpressions.Regex.Replace(name, string.Concat("\\{", variable, "([^}]*)}"), (everything) =>
      {
        var length = 0;
        // A successful match always has two groups, so the outcome depends on the parse. An empty
        // suffix, as in "{LASTNAME}", or a non-numeric one, as in "{LASTNAMEx}", inserts the full
        // value.
        if (everything.Groups.Count == 2 && int.TryParse(everything.Groups[1].Value, out length))
        {
          return value.Shorten(length);
        }
        else
        {
          return value;
        }
      });
    }

    /// <summary>
    /// Types without a case, and Company, yield an empty string, so "{LOCATION}" disappears
    /// from the name.
    /// </summary>
    private static string GetPhoneNumberTypeText(PhoneNumberType phoneType, ContactTransferPhoneBookSettings settings)
    {
      string phoneTypeText = string.Empty;
      // Names in code and settings differ for some types: Main reads NameForPrimary, Fax reads
      // NameForFaxBusiness, and PrivateFax reads NameForFaxHome.
      switch (phoneType)
      {
        case PhoneNumberType.Mobile:
          phoneTypeText = settings.NameForMobile;
          break;
        case PhoneNumberType.Home:
          phoneTypeText = settings.NameForHome;
          break;
        case PhoneNumberType.Business:
          phoneTypeText = settings.NameForBusiness;
          break;
        case PhoneNumberType.Other:
          phoneTypeText = settings.NameForOther;
          break;
        case PhoneNumberType.Home2:
          phoneTypeText = settings.NameForHome2;
          break;
        case PhoneNumberType.Business2:
          phoneTypeText = settings.NameForBusiness2;
          break;
        case PhoneNumberType.PrivateFax:
          phoneTypeText = settings.NameForFaxHome;
          break;
        case PhoneNumberType.Fax:
          phoneTypeText = settings.NameForFaxBusiness;
          break;
        case PhoneNumberType.Main:
          phoneTypeText = settings.NameForPrimary;
          break;
        case PhoneNumberType.Company:
          phoneTypeText = String.Empty;
          break;
      }
      return phoneTypeText;
    }
    #endregion
  }
}

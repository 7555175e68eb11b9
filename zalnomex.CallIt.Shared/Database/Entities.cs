// The local data store's entities (contacts, numbers, phone books, call logs, speed calls, settings).
namespace zalnomex.CallIt.Shared.Database
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Xml.Serialization;

   public enum PhoneNumberType
   {
      Unknown, Other, Mobile, Business, Home, Pager, Fax, Main, Company, Personal, Assistant,
      PrivateFax, Modem, Car, PrivatePhone, PrivateOther, PrivateMobile, Phone, Business2, Home2
   }

   public enum ItemState
   {
      Unchanged, Added, Modified, Removed, None, Obsolete
   }

   public enum CallDirection : byte
   {
      Incoming = 0, Outgoing = 1
   }

   public static class ContactSource
   {
      public const string Manual = "Manual";
      public const string Import = "Import";
      public const string Device = "Device";
   }

   public abstract class Entity : System.ComponentModel.INotifyPropertyChanged
   {
      private ItemState itemState;

      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

      public Guid Id { get; set; }

      [XmlIgnore]
      public ItemState ItemState
      {
         get { return itemState; }
         set
         {
            itemState = value;
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
               handler(this, new System.ComponentModel.PropertyChangedEventArgs("ItemState"));
            }
         }
      }
   }

   public class Contact : Entity
   {
      public Contact()
      {
         PhoneNumbers = new EntityCollection<PhoneNumber>(this, n => n.Contact, (n, c) => n.Contact = (Contact)c);
         Categories = new List<string>();
      }

      public string CompanyName { get; set; }
      public string LastName { get; set; }
      public string FirstName { get; set; }
      public string Title { get; set; }
      public string Street { get; set; }
      public string ZipCode { get; set; }
      public string City { get; set; }
      public string Department { get; set; }
      public string Country { get; set; }
      public string Source { get; set; }
      public string ContactProviderType { get; set; }
      public string SyncIdentifier { get; set; }
      public List<string> Categories { get; set; }
      public string Email { get; set; }
      public byte[] Photo { get; set; }
      public Guid ItemGuid { get; set; }

      [XmlIgnore]
      public EntityCollection<PhoneNumber> PhoneNumbers { get; private set; }

      [XmlIgnore]
      public string FullName
      {
         get { return string.Join(" ", new[] { Title, FirstName, LastName }).Trim().Replace("  ", " "); }
      }

      [XmlIgnore]
      public string DisplayName
      {
         get
         {
            string name = (string.IsNullOrEmpty(LastName) ? FirstName : string.IsNullOrEmpty(FirstName) ? LastName : LastName + ", " + FirstName) ?? string.Empty;
            return string.IsNullOrEmpty(CompanyName) ? name : name.Length == 0 ? CompanyName : name + " (" + CompanyName + ")";
         }
      }

      [XmlIgnore]
      public string ShortName
      {
         get { return string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName) ? CompanyName : ((FirstName + " " + LastName).Trim()); }
      }

      /// <summary>A contact counts as blocked when one of its numbers is blocked.</summary>
      [XmlIgnore]
      public bool IsBlocked
      {
         get { return PhoneNumbers.Any(n => n.IsBlocked); }
      }

      public static Contact CreateContact()
      {
         return new Contact { Id = Guid.NewGuid() };
      }
   }

   public class PhoneNumber : Entity
   {
      private Contact contact;

      public string Number { get; set; }
      public PhoneNumberType NumberType { get; set; }
      public string Name { get; set; }
      public bool IsBlocked { get; set; }
      public Guid ItemGuid { get; set; }
      public Guid? ContactId { get; set; }

      [XmlIgnore]
      public Contact Contact
      {
         get { return contact; }
         set
         {
            if (contact == value)
            {
               return;
            }

            Contact old = contact;
            contact = value;
            ContactId = value == null ? (Guid?)null : value.Id;
            if (old != null)
            {
               old.PhoneNumbers.Remove(this);
            }

            if (value != null && !value.PhoneNumbers.Contains(this))
            {
               value.PhoneNumbers.Add(this);
            }
         }
      }

      [XmlIgnore]
      public string DisplayName
      {
         get { return contact != null ? contact.DisplayName : string.IsNullOrEmpty(Name) ? Number : Name; }
      }

      public string GetDialableNumber()
      {
         return Phone.PhoneNumberHelper.Normalize(Number);
      }

      public static PhoneNumber CreatePhoneNumber(string number, PhoneNumberType numberType)
      {
         return new PhoneNumber { Id = Guid.NewGuid(), Number = number, NumberType = numberType };
      }

      /// <summary>Local form of a number that may carry the own country code (+CC / 00CC become 0).</summary>
      public static string NormalizedFromNational(string nationalCode, string number)
      {
         string digits = Phone.PhoneNumberHelper.Normalize(number);
         string own = "+" + nationalCode;
         return !string.IsNullOrEmpty(nationalCode) && digits.StartsWith(own) ? "0" + digits.Substring(own.Length) : digits.Replace("+", "00");
      }

      /// <summary>Local form of a number already written locally: only what a phone dials.</summary>
      public static string NormalizedFromLocal(string nationalCode, string number)
      {
         return (number ?? string.Empty).PhoneDigitsOnly();
      }

      /// <summary>Canonical TAPI form: +CC followed by the national number.</summary>
      public static string NormalizedForTapi(string nationalCode, string number)
      {
         if (string.IsNullOrEmpty(number) || number.StartsWith("+")) return number;
         if (number.StartsWith("00")) return "+" + number.Substring(2);
         return number.StartsWith("0") ? "+" + nationalCode + number.Substring(1) : number;
      }
   }

   public class PhoneBook : Entity
   {
      public PhoneBook()
      {
         PhoneBookEntries = new EntityCollection<PhoneBookEntry>(this, e => e.PhoneBook, (e, b) => e.PhoneBook = (PhoneBook)b);
      }

      public string Name { get; set; }

      [XmlIgnore]
      public EntityCollection<PhoneBookEntry> PhoneBookEntries { get; private set; }

      public static PhoneBook CreatePhoneBook()
      {
         return new PhoneBook { Id = Guid.NewGuid() };
      }
   }

   public class PhoneBookEntry : Entity
   {
      private PhoneBook phoneBook;

      public string Name { get; set; }
      public string Number { get; set; }
      public Guid? PhoneBookId { get; set; }
      public Guid? ContactId { get; set; }
      public Guid? PhoneNumberId { get; set; }

      [XmlIgnore]
      public PhoneBook PhoneBook
      {
         get { return phoneBook; }
         set
         {
            if (phoneBook == value)
            {
               return;
            }

            PhoneBook old = phoneBook;
            phoneBook = value;
            PhoneBookId = value == null ? (Guid?)null : value.Id;
            if (old != null)
            {
               old.PhoneBookEntries.Remove(this);
            }

            if (value != null && !value.PhoneBookEntries.Contains(this))
            {
               value.PhoneBookEntries.Add(this);
            }
         }
      }

      [XmlIgnore]
      public Contact Contact { get; set; }

      [XmlIgnore]
      public PhoneNumber PhoneNumber { get; set; }

      public static PhoneBookEntry CreatePhoneBookEntry()
      {
         return new PhoneBookEntry { Id = Guid.NewGuid() };
      }
   }

   public class CallLog : Entity
   {
      public CallDirection Direction { get; set; }
      public bool IsAnswered { get; set; }
      public DateTime Date { get; set; }
      public string FromNumber { get; set; }
      public string ToNumber { get; set; }
      public string DeviceName { get; set; }
      public long Duration { get; set; }
      public string Notes { get; set; }
      public Guid? ContactId { get; set; }

      [XmlIgnore]
      public bool IsBusy { get; set; }

      [XmlIgnore]
      public bool IsEnded { get; set; }

      [XmlIgnore]
      public Contact Contact { get; set; }

      /// <summary>The other party's number.</summary>
      [XmlIgnore]
      public string Number
      {
         get { return Direction == CallDirection.Incoming ? FromNumber : ToNumber; }
      }

      [XmlIgnore]
      public string Name
      {
         get { return Contact != null ? Contact.DisplayName : Number; }
      }
   }

   public class SpeedCallPhoneNumber : Entity
   {
      public int Order { get; set; }
      public string Number { get; set; }
      public string Name { get; set; }
   }

   public class Setting : Entity
   {
      public string Name { get; set; }
      public string Value { get; set; }

      public void Prepare(string name)
      {
         Id = Guid.NewGuid();
         Name = name;
      }
   }

   public class EntityCollection<T> : System.Collections.ObjectModel.Collection<T> where T : Entity
   {
      private readonly Entity owner;
      private readonly Func<T, Entity> getOwner;
      private readonly Action<T, Entity> setOwner;

      internal EntityCollection(Entity owner, Func<T, Entity> getOwner, Action<T, Entity> setOwner)
      {
         this.owner = owner;
         this.getOwner = getOwner;
         this.setOwner = setOwner;
      }

      public event System.ComponentModel.CollectionChangeEventHandler AssociationChanged;

      protected override void InsertItem(int index, T item)
      {
         if (Contains(item))
         {
            return;
         }

         base.InsertItem(index, item);
         setOwner(item, owner);
         OnAssociationChanged(System.ComponentModel.CollectionChangeAction.Add, item);
      }

      protected override void RemoveItem(int index)
      {
         T item = this[index];
         base.RemoveItem(index);
         if (getOwner(item) == owner)
         {
            setOwner(item, null);
         }

         OnAssociationChanged(System.ComponentModel.CollectionChangeAction.Remove, item);
      }

      private void OnAssociationChanged(System.ComponentModel.CollectionChangeAction action, T item)
      {
         System.ComponentModel.CollectionChangeEventHandler handler = AssociationChanged;
         if (handler != null)
         {
            handler(this, new System.ComponentModel.CollectionChangeEventArgs(action, item));
         }
      }

      protected override void SetItem(int index, T item)
      {
         RemoveItem(index);
         InsertItem(index, item);
      }

      protected override void ClearItems()
      {
         List<T> items = new List<T>(this);
         base.ClearItems();
         items.FindAll(item => getOwner(item) == owner).ForEach(item => setOwner(item, null));
      }
   }
}

/*
 * Builds display names for a Contact from a flag-based display mode that every instance shares.
 * The static constructor reads the mode once from ContactsSettings, and the static property can
 * replace it later. GetShortDisplayName builds a name from Title, FirstName and LastName in an
 * order the flags choose. It adds CompanyName when the Vorname flag is set, and otherwise falls
 * back to the first non-empty of LastName, FirstName and CompanyName. GetLongDisplayName wraps the
 * short name and adds the company in parentheses.
 */
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Extensiablity;
using zalnomex.CallIt.Configuration;


namespace zalnomex.CallIt.Frontend.Model
{
    public class ContactConverter : IContactConverter
    {
        public ContactConverter()
        {
        }

      
        /// <summary>
        /// Because this is static, a new value changes the output of every ContactConverter from
        /// then on.
        /// </summary>
        public static ContactNameDisplayMode ContactNameDisplayMode
        {
            get { return contactNameDisplayMode; }
            set { contactNameDisplayMode = value; }
        }
        private  static ContactNameDisplayMode contactNameDisplayMode;
        /// <summary>
        /// Runs once, before the type is first used, so the configuration must be loadable by then;
        /// a throw here surfaces as a TypeInitializationException.
        /// </summary>
        static ContactConverter()
        {
            contactNameDisplayMode = ConfigurationManager.Current.GetSetting<ContactsSettings>().NameDisplayMode;
        }

        public string GetShortDisplayName(Contact contact)
        {
            string displayName = string.Empty;

            string Sz1 = string.Empty;
            string Nachname = string.Empty;
            string Firma = string.Empty;

            // SON is checked first and the Firmengruppe branch is an else-if, so when both flags
            // are set only this order applies. For example, SON|NSO with Title "Dr", FirstName
            // "Anna" and LastName "Berg" gives "Dr Anna Berg".
            if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.SON))
            {
                if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.NSO))
                {
                    Nachname = contact.Title ?? string.Empty;

                }
                if (!string.IsNullOrEmpty(contact.FirstName))
                {
                    // A space is added only when text already exists, so a missing part leaves no
                    // leading or doubled space.
                    if (Nachname.Length > 0)
                    {
                        Nachname += " ";
                    }
                    Nachname += contact.FirstName;
                }
                if (!string.IsNullOrEmpty(contact.LastName))
                {
                    if (Nachname.Length > 0)
                    {
                        Nachname += " ";
                    }
                    Nachname += contact.LastName;
                }

            }
            else if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.Firmengruppe))
            {
                // In this branch the title always leads, followed by the last name and then the
                // first name, so the example above becomes "Dr Berg Anna".
                if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.Firmengruppe))
                {
                    Nachname = contact.Title ?? string.Empty;

                }
                if (!string.IsNullOrEmpty(contact.LastName))
                {
                    if (Nachname.Length > 0)
                    {
                        Nachname += " ";
                    }
                    Nachname += contact.LastName;
                }
                if (!string.IsNullOrEmpty(contact.FirstName))
                {
                    if (Nachname.Length > 0)
                    {
                        Nachname += " ";
                    }
                    Nachname += contact.FirstName;
                }


            }

            if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.Nachname))
            {
                Sz1 = string.Empty;

            }
            if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.Vorname))
            {
                Firma = contact.CompanyName ?? string.Empty;

            }
            if (!(Nachname == string.Empty))
            {
                displayName += Nachname;

            }
            if (!(Firma == string.Empty))
            {
                if (displayName.Length > 1)
                {
                    displayName += " ";
                }
                displayName += Firma;


            }
            if (!(Sz1 == string.Empty))
            {
                if (displayName.Length > 1)
                {
                    displayName += " ";
                }
                displayName += Sz1;

            }

            // This covers modes that set none of the name flags; the result stays empty if
            // LastName, FirstName and CompanyName are all empty.
            if (string.IsNullOrEmpty(displayName))
            {
                if (!string.IsNullOrEmpty(contact.LastName))
                {
                    displayName = contact.LastName;
                }
                else if (!string.IsNullOrEmpty(contact.FirstName))
                {
                    displayName = contact.FirstName;
                }
                else if (!string.IsNullOrEmpty(contact.CompanyName))
                {
                    displayName = contact.CompanyName;
                }
            }
            return displayName;
        }

        public string GetLongDisplayName(Contact contact)
        {
            // A null contact throws a NullReferenceException here. With short name "Anna Berg" and
            // company "Acme", the result is "Anna Berg (Acme)".
            if (string.IsNullOrEmpty(contact.CompanyName))
            {
                return GetShortDisplayName(contact);
            }
            else
            {
                return GetShortDisplayName(contact) + " (" + contact.CompanyName + ")";
            }
        }
    }
}

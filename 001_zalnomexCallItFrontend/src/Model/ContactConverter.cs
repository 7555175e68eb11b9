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
        /// Shared by all instances, so setting it changes the output of every converter at once.
        /// </summary>
        public static ContactNameDisplayMode ContactNameDisplayMode
        {
            get { return contactNameDisplayMode; }
            set { contactNameDisplayMode = value; }
        }
        private  static ContactNameDisplayMode contactNameDisplayMode;
        /// <summary>
        /// Reads the configured mode once per process, before first use; later changes only take
        /// effect through the setter.
        /// </summary>
        static ContactConverter()
        {
            contactNameDisplayMode = ConfigurationServiceRegistry.Instance.GetSetting<ContactsSettings>().ContactNameDisplayMode;
        }

        /// <summary>
        /// Joins the name, then the organization, then the department, each separated by one space.
        /// Returns an empty string when every field it uses is empty.
        /// </summary>
        public string GetShortDisplayName(Contact contact)
        {
            string displayName = string.Empty;

            string Sz1 = string.Empty;
            string Nachname = string.Empty;
            string Firma = string.Empty;

            // When both flags are set, this branch wins over Firmengruppe. It puts the given name
            // before the family name and adds the title only with NSO.
            if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.SON))
            {
                if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.NSO))
                {
                    Nachname = contact.DisplayTitle ?? string.Empty;

                }
                if (!string.IsNullOrEmpty(contact.DisplayGivenName))
                {
                    if (Nachname.Length > 0)
                    {
                        Nachname += " ";
                    }
                    Nachname += contact.DisplayGivenName;
                }
                if (!string.IsNullOrEmpty(contact.DisplayFamilyName))
                {
                    if (Nachname.Length > 0)
                    {
                        Nachname += " ";
                    }
                    Nachname += contact.DisplayFamilyName;
                }

            }
            else if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.Firmengruppe))
            {
                if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.Firmengruppe))
                {
                    Nachname = contact.DisplayTitle ?? string.Empty;

                }
                // In this branch the family name comes before the given name, e.g. "Dr Berg Anna".
                if (!string.IsNullOrEmpty(contact.DisplayFamilyName))
                {
                    if (Nachname.Length > 0)
                    {
                        Nachname += " ";
                    }
                    Nachname += contact.DisplayFamilyName;
                }
                if (!string.IsNullOrEmpty(contact.DisplayGivenName))
                {
                    if (Nachname.Length > 0)
                    {
                        Nachname += " ";
                    }
                    Nachname += contact.DisplayGivenName;
                }


            }

            // The Nachname flag adds the department and the Vorname flag adds the organization.
            if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.Nachname))
            {
                Sz1 = contact.DisplayDepartmentName ?? string.Empty;

            }
            if (ContactNameDisplayMode.HasFlag(ContactNameDisplayMode.Vorname))
            {
                Firma = contact.DisplayOrganization ?? string.Empty;

            }
            if (!(Nachname == string.Empty))
            {
                displayName += Nachname;

            }
            if (!(Firma == string.Empty))
            {
                // A separator is added only once the text has at least two characters, so a
                // one-character name is followed directly by the next part.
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

            // Fallback that ignores the mode: the first non-empty of family name, given name and
            // organization.
            if (string.IsNullOrEmpty(displayName))
            {
                if (!string.IsNullOrEmpty(contact.DisplayFamilyName))
                {
                    displayName = contact.DisplayFamilyName;
                }
                else if (!string.IsNullOrEmpty(contact.DisplayGivenName))
                {
                    displayName = contact.DisplayGivenName;
                }
                else if (!string.IsNullOrEmpty(contact.DisplayOrganization))
                {
                    displayName = contact.DisplayOrganization;
                }
            }
            return displayName;
        }

        public string GetLongDisplayName(Contact contact)
        {
            if (string.IsNullOrEmpty(contact.DisplayOrganization))
            {
                return GetShortDisplayName(contact);
            }
            else
            {
                // E.g. "Anna Berg (Example Ltd)".
                return GetShortDisplayName(contact) + " (" + contact.DisplayOrganization + ")";
            }
        }
    }
}

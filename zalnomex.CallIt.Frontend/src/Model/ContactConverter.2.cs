/*
 * Builds contact display names from a shared flags value that is read once from the contacts
 * settings and can be replaced through the static property. GetShortDisplayName joins up to three
 * parts with ", ". The parts are a group made of family name, company and department, then the
 * organization, then the given name. When every part is empty it falls back to a single field.
 * GetLongDisplayName adds the organization after that short name.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Extensiablity;

namespace zalnomex.CallIt.Frontend.Model
{
	public class ContactConverter : IContactConverter
	{
		static ContactConverter()
		{
			ContactConverter.displayMode = Setting.Instance.GetSetting<ContactsSettings>().NameDisplayMode;
		}

		/// <summary>
		/// Changing this value affects every ContactConverter instance and every later call.
		/// </summary>
		public static ContactNameDisplayMode ContactNameDisplayMode
		{
			get
			{
				return ContactConverter.displayMode;
			}
			set
			{
				ContactConverter.displayMode = value;
			}
		}

		public string GetShortDisplayName(Contact contact)
		{
			string givenName = string.Empty;
			string displayName = string.Empty;
			string namePart = string.Empty;
			string organization = string.Empty;
			// CompanyFirst is checked first, so when both ordering flags are set, DepartmentFirst
			// is ignored. When neither flag is set, the family name, company and department are
			// all left out.
			bool companyFirst = ContactConverter.displayMode.HasFlag(ContactNameDisplayMode.CompanyFirst);
			if (companyFirst)
			{
				bool withFamilyName = ContactConverter.displayMode.HasFlag(ContactNameDisplayMode.FamilyName);
				if (withFamilyName)
				{
					namePart = (ContactExtensions.HeaderFamilyName(contact) ?? string.Empty);
				}
				bool hasCompany = !ExtensionMethods.IsNullOrWhiteSpace(contact.SignatureCompany);
				if (hasCompany)
				{
					if (namePart.Length > 0)
					{
						namePart += ", ";
					}
					namePart += contact.SignatureCompany;
				}
				bool hasDepartment = !ExtensionMethods.IsNullOrWhiteSpace(contact.SignatureDepartment);
				if (hasDepartment)
				{
					if (namePart.Length > 0)
					{
						namePart += ", ";
					}
					namePart += contact.SignatureDepartment;
				}
			}
			else if (ContactConverter.displayMode.HasFlag(ContactNameDisplayMode.DepartmentFirst))
			{
				bool withFamilyName = ContactConverter.displayMode.HasFlag(ContactNameDisplayMode.FamilyName);
				if (withFamilyName)
				{
					namePart = (ContactExtensions.HeaderFamilyName(contact) ?? string.Empty);
				}
				bool hasDepartment = !ExtensionMethods.IsNullOrWhiteSpace(contact.SignatureDepartment);
				if (hasDepartment)
				{
					if (namePart.Length > 0)
					{
						namePart += ", ";
					}
					namePart += contact.SignatureDepartment;
				}
				bool hasCompany = !ExtensionMethods.IsNullOrWhiteSpace(contact.SignatureCompany);
				if (hasCompany)
				{
					if (namePart.Length > 0)
					{
						namePart += ", ";
					}
					namePart += contact.SignatureCompany;
				}
			}
			bool withGivenName = ContactConverter.displayMode.HasFlag(ContactNameDisplayMode.GivenName);
			if (withGivenName)
			{
				givenName = (ContactExtensions.HeaderGivenName(contact) ?? string.Empty);
			}
			bool withOrganization = ContactConverter.displayMode.HasFlag(ContactNameDisplayMode.Organization);
			if (withOrganization)
			{
				organization = (ContactExtensions.HeaderOrganization(contact) ?? string.Empty);
			}
			// Worked example: with CompanyFirst, FamilyName and GivenName set, a family name of
			// "Smith", a company of "Acme", no department and a given name of "Ann", namePart is
			// "Smith, Acme" and the result is "Smith, Acme, Ann".
			bool hasNamePart = namePart != string.Empty;
			if (hasNamePart)
			{
				displayName += namePart;
			}
			bool hasOrganization = organization != string.Empty;
			if (hasOrganization)
			{
				if (displayName.Length > 0)
				{
					displayName += ", ";
				}
				displayName += organization;
			}
			bool hasGivenName = givenName != string.Empty;
			if (hasGivenName)
			{
				if (displayName.Length > 0)
				{
					displayName += ", ";
				}
				displayName += givenName;
			}
			// The fallback ignores the mode flags and tries department, then company, then
			// organization. If all three are blank, the empty string is returned.
			bool isEmpty = displayName.IsNullOrWhiteSpace();
			if (isEmpty)
			{
				if (!contact.SignatureDepartment.IsNullOrWhiteSpace())
				{
					displayName = contact.SignatureDepartment;
				}
				else if (!contact.SignatureCompany.IsNullOrWhiteSpace())
				{
					displayName = contact.SignatureCompany;
				}
				else if (!ContactExtensions.HeaderOrganization(contact).IsNullOrWhiteSpace())
				{
					displayName = ContactExtensions.HeaderOrganization(contact);
				}
			}
			return displayName;
		}

		public string GetLongDisplayName(Contact contact)
		{
			bool noOrganization = ContactExtensions.HeaderOrganization(contact).IsNullOrWhiteSpace();
			string result;
			if (noOrganization)
			{
				result = this.GetShortDisplayName(contact);
			}
			else
			{
				// For example, a short name of "Smith" with organization "Org" gives "Smith, Org -
				// ". If the Organization flag is set, the organization is already inside the short
				// name as well.
				result = this.GetShortDisplayName(contact) + ", " + ContactExtensions.HeaderOrganization(contact) + " - ";
			}
			return result;
		}

		private static ContactNameDisplayMode displayMode;
	}
}

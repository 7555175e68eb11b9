/*
 * Turns PhoneNumber records into display text for the IPhoneNumberConverter interface.
 * GetTypeDisplayName maps each listed PhoneNumberType to a label carrying default, German and
 * Finnish text. The short and long name methods prefer the linked contact, then the number's own
 * Name, then a localized fallback. GetShortDisplayNameWithNumber builds on GetShortDisplayName.
 * The class keeps no state, so its methods can be called in any order, and each call builds fresh
 * LocString objects.
 */
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Extensiablity;
using zalnomex.CallIt.Shared.Localization;
using System;
using System.Linq;

namespace zalnomex.CallIt.Frontend.Model
{
    public class PhoneNumberConverter : IPhoneNumberConverter
    {
        #region IPhoneNumberConverter Members

        /// <summary>
        /// Each case fills a new LocString with three language values and returns it through
        /// LocString's conversion to String; which of those values the caller sees is decided
        /// inside LocString, not here.
        /// </summary>
        public String GetTypeDisplayName(PhoneNumber phoneNumber)
        {
            switch (phoneNumber.NumberType)
            {
                case PhoneNumberType.Phone:
                    var ph_localisedString = new LocString();
                    ph_localisedString.SetDefaultValue("Phone");
                    ph_localisedString.SetGermanValue("Telefon");
                    ph_localisedString.SetFinnishValue("Puhelin");

                    return ph_localisedString;
                case PhoneNumberType.Mobile:
                    var mb_localisedString = new LocString();
                    mb_localisedString.SetDefaultValue("Mobile");
                    mb_localisedString.SetGermanValue("Handy");
                    mb_localisedString.SetFinnishValue("Mobiili");

                    return mb_localisedString;
                case PhoneNumberType.Fax:
                    var fa_localisedString = new LocString();
                    fa_localisedString.SetDefaultValue("Fax");
                    fa_localisedString.SetGermanValue("Fax");
                    fa_localisedString.SetFinnishValue("Faksi");

                    return fa_localisedString;
                // Home and PrivatePhone are separate members, and each has its own label.
                case PhoneNumberType.Home:
                    var pr_localisedString = new LocString();
                    pr_localisedString.SetDefaultValue("Priv. Phone");
                    pr_localisedString.SetGermanValue("Priv. Telefon");
                    pr_localisedString.SetFinnishValue("Priv. Puhelin");

                    return pr_localisedString;
                case PhoneNumberType.PrivatePhone:
                    var pp_localisedString = new LocString();
                    pp_localisedString.SetDefaultValue("Telephone(private)");
                    pp_localisedString.SetGermanValue("Telefon(privat)");
                    pp_localisedString.SetFinnishValue("Puhelin (yksityinen)");

                    return pp_localisedString;
                case PhoneNumberType.PrivateMobile:
                    var pmo_localisedString = new LocString();
                    pmo_localisedString.SetDefaultValue("Private mobile");
                    pmo_localisedString.SetGermanValue("Privat Mobiltelefon");
                    pmo_localisedString.SetFinnishValue("Yksityinen mobiili");

                    return pmo_localisedString;
                case PhoneNumberType.PrivateFax:
                    var pf_localisedString = new LocString();
                    pf_localisedString.SetDefaultValue("Private Fax");
                    pf_localisedString.SetGermanValue("Privat Fax");
                    pf_localisedString.SetFinnishValue("Yksityinen faksinumero");

                    return pf_localisedString;
                case PhoneNumberType.PrivateOther:
                    var po_localisedString = new LocString();
                    po_localisedString.SetDefaultValue("Private other");
                    po_localisedString.SetGermanValue("Privat Andere");
                    po_localisedString.SetFinnishValue("Yksityinen muu");

                    return po_localisedString;
                // Other, Pager and Unknown set identical text in all three languages, so these
                // three types cannot be told apart by this label.
                case PhoneNumberType.Other:
                    var ot_localisedString = new LocString();
                    ot_localisedString.SetDefaultValue("                                  ");
                    ot_localisedString.SetGermanValue("                                  ");
                    ot_localisedString.SetFinnishValue("                                  ");

                    return ot_localisedString;
                case PhoneNumberType.Pager:
                    var pa_localisedString = new LocString();
                    pa_localisedString.SetDefaultValue("                                  ");
                    pa_localisedString.SetGermanValue("                                  ");
                    pa_localisedString.SetFinnishValue("                                  ");

                    return pa_localisedString;
                case PhoneNumberType.Unknown:
                    var un_localisedString = new LocString();
                    un_localisedString.SetDefaultValue("                                  ");
                    un_localisedString.SetGermanValue("                                  ");
                    un_localisedString.SetFinnishValue("                                  ");

                    return un_localisedString;
                // Any value with no case above, such as an integer cast to PhoneNumberType outside
                // the listed members, ends here and throws NotSupportedException, so callers must
                // pass only listed types.
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Picks text in priority order: a linked Contact wins, and its ShortName is combined with
        /// the number, e.g. ShortName "Desk" and Number "100" give "Desk (100)"; with no Contact, a
        /// null, empty or whitespace-only Name falls to the localized fallback; otherwise Name is
        /// returned unchanged. A null phoneNumber throws NullReferenceException at the first check.
        /// </summary>
        public string GetShortDisplayName(PhoneNumber phoneNumber)
        {
            if (phoneNumber.Contact != null)
                return String.Concat(phoneNumber.Contact.ShortName, " (", phoneNumber.Number, ")");
            else if (String.IsNullOrWhiteSpace(phoneNumber.Name))
            {
                // The fallback is built fresh on each call, the same way as in GetLongDisplayName.
                var empty_localisedString = new LocString();
                empty_localisedString.SetDefaultValue("                                  ");
                empty_localisedString.SetGermanValue("                                  ");
                empty_localisedString.SetFinnishValue("                                  ");

                return empty_localisedString;
            }
            else
                return phoneNumber.Name;
        }

        /// <summary>
        /// Same precedence as GetShortDisplayName but uses the contact's DisplayName, so
        /// DisplayName "Front Desk" with Number "100" gives "Front Desk (100)"; the two methods
        /// differ only in that property.
        /// </summary>
        public string GetLongDisplayName(PhoneNumber phoneNumber)
        {
            if (phoneNumber.Contact != null)
                return String.Concat(phoneNumber.Contact.DisplayName, " (", phoneNumber.Number, ")");
            else if (String.IsNullOrWhiteSpace(phoneNumber.Name))
            {
                var empty_localisedString = new LocString();
                empty_localisedString.SetDefaultValue("                                  ");
                empty_localisedString.SetGermanValue("                                  ");
                empty_localisedString.SetFinnishValue("                                  ");

                return empty_localisedString;
            }
            else
                return phoneNumber.Name;
        }

        public string GetShortDisplayNameWithNumber(PhoneNumber phoneNumber)
        {
            // Appends the number's Name, not its Number, after the short display name: with a
            // Contact and Name "Main" the result is e.g. "Desk (100) Main". String.Concat turns a
            // null Name into an empty string, leaving a trailing space; with no Contact and a
            // non-blank Name, that Name appears twice, e.g. "Main Main".
            return String.Concat(GetShortDisplayName(phoneNumber), " ", phoneNumber.Name);
        }
        #endregion
    }
}

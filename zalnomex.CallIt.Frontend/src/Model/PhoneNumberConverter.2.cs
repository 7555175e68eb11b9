/*
 * Turns PhoneNumber records into display text, drawing every label from the localized Res
 * resources. GetTypeDisplayName builds a type label from the type's full name, a space and its
 * abbreviation in parentheses. The short and long name methods prefer the linked contact's name,
 * then the number's own Name, then an unnamed label. A contact name or the unnamed label is
 * followed by DisplayType in parentheses, while a plain Name stands alone. The last method appends
 * the number itself to the short label.
 */
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using System;

namespace zalnomex.CallIt.Frontend.Model
{
    public class PhoneNumberConverter : zalnomex.CallIt.Shared.Extensiablity.IPhoneNumberConverter
    {
        /// <summary>
        /// Each case builds a LocString in the same order: full text, space, opening parenthesis,
        /// abbreviation, closing parenthesis. It returns that LocString where a string is expected,
        /// so it is converted to string on return. For example, a full name "Fax" with abbreviation
        /// "F" gives "Fax (F)".
        /// </summary>
        public string GetTypeDisplayName(PhoneNumber phoneNumber)
        {
            switch (phoneNumber.Type)
            {
                case PhoneNumberType.MainNumber:
                    LocString locMainNumber = new LocString();
                    locMainNumber.AppendText(Res.PhoneNumberType_MainNumber);
                    locMainNumber.AppendSpace();
                    locMainNumber.AppendText("(");
                    locMainNumber.AppendText(Res.PhoneNumberType_MainNumberAbbr);
                    locMainNumber.AppendText(")");
                    return locMainNumber;

                case PhoneNumberType.Home:
                    LocString locHome = new LocString();
                    locHome.AppendText(Res.PhoneNumberType_Home);
                    locHome.AppendSpace();
                    locHome.AppendText("(");
                    locHome.AppendText(Res.PhoneNumberType_HomeAbbr);
                    locHome.AppendText(")");
                    return locHome;

                case PhoneNumberType.Office:
                    LocString locOffice = new LocString();
                    locOffice.AppendText(Res.PhoneNumberType_Office);
                    locOffice.AppendSpace();
                    locOffice.AppendText("(");
                    locOffice.AppendText(Res.PhoneNumberType_OfficeAbbr);
                    locOffice.AppendText(")");
                    return locOffice;

                case PhoneNumberType.Fax:
                    LocString locFax = new LocString();
                    locFax.AppendText(Res.PhoneNumberType_Fax);
                    locFax.AppendSpace();
                    locFax.AppendText("(");
                    locFax.AppendText(Res.PhoneNumberType_FaxAbbr);
                    locFax.AppendText(")");
                    return locFax;

                case PhoneNumberType.DirectDial:
                    LocString locDirect = new LocString();
                    locDirect.AppendText(Res.PhoneNumberType_DirectDial);
                    locDirect.AppendSpace();
                    locDirect.AppendText("(");
                    locDirect.AppendText(Res.PhoneNumberType_DirectDialAbbr);
                    locDirect.AppendText(")");
                    return locDirect;

                case PhoneNumberType.EMail:
                    LocString locEMail = new LocString();
                    locEMail.AppendText(Res.PhoneNumberType_EMail);
                    locEMail.AppendSpace();
                    locEMail.AppendText("(");
                    locEMail.AppendText(Res.PhoneNumberType_EMailAbbr);
                    locEMail.AppendText(")");
                    return locEMail;

                case PhoneNumberType.WebAddress:
                    LocString locWWW = new LocString();
                    locWWW.AppendText(Res.PhoneNumberType_WebAddress);
                    locWWW.AppendSpace();
                    locWWW.AppendText("(");
                    locWWW.AppendText(Res.PhoneNumberType_WebAddressAbbr);
                    locWWW.AppendText(")");
                    return locWWW;

                case PhoneNumberType.Cellphone:
                    LocString locGSM = new LocString();
                    locGSM.AppendText(Res.PhoneNumberType_Cellphone);
                    locGSM.AppendSpace();
                    locGSM.AppendText("(");
                    locGSM.AppendText(Res.PhoneNumberType_CellphoneAbbr);
                    locGSM.AppendText(")");
                    return locGSM;

                case PhoneNumberType.Pager:
                    LocString locPager = new LocString();
                    locPager.AppendText(Res.PhoneNumberType_Pager);
                    locPager.AppendSpace();
                    locPager.AppendText("(");
                    locPager.AppendText(Res.PhoneNumberType_PagerAbbr);
                    locPager.AppendText(")");
                    return locPager;

                case PhoneNumberType.CustomNumber:
                    LocString locCustom = new LocString();
                    locCustom.AppendText(Res.PhoneNumberType_CustomNumber);
                    locCustom.AppendSpace();
                    locCustom.AppendText("(");
                    locCustom.AppendText(Res.PhoneNumberType_CustomNumberAbbr);
                    locCustom.AppendText(")");
                    return locCustom;

                // Unknown is the only case whose leading text is the unnamed-number label rather
                // than a type name; only its abbreviation comes from the type resources.
                case PhoneNumberType.Unknown:
                    LocString locUnknown = new LocString();
                    locUnknown.AppendText(Res.PhoneNumber_Unnamed);
                    locUnknown.AppendSpace();
                    locUnknown.AppendText("(");
                    locUnknown.AppendText(Res.PhoneNumberType_UnknownAbbr);
                    locUnknown.AppendText(")");
                    return locUnknown;

                // Any value outside the listed members, such as an arbitrary integer cast to
                // PhoneNumberType, throws NotSupportedException instead of yielding a label.
                default:
                    throw new NotSupportedException();
            }
        }

        public string GetShortDisplayName(PhoneNumber phoneNumber)
        {
            // A linked contact wins even when Name is also set: with ShortContactName "Sales" and
            // DisplayType "Fax", the result is "Sales (Fax)". Without a contact, a null or empty
            // Name falls to the unnamed branch, and a non-empty Name is returned alone, without
            // the type.
            if (phoneNumber.Contact != null)
                return phoneNumber.Contact.ShortContactName + " (" + phoneNumber.DisplayType + ")";
            else if (String.IsNullOrEmpty(phoneNumber.Name))
            {
                var loc = new LocString();
                loc.AppendText(Res.PhoneNumber_Unnamed);
                loc.AppendSpace();
                // The parentheses and DisplayType are appended as one piece after the space, so
                // the result reads as the unnamed label followed by " (type)".
                loc.AppendText("(" + phoneNumber.DisplayType + ")");
                return loc;
            }
            else return phoneNumber.Name;
        }

        public string GetLongDisplayName(PhoneNumber phoneNumber)
        {
            // Follows the same precedence as GetShortDisplayName and differs only in using
            // FullContactName for a linked contact; the unnamed and plain-Name branches produce
            // identical text.
            if (phoneNumber.Contact != null)
                return phoneNumber.Contact.FullContactName + " (" + phoneNumber.DisplayType + ")";
            else if (String.IsNullOrEmpty(phoneNumber.Name))
            {
                var loc = new LocString();
                loc.AppendText(Res.PhoneNumber_Unnamed);
                loc.AppendSpace();
                loc.AppendText("(" + phoneNumber.DisplayType + ")");
                return loc;
            }
            else return phoneNumber.Name;
        }

        /// <summary>
        /// The prefix comes from the ShortDisplayNameWithType property rather than from a direct
        /// call to GetShortDisplayName, so it is whatever that property yields.
        /// </summary>
        public string GetShortDisplayNameWithNumber(PhoneNumber phoneNumber)
        {
            // Number is appended as it stands. A null or empty Number concatenates as empty, which
            // leaves the label ending in " - ".
            return phoneNumber.ShortDisplayNameWithType + " - " + phoneNumber.Number;
        }
    }
}

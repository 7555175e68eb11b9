/*
 * Holds one contact phone number together with its kind, and maps each kind to a German label for
 * display. The enum values are numbered explicitly from 0 to 19, and a PhoneNumber cannot change
 * after it is constructed.
 */
namespace zalnomex.CallIt.Outlook
{
    using System;

    /// <summary>
    /// Each member has a fixed integer. Reordering members keeps those integers, but renumbering
    /// them changes what any integer cast to this enum means.
    /// </summary>
    public enum PhoneNumberType
    {
        Assistant = 0,
        Business2 = 1,
        BusinessFax = 2,
        Business = 3,
        Callback = 4,
        Car = 5,
        CompanyMain = 6,
        Home2 = 7,
        HomeFax = 8,
        Home = 9,
        ISDN = 10,
        Mobile = 11,
        OtherFax = 12,
        Other = 13,
        Pager = 14,
        Primary = 15,
        Radio = 16,
        Telex = 17,
        TTYTDD = 18,
        Unknown = 19
    }

    /// <summary>
    /// Pairs a number with its type and checks neither value, so the number may be null or empty.
    /// </summary>
    public class PhoneNumber
    {
        private readonly PhoneNumberType type;

        private readonly string number;

        public PhoneNumber(string number, PhoneNumberType type)
        {
            this.type = type;
            this.number = number;
        }

        public PhoneNumberType Type
        {
            get { return this.type; }
        }

        public string Number
        {
            get { return this.number; }
        }

        /// <summary>
        /// Picks the label with a switch that has its own case for each of the 20 enum members.
        /// Several labels share a root word, so Business and Business2 give different but related
        /// texts.
        /// </summary>
        public string TypeDisplayName
        {
            get
            {
                switch (type)
                {
                    case PhoneNumberType.Assistant:
                        return "Assistent";

                    case PhoneNumberType.Business2:
                        return "Geschäftlich 2";

                    case PhoneNumberType.BusinessFax:
                        return "Fax geschäftlich";

                    case PhoneNumberType.Business:
                        return "Geschäftlich";

                    case PhoneNumberType.Callback:
                        return "Rückmeldung";

                    case PhoneNumberType.Car:
                        return "Auto";

                    case PhoneNumberType.CompanyMain:
                        return "Firma Haupttelefon";

                    case PhoneNumberType.Home2:
                        return "Private 2";

                    case PhoneNumberType.HomeFax:
                        return "Fax privat";

                    case PhoneNumberType.Home:
                        return "Privat";

                    case PhoneNumberType.ISDN:
                        return "ISDN";

                    case PhoneNumberType.Mobile:
                        return "Mobil";

                    case PhoneNumberType.OtherFax:
                        return "Weiteres Fax";

                    case PhoneNumberType.Other:
                        return "Weitere";

                    case PhoneNumberType.Pager:
                        return "Pager";

                    case PhoneNumberType.Primary:
                        return "Haupttelefon";

                    case PhoneNumberType.Radio:
                        return "Funkruf";

                    case PhoneNumberType.Telex:
                        return "Telex";

                    case PhoneNumberType.TTYTDD:
                        return "Texttelefon";

                    case PhoneNumberType.Unknown:
                        return "Unbekannt";
                }

                // Reached only for an integer cast outside 0 to 19, such as (PhoneNumberType)20. A
                // new enum member added without a case here would also make this getter throw.
                throw new ArgumentOutOfRangeException();
            }
        }
    }
}

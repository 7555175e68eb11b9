/*
 * Turns the phone fields of an Outlook contact that are not empty into a list of PhoneNumber, each
 * tagged with the PhoneNumberType of its field. A null contact gives an empty list and a warning.
 * The trace output only ever shows the first five characters of the contact's FileAs name and of
 * each number.
 */
namespace zalnomex.CallIt.Outlook {
    using System;
    using System.Collections.Generic;
    using NLog;

    public static class ContactHelper {
        private static readonly Logger logger = LogManager.GetLogger("ContactHelper");

        /// <summary>
        /// The order of the list follows the calls below, not the field's importance: a contact
        /// with only mobile and home numbers gives [Home, Mobile]. The same number stored in two
        /// fields appears twice.
        /// </summary>
        public static List<PhoneNumber> GetPhoneNumbers(Microsoft.Office.Interop.Outlook.ContactItem contactItem) {
            if (contactItem == null) {
                if (logger.IsEnabled(LogLevel.Warn)) {
                    logger.Log(LogLevel.Warn, "The given ContactItem was null!");
                }

                return new List<PhoneNumber>();
            }
            if (logger.IsEnabled(LogLevel.Trace)) {
                logger.Log(LogLevel.Trace,
                    "Adding Phone Number By Contact " +
                    (!string.IsNullOrEmpty(contactItem.FileAs)
                        ? contactItem.FileAs.Substring(0, Math.Min(5, contactItem.FileAs.Length))
                        : "unkown"));
            }

            var phoneNumbers = new List<PhoneNumber>();
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Assistant, contactItem.AssistantTelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Business2, contactItem.Business2TelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.BusinessFax, contactItem.BusinessFaxNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Business, contactItem.BusinessTelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Callback, contactItem.CallbackTelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Car, contactItem.CarTelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.CompanyMain, contactItem.CompanyMainTelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Home2, contactItem.Home2TelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.HomeFax, contactItem.HomeFaxNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Home, contactItem.HomeTelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.ISDN, contactItem.ISDNNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Mobile, contactItem.MobileTelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.OtherFax, contactItem.OtherFaxNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Other, contactItem.OtherTelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Pager, contactItem.PagerNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Primary, contactItem.PrimaryTelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Radio, contactItem.RadioTelephoneNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.Telex, contactItem.TelexNumber);
            AddPhoneNumber(phoneNumbers, PhoneNumberType.TTYTDD, contactItem.TTYTDDTelephoneNumber);

            return phoneNumbers;
        }

        /// <summary>
        /// Skips null and empty strings only; a value made only of spaces is still added as a
        /// number.
        /// </summary>
        private static void AddPhoneNumber(List<PhoneNumber> phoneNumbers, PhoneNumberType type, string number) {
            if (!string.IsNullOrEmpty(number)) {
                if (logger.IsEnabled(LogLevel.Trace)) {
                    logger.Log(LogLevel.Trace, "Found Number [{0}] of Type [{1}]",
                        number.Substring(0, Math.Min(5, number.Length)), type);
                }

                phoneNumbers.Add(new PhoneNumber(number, type));
            }
        }
    }
}

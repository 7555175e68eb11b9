/*
 * A Telerik filtering behaviour that turns typed text into phone-number suggestions. Settings can
 * switch it off, contacts are matched by display name, and results are sorted, capped at ten and
 * then passed through a Distinct keyed on the number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Controls;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Configuration;

namespace zalnomex.CallIt.Frontend.Components
{
    public class PhoneNumberTextBoxFilteringBehaviour : FilteringBehavior
    {
        public override IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
        {
            var contactsSettings = ConfigurationManager.Current.GetSetting<ContactsSettings>();

            // Disable on empty (blank) or if there are 3 consecutive numbers.
            if(contactsSettings.AutoSearchPhoneNumbers == false)
            {
                return Enumerable.Empty<object>();
            }

            if(string.IsNullOrWhiteSpace(searchText))
            {
                return Enumerable.Empty<object>();
            }

            // Builds the three-character string with character codes 0, 1 and 2, and returns
            // nothing when searchText contains it.
            if(searchText.Contains(new string(Enumerable.Range(0, 3).Select(n => (char) n).ToArray())))
            {
                return Enumerable.Empty<object>();
            }

            // Every item must be a PhoneNumber, because Cast throws InvalidCastException on any
            // other element.
            var phoneNumbers = items.Cast<Shared.Database.PhoneNumber>();
            if(contactsSettings.SuggestNonPrimary == false)
            {
                // When non-primary suggestions are off, only Main-type numbers go on.
                phoneNumbers = phoneNumbers.Where(d => d.NumberType == Shared.Database.PhoneNumberType.Main);
            }

            var phoneNumbersOrdered = phoneNumbers
                .Where(d =>
                    {
                        // Numbers without a contact have no display name to match, so they are
                        // dropped.
                        if(d.Contact == null)
                        {
                            return false;
                        }

                        return d.Contact.DisplayName.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) != -1;
                    })
                .OrderBy(d => d.Contact.DisplayName)
                .Take(10);

            // Take(10) runs before this step, so at most ten numbers reach it.
            var distinctPhoneNumbers = phoneNumbersOrdered
                .Distinct(number => number.Number)
                .ToList();
            return distinctPhoneNumbers;
        }
    }
}

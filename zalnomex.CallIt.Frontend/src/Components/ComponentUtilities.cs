/*
 * Supplies a Telerik filtering behaviour that turns typed text into phone number suggestions from
 * the application's cached phone numbers, guided by the contact settings. It also defines an
 * attached string property that XAML can set on any dependency object through the paired static
 * accessors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using zalnomex.CallIt.Shared.Extensions;

namespace zalnomex.CallIt.Frontend.Components
{
    public class PhoneNumberTextBoxFilteringBehaviour : FilteringBehavior
    {
        public override IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
        {
            // Each of these guards returns an empty list, so the control shows no suggestions:
            // contacts disabled, blank or whitespace text, or the one sentinel text checked below.
            if (!ApplicationModel.Singleton.ApplicationInfo.Settings.GetSetting<Configuration.ContactsSettings>().IsEnabled)
                return new List<Shared.Database.PhoneNumber>();

            if (String.IsNullOrWhiteSpace(searchText))
                return new List<Shared.Database.PhoneNumber>();

            if (searchText == "<placeholder>")
                return new List<Shared.Database.PhoneNumber>();

            var phoneNumbers = ApplicationModel.Singleton.GetCachedPhoneNumbers();

            // When contains-matching is off, candidates are also limited to contacts from three
            // named sources; with it on, every cached number is considered.
            if (!ApplicationModel.Singleton.ApplicationInfo.Settings.GetSetting<Configuration.ContactsSettings>().IsMatchPhoneNumberContainsSearchTerm)
                phoneNumbers = phoneNumbers.Where(d => d.Contact.Source == "<placeholder-1>" || d.Contact.Source == "<placeholder-2>" || d.Contact.Source == "<placeholder-3>");

            var matchContains = ApplicationModel.Singleton.ApplicationInfo.Settings.GetSetting<Configuration.ContactsSettings>().IsMatchPhoneNumberContainsSearchTerm;
            // Results are sorted by contact name, capped at the configured maximum, then made
            // unique by parsed number; because the cap comes first, the list can end up shorter
            // than the cap. Example: for a search of 123, contains mode keeps a number whose
            // cleaned text holds 123 anywhere, while prefix mode keeps only one beginning with
            // 123, ignoring case.
            var r = phoneNumbers
                        .OrderBy(d => d.Contact.Name)
                        .Where(d => matchContains
                            ? d.PhoneNumberParsed.WithoutInternationalIndicatorSymbol().IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) >= 0
                            : d.PhoneNumberParsed.WithoutInternationalIndicatorSymbol().StartsWith(searchText, StringComparison.CurrentCultureIgnoreCase))
                        .Take(Constants.Database_QueryMax_Result)
                        .DistinctBy(d => d.PhoneNumberParsed)
                        .ToList();

            return r;
        }
    }

    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Registered as an attached property so XAML can set a Name attribute on elements of any
        /// type; the XAML loader resolves it through the Get and Set pair below.
        /// </summary>
        public static System.Windows.DependencyProperty NameProperty = System.Windows.DependencyProperty.RegisterAttached("Name", typeof(string), typeof(DependencyObjectExtensions));

        public static string GetName(System.Windows.DependencyObject element)
        {
            return (string)element.GetValue(NameProperty);
        }

        public static void SetName(System.Windows.DependencyObject element, string value)
        {
            element.SetValue(NameProperty, value);
        }
    }
}

/*
 * Shows a contact's display name in place of a bound phone number string by looking the number up
 * in the shared contact manager. Numbers with no match, and matches whose number type is Home,
 * both yield the same localized string object instead of a name. Non-string values pass through,
 * and converting back returns the value as given.
 */
using System;
using System.Windows.Data;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Frontend.Model;

namespace zalnomex.CallIt.Frontend.Components.Converters
{   
    public class PhoneNumberToContactDisplayNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                string s = (string)value;

                var find = ContactManager.Current.FindPhoneNumber(s);

                if (find != null)
                {
                    // A Home match is handled like an unknown number, so a name is shown only for
                    // the other number types.
                    if (find.NumberType == Shared.Database.PhoneNumberType.Home)
                    {
                        var x = new LocString();
                        x.Key = "lae5ee8e0d0762645fe66934d6122266f";
                        x.Category = "localization/frontend/components";
                        x.Language = "localization/frontend/components";
                        return x;
                    }
                    else
                    {
                        return find.DisplayName;
                    }
                }
                else
                {
                    var x = new LocString();
                    x.Key = "lae5ee8e0d0762645fe66934d6122266f";
                    x.Category = "localization/frontend/components";
                    x.Language = "localization/frontend/components";
                    return x;
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        #endregion
    }
}

/*
 * A one-way value converter that replaces a bound ObservableCollection<T> with a
 * DispatchingCollectionWrapper<T> built by reflection, and passes every other value, including
 * null, through unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Holders;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{

    public class DispatchingCollectionConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return WrapIfObservableCollection(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the source-to-target direction exists, so a write back from the target throws.
            throw new NotSupportedException();
        }

        static object WrapIfObservableCollection(object o)
        {
            if (o == null)
                return null;

            var t = o.GetType();

            // Matches only a closed ObservableCollection<> itself; a subclass has a different
            // generic definition, or none, and is returned as is.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ObservableCollection<>))
            {
           
                var genericType = t.GetGenericArguments()[0];

                
                var wrapperType = typeof(DispatchingCollectionWrapper<>).MakeGenericType(genericType);

   
                // For an ObservableCollection<string>, t is that type, and this finds the
                // DispatchingCollectionWrapper<string>(ObservableCollection<string>) constructor.
                var constructorInfo = wrapperType.GetConstructor(new[] {t });

       
                return constructorInfo.Invoke(new[] { o });
            }

            return o;
        }
    }
}

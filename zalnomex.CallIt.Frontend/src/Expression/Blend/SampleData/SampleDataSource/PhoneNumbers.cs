/*
 * Observable list of PhoneNumbersItem entries; adding or removing raises CollectionChanged.
 */
using System.Collections.ObjectModel;

namespace Expression.Blend.SampleData.SampleDataSource
{
    public class PhoneNumbers : ObservableCollection<PhoneNumbersItem>
    {
        public PhoneNumbers()
        {
        }
    }
}

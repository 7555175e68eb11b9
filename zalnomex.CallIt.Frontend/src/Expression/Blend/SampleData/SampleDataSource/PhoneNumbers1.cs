/*
 * Observable list of PhoneNumbersItem1 entries, raising CollectionChanged whenever items are added
 * or removed.
 */
using System.Collections.ObjectModel;

namespace Expression.Blend.SampleData.SampleDataSource
{
    public class PhoneNumbers1 : ObservableCollection<PhoneNumbersItem1>
    {
        public PhoneNumbers1()
        {
        }
    }
}

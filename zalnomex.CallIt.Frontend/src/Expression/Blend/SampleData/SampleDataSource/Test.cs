/*
 * Observable list of TestItem entries; adding or removing raises CollectionChanged.
 */
using System.Collections.ObjectModel;

namespace Expression.Blend.SampleData.SampleDataSource
{
    public class Test : ObservableCollection<TestItem>
    {
        public Test()
        {
        }
    }
}

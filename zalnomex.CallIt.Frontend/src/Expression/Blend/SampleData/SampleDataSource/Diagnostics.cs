/*
 * Observable list of DiagnosticsItem entries; adding or removing raises CollectionChanged.
 */
using System.Collections.ObjectModel;

namespace Expression.Blend.SampleData.SampleDataSource
{
    public class Diagnostics : ObservableCollection<DiagnosticsItem>
    {
        public Diagnostics()
        {
        }
    }
}

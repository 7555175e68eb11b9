/*
 * Observable list of TimeBarItem that TimeBar watches; Copy builds a new collection holding the
 * same item references, giving a fresh instance that can be assigned to TimeBar.Items.
 */
using System.Collections.Generic;

namespace zalnomex.CallIt.Frontend.Components
{
    public class TimeBarItemCollection : System.Collections.ObjectModel.ObservableCollection<TimeBarItem>
    {
        public TimeBarItemCollection()
        {

        }
        public TimeBarItemCollection(IEnumerable<TimeBarItem> source)
            : base(source)
        {

        }

        public TimeBarItemCollection Copy()
        {
            return new TimeBarItemCollection(this);
        }
    }
}

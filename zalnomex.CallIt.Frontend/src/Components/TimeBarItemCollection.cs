/*
 * An observable list of TimeBarItem objects whose change notifications let TimeBar redraw.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace zalnomex.CallIt.Frontend.Components;

public class TimeBarItemCollection : ObservableCollection<TimeBarItem>
{
    public TimeBarItemCollection()
    {
    }

    public TimeBarItemCollection(IEnumerable<TimeBarItem> source) : base(source)
    {
    }

    /// <summary>
    /// Returns a new list holding the same item references, so the items themselves are shared.
    /// </summary>
    public TimeBarItemCollection Copy()
    {
        return new TimeBarItemCollection(this);
    }
}

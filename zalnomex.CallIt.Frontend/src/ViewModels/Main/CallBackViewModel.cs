using System;
using System.Collections.ObjectModel;
using System.Linq;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    /// <summary>
    /// The call back tab: missed incoming calls whose number has not been called since.
    /// </summary>
    public class CallBackViewModel : ViewModelBase
    {
        public CallBackViewModel()
        {
            CallBacks = new ObservableCollection<CallLog>();
        }

        public ObservableCollection<CallLog> CallBacks { get; private set; }

        public override void Initialize()
        {
            DataService.DataChanged -= OnDataChanged;
            DataService.DataChanged += OnDataChanged;
            Load();
            base.Initialize();
        }

        public override void Dispose()
        {
            DataService.DataChanged -= OnDataChanged;
        }

        private void OnDataChanged(object sender, DataChangedEventArgs e)
        {
            if (e.EntityType == "CallLog")
            {
                UiDispatcher.Invoke(Load);
            }
        }

        public void Load()
        {
            using (DataService dataService = DataService.Create())
            {
                var calls = dataService.CreateQuery<CallLog>().ToList();
                var missed = calls.Where(c => c.Direction == CallDirection.Incoming && !c.IsAnswered
                        && !calls.Any(o => o.Number == c.Number && o.Date > c.Date && (o.Direction == CallDirection.Outgoing || o.IsAnswered)))
                    .OrderByDescending(c => c.Date).ToList();
                CallBacks.Clear();
                foreach (CallLog call in missed)
                {
                    CallBacks.Add(call);
                }
            }
        }
    }
}

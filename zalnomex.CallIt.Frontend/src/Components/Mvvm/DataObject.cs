using System.ComponentModel;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    /// <summary>
    /// Base of plain bindable objects (list items, tree nodes) that raise property changes.
    /// </summary>
    public abstract class DataObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}

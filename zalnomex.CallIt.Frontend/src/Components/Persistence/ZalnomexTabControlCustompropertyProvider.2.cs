using Telerik.Windows.Controls;
using Telerik.Windows.Persistence.Services;

namespace zalnomex.CallIt.Frontend.Components.Persistence
{
    public class ZalnomexTabControlCustompropertyProvider : ICustomPropertyProvider, IPersistenceProvider
    {
        public CustomPropertyInfo[] GetCustomProperties()
        {
            return new[] { new CustomPropertyInfo("SelectedIndex", typeof(int)) };
        }

        public object ProvideValue(CustomPropertyInfo customPropertyInfo, object context)
        {
            var tabControl = context as ZalnomexTabControl;
            if (tabControl == null)
            {
                return null;
            }

            switch (customPropertyInfo.Name)
            {
                case "SelectedIndex":
                    return tabControl.SelectedIndex;
            }

            return null;
        }

        public void InitializeObject(object context)
        {
        }

        public void RestoreValue(CustomPropertyInfo customPropertyInfo, object context, object value)
        {
            var tabControl = context as ZalnomexTabControl;
            if (tabControl == null)
            {
                return;
            }

            switch (customPropertyInfo.Name)
            {
                case "SelectedIndex":
                    if (value is int)
                    {
                        tabControl.SelectedIndex = (int)value;
                    }
                    break;
            }
        }

        public object InitializeValue(CustomPropertyInfo customPropertyInfo, object context)
        {
            switch (customPropertyInfo.Name)
            {
                case "SelectedIndex":
                    return 0;
                default:
                    return null;
            }
        }
    }
}

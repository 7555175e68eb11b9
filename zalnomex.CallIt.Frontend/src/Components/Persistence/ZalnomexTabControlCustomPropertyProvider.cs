namespace zalnomex.CallIt.Frontend.Components.Persistence
{
    using System.Windows;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Persistence.Services;

    /// <summary>
    /// ZalnomexTabControl custom property provider.
    /// </summary>
    public class ZalnomexTabControlCustompropertyProvider : ICustomPropertyProvider
    {
        /// <summary>
        /// Initializes a new instance of the ZalnomexTabControlCustompropertyProvider class.
        /// </summary>
        public ZalnomexTabControlCustompropertyProvider()
        {
        }

        /// <summary>
        /// Returns the custom properties.
        /// </summary>
        /// <returns>
        /// Custom properties for the ZalnomexTabControl.
        /// </returns>
        public CustomPropertyInfo[] GetCustomProperties()
        {
            var propertyInfo = new CustomPropertyInfo[1];

            // The name here must match the case labels in ProvideValue, RestoreValue and
            // InitializeValue; a name changed in one place alone falls through to the default
            // branch, and nothing is saved or restored.
            propertyInfo[0] = new CustomPropertyInfo(
                "SelectedIndex",
                typeof(int));

            return propertyInfo;
        }

        /// <summary>
        /// Provides the value for the given custom property and control instance.
        /// </summary>
        /// <param name="customPropertyInfo">Custom property info.</param>
        /// <param name="context">Control for which the custom property value will be provided.</param>
        /// <returns>
        /// The value for the given custom property and control instance.
        /// </returns>
        public object ProvideValue(CustomPropertyInfo customPropertyInfo, object context)
        {
            var tabControl = context as ZalnomexTabControl;

            // Any context that is not a ZalnomexTabControl, including null, yields null, so no value is
            // stored for it.
            if (tabControl == null)
            {
                return null;
            }

            switch (customPropertyInfo.Name)
            {
                case "SelectedIndex":
                    {
                        // RestoreValue accepts only an int, so the value provided here must stay
                        // an int.
                        return tabControl.SelectedIndex;
                    }

                default:
                    {
                        break;
                    }
            }

            // Property names other than SelectedIndex have no value to provide.
            return null;
        }

        /// <summary>
        /// Performs control initialization after type resolution.
        /// </summary>
        /// <param name="context">Control to be initialized.</param>
        public void InitializeObject(object context)
        {
        }

        /// <summary>
        /// Restores the given property value to the control instance.
        /// </summary>
        /// <param name="customPropertyInfo">Custom property info.</param>
        /// <param name="context">Control for which the custom property value will be restored.</param>
        /// <param name="value">The property value to be restored to the control instance.</param>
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
                    {
                        // A null or non-int value leaves the current selection unchanged instead
                        // of failing on the cast.
                        if (value is int)
                        {
                            tabControl.SelectedIndex = (int)value;
                        }

                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Initializes the property value at the beginning of the read process.
        /// </summary>
        /// <param name="customPropertyInfo">Custom property to be initialized.</param>
        /// <param name="context">Control for which the custom property will be initialized.</param>
        /// <returns>
        /// A not-null value indicates that the value is properly initialized.
        /// </returns>
        public object InitializeValue(CustomPropertyInfo customPropertyInfo, object context)
        {
            switch (customPropertyInfo.Name)
            {
                case "SelectedIndex":
                    {
                        // Any non-null object marks the property as initialized; unknown names
                        // return null and stay uninitialized.
                        return new object();
                    }

                default:
                    {
                        break;
                    }
            }

            return null;
        }
    }
}

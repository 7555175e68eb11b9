using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    /// Represents an item in a <see cref="ToggleButtonsSelector"/>.
    /// </summary>
    public class ToggleButtonSelectorItem : DependencyObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleButtonSelectorItem"/> class.
        /// </summary>
        public ToggleButtonSelectorItem()
        {
        }

        /// <summary>
        /// Identifies the <see cref="Content"/> dependency property.
        /// </summary>
        public static DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ToggleButtonSelectorItem), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="Tag"/> dependency property.
        /// </summary>
        public static DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof (object), typeof(ToggleButtonSelectorItem), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the content of the toggle button.
        /// </summary>
        /// <value>The content of the toggle button.</value>
        public object Content
        {
            // Stored as dependency properties so Content can be bound or styled. There is no
            // change callback, so setting it notifies nothing here.
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the user-defined object containing additional information about item. Not used by ToggleButtonsSelector itself.
        /// </summary>
        /// <value>The tag object.</value>
        public object Tag
        {
            // Defaults to null and accepts any object.
            get { return GetValue(TagProperty); }
            set { SetValue(TagProperty, value); }
        }
    }
}

/*
 * A non-visual item that holds a Content value and an arbitrary Tag as dependency properties, both
 * defaulting to null, so either can be set or bound in markup.
 */
using System.Windows;

namespace zalnomex.CallIt.Frontend.Components
{
	public class ToggleButtonSelectorItem : DependencyObject
	{
		public object Content
		{
			get { return (object)GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		public static DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ToggleButtonSelectorItem), new PropertyMetadata(null));

		public object Tag
		{
			get { return (object)GetValue(TagProperty); }
			set { SetValue(TagProperty, value); }
		}

		public static DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(ToggleButtonSelectorItem), new PropertyMetadata(null));
	
		public ToggleButtonSelectorItem()
	{

	}
  }
}

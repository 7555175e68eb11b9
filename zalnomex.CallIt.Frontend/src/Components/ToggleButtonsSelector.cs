/*
 * Selection state flows in a loop: a checked button writes SelectedValue, the resulting selection
 * change calls UpdateToggleButtons, and that sets IsChecked on every generated button. Clicking
 * the checked button unchecks it, but the re-sync still finds its Content equal to SelectedValue
 * and checks it again. As a result, a choice can be replaced by clicking another button but not
 * cleared.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace zalnomex.CallIt.Frontend.Components
{
  /// <summary>
  /// A selector that shows each item as a ZalnomexToggleButton. Checking a button sets SelectedValue to
  /// its Content, and every change re-syncs all buttons.
  /// </summary>
  public class ToggleButtonsSelector : Selector
  {
    protected override DependencyObject GetContainerForItemOverride()
    {
      var toggleButton = new Telerik.Windows.Controls.ZalnomexToggleButton();
      toggleButton.Margin = new Thickness(2);
      // Brushes are copied once, when the container is created. Later changes to the selector's
      // Foreground, BorderBrush or Background do not reach buttons that already exist.
      toggleButton.Foreground = Foreground;
      toggleButton.Padding = new Thickness(7, 1, 7, 1);
      toggleButton.BorderBrush = BorderBrush;
      toggleButton.Checked += ButtonOnChecked;
      toggleButton.Unchecked += ButtonOnUnchecked;
      toggleButton.Background = Background;
      return toggleButton;
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      UpdateToggleButtons();
    }

    private void ButtonOnUnchecked(object sender, RoutedEventArgs routedEventArgs)
    {
      UpdateToggleButtons();
    }

    private void ButtonOnChecked(object sender, RoutedEventArgs routedEventArgs)
    {
      var toggleButton = sender as Telerik.Windows.Controls.ZalnomexToggleButton;
      if(toggleButton == null)
      {
        return;
      }
      SelectedValue = toggleButton.Content;
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
      base.OnSelectionChanged(e);

      UpdateToggleButtons();
    }

    private void UpdateToggleButtons()
    {
      foreach (var item in Items)
      {
        // Items without a generated container yield null and are skipped. For that reason the sync
        // also runs after template application and on Loaded.
        var toggleButton = ItemContainerGenerator.ContainerFromItem(item) as Telerik.Windows.Controls.ZalnomexToggleButton;
        if (toggleButton != null)
        {
          // Object == compares references, so two separately boxed equal values, such as two boxed
          // 5s, do not count as a match.
          toggleButton.IsChecked = toggleButton.Content == SelectedValue;
        }
      }
    }

    private void OnLoaded(object sender, System.Windows.RoutedEventArgs routedEventArgs)
	{
		this.UpdateToggleButtons();
	}

    public ToggleButtonsSelector()
	{
		var panel = new FrameworkElementFactory(typeof(StretchingWrapPanel));
		panel.SetValue(StretchingWrapPanel.ShowGridLinesProperty, true);
		panel.SetValue(StretchingWrapPanel.GridLinesBrushProperty, new SolidColorBrush(Color.FromRgb(50, 50, 50)));
		ItemsPanel = new ItemsPanelTemplate(panel);

		Background = new SolidColorBrush(Color.FromRgb(50, 50, 50));
		Margin = new Thickness(0);
	  Loaded += OnLoaded;
    }
  }
}

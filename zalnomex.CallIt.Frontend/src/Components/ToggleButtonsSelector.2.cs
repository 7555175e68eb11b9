using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    /// A simple selector class that replaces radio buttons with toggle buttons. When no item is selected also no button
    /// is checked.
    /// </summary>
    public class ToggleButtonsSelector : Selector
    {
        public ToggleButtonsSelector()
        {
            // Items panel is built in code. Its grid lines use the same grey as the outer border.
            var itemsPanelTemplate = new FrameworkElementFactory(typeof (StretchingWrapPanel));
            itemsPanelTemplate.SetValue(StretchingWrapPanel.ShowGridLinesProperty, true);
            itemsPanelTemplate.SetValue(StretchingWrapPanel.GridLinesBrushProperty, new SolidColorBrush(Color.FromRgb(214,212,212)));

            ItemsPanel = new ItemsPanelTemplate(itemsPanelTemplate);
            BorderThickness = new Thickness(1);
            BorderBrush = new SolidColorBrush(Color.FromRgb(214,212,212));
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            UpdateCheckedState();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            var toggleButton = new ZalnomexToggleButton();
            toggleButton.BorderThickness = new Thickness(0);
            // ButtonOnChecked and UpdateCheckedState both treat a button's DataContext as its
            // item.
            toggleButton.DataContext = DataContext;
            toggleButton.Padding = new Thickness(6, 4, 6, 4);
            toggleButton.Style = ItemContainerStyle;
            // Both handlers keep each button's checked state tied to SelectedItem.
            toggleButton.Checked += ButtonOnChecked;
            toggleButton.Unchecked += ButtonOnUnchecked;
            toggleButton.ContentTemplate = ItemTemplate;
            return toggleButton;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateCheckedState();
        }

        private void ButtonOnUnchecked(object sender, RoutedEventArgs routedEventArgs)
        {
            // Unchecking does not clear SelectedItem. The re-sync checks the selected item's
            // button again, so clicking it does not deselect it.
            UpdateCheckedState();
        }

        private void ButtonOnChecked(object sender, RoutedEventArgs routedEventArgs)
        {
            var checkedButton = (sender as ZalnomexToggleButton);

            if (checkedButton == null) return;

            SelectedItem = checkedButton.DataContext;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            UpdateCheckedState();
        }

        private void UpdateCheckedState()
        {
            // Items whose containers are not generated yet are skipped. Loaded and OnApplyTemplate
            // run this again once the containers exist.
            foreach (var item in Items)
            {
                var button = ItemContainerGenerator.ContainerFromItem(item) as ZalnomexToggleButton;
                if (button != null)
                {
                    // Reference comparison on object. When SelectedItem is null, no button whose
                    // DataContext is non-null stays checked.
                    button.IsChecked = (button.DataContext == SelectedItem);
                }
            }
        }
    }
}

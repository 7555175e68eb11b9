/*
 * A templated color picker whose SelectedColor can change in three ways: a pick in the drop-down
 * selector part, a click on the default-color button, or an accepted edit-color dialog. Every
 * route ends in a write to SelectedColor. That write's change callback runs UpdateHandler, which
 * closes the drop-down, copies the value back into the selector and raises SelectedColorChanged.
 * The _isUpdating flag stops that copy from feeding back into the selector handler. Template parts
 * are found and wired in OnApplyTemplate, and their handlers are attached only outside design
 * mode.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components
{
  public partial class ThemeColorPicker : ContentControl
  {
    public static DependencyProperty DefaultColorProperty =
      DependencyProperty.Register("DefaultColor", typeof(Color), typeof(ThemeColorPicker), new FrameworkPropertyMetadata(default(Color)));
    public static DependencyProperty SelectedColorProperty =
      DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ThemeColorPicker), new FrameworkPropertyMetadata(default(Color), OnSelectedColorPropertyChanged) { BindsTwoWayByDefault = true });

    private ZalnomexDropDownButton PART_ColorChooserButton;
    private ZalnomexColorSelector PART_ColorSelector;
    private ZalnomexButton PART_DefaultColorButton;
    /// <summary>
    /// True only while UpdateHandler pushes SelectedColor into the selector, so a selector change
    /// event raised during that push is ignored instead of being written back.
    /// </summary>
    private bool _isUpdating;
    private ZalnomexButton PART_MoreColorsButton;
    public event EventHandler<EventArgs> SelectedColorChanged;

    public ThemeColorPicker()
    {
      DefaultStyleKey = typeof(ThemeColorPicker);
    }

    public Color DefaultColor
    {
      get
      {
        return (Color)GetValue(DefaultColorProperty);
      }
      set
      {
        SetValue(DefaultColorProperty, value);
      }
    }

    public Color SelectedColor
    {
      get
      {
        return (Color)GetValue(SelectedColorProperty);
      }
      set
      {
        SetValue(SelectedColorProperty, value);
      }
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      PART_ColorChooserButton = GetTemplateChild("PART_ColorChooserButton") as ZalnomexDropDownButton;
      PART_ColorSelector = GetTemplateChild("PART_ColorSelector") as ZalnomexColorSelector;
      PART_DefaultColorButton = GetTemplateChild("PART_DefaultColorButton") as ZalnomexButton;
      PART_MoreColorsButton = GetTemplateChild("PART_MoreColorsButton") as ZalnomexButton;

      if (!DesignerProperties.GetIsInDesignMode(this))
      {
        // UpdateHandler skips the selector while template parts are still null, so a value set
        // before the template was applied is copied in here.
        PART_ColorSelector.SelectedColor = SelectedColor;
        PART_ColorSelector.SelectedColorChanged += ColorSelectorOnSelectedColorChanged;
        PART_DefaultColorButton.Click += DefaultColorButtonOnClick;
        PART_MoreColorsButton.Click += MoreColorsButtonOnClick;
      }
    }

    private void ColorSelectorOnSelectedColorChanged(object sender, EventArgs eventArgs)
    {
      if(_isUpdating) return;

      PART_ColorChooserButton.IsOpen = false;
      // Closes the drop-down first. The property write then runs UpdateHandler, which fires only
      // when the color actually differs, because WPF invokes the change callback only on a new
      // value.
      SelectedColor = PART_ColorSelector.SelectedColor;
    }

    private void DefaultColorButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
    {
      SelectedColor = DefaultColor;
    }

    private void MoreColorsButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
    {
      PART_ColorChooserButton.IsOpen = false;
      var dialog = new EditColorWindow();
      dialog.SelectedColor = SelectedColor;
      // ShowDialog returns a nullable bool. Only true applies the dialog's color; false or null
      // leaves SelectedColor unchanged.
      if (dialog.ShowDialog() == true)
      {
        SelectedColor = dialog.SelectedColor;
      }
    }

    private void UpdateHandler()
    {
      if (PART_ColorChooserButton != null)
        PART_ColorChooserButton.IsOpen = false;
      if (PART_ColorSelector != null)
      {
        _isUpdating = true;
        PART_ColorSelector.SelectedColor = SelectedColor;
        _isUpdating = false;
      }
      if (SelectedColorChanged != null)
      {
        SelectedColorChanged(this, EventArgs.Empty);
      }
    }

    private static void OnSelectedColorPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      var themeColorPicker = dependencyObject as ThemeColorPicker;
      if (themeColorPicker == null) return;

      themeColorPicker.UpdateHandler();
    }
  }
}

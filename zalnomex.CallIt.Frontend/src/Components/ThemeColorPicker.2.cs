using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    /// Drop-down colour picker. Its template must supply PART_DropDownButton, PART_ColorSelector,
    /// PART_DefaultColorButton and PART_MoreColorsButton. Outside design mode, a missing part
    /// throws when the handlers are attached.
    /// </summary>
    public class ThemeColorPicker : ContentControl
    {
        #region Dependency Properties

        public static DependencyProperty DefaultColorProperty;
        public static DependencyProperty SelectedColorProperty;

        static ThemeColorPicker()
        {
            DefaultColorProperty = DependencyProperty.Register("DefaultColor", typeof(Color),
                                                                typeof(ThemeColorPicker), new PropertyMetadata(default(Color)));

            // Binds two-way by default, so a binding gets the picked colour back without
            // Mode=TwoWay.
            SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color),
                                                                typeof(ThemeColorPicker),
                                                                new FrameworkPropertyMetadata(default(Color),FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorPropertyChanged));
        }

        public Color DefaultColor
        {
            get
            {
                return (Color) GetValue(DefaultColorProperty);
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
                return (Color) GetValue(SelectedColorProperty);
            }
            set
            {
                SetValue(SelectedColorProperty, value);
            }
        }

        private static void OnSelectedColorPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var sender = dependencyObject as ThemeColorPicker;
            if (sender == null) return;

            sender.RaiseSelectedColorChanged();
        }

        #endregion

        #region Constructor

        public ThemeColorPicker()
        {
            DefaultStyleKey = typeof (ThemeColorPicker);
        }

        #endregion


        private ZalnomexDropDownButton _dropDownButton;
        private ZalnomexColorSelector _colorSelector;
        private ZalnomexButton _buttonDefaultColor;
        private bool _changeFromWithin;
        private ZalnomexButton _buttonMoreColors;
        

        public event EventHandler<EventArgs> SelectedColorChanged;


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _dropDownButton = GetTemplateChild("PART_DropDownButton") as ZalnomexDropDownButton;
            _colorSelector = GetTemplateChild("PART_ColorSelector") as ZalnomexColorSelector;
            _buttonDefaultColor = GetTemplateChild("PART_DefaultColorButton") as ZalnomexButton;
            _buttonMoreColors = GetTemplateChild("PART_MoreColorsButton") as ZalnomexButton;

            // The designer gets no handlers, so template parts may be absent there.
            if(DesignerProperties.GetIsInDesignMode(this) == false)
            {
                _colorSelector.SelectedColorChanged += ColorSelectorOnSelectedColorChanged;
                _buttonDefaultColor.Click += DefaultColorButtonOnClick;
                _buttonMoreColors.Click += MoreColorsButtonOnClick;
            }
        }

        private void ColorSelectorOnSelectedColorChanged(object sender, EventArgs eventArgs)
        {
            // Ignores the echo while RaiseSelectedColorChanged copies SelectedColor into the
            // selector. Only a user pick closes the drop-down and writes back.
            if (_changeFromWithin) return;

            _dropDownButton.IsOpen = false;
                
            SelectedColor = _colorSelector.SelectedColor;
        }

        private void DefaultColorButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            SelectedColor = DefaultColor;
        }

        private void MoreColorsButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            _dropDownButton.IsOpen = false;
            var dialog = new EditColorWindow();
            dialog.SelectedColor = SelectedColor;
            var dialogResult = dialog.ShowDialog();
            // ShowDialog returns a nullable bool. Only true applies the colour; false or null
            // keeps the current one.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                SelectedColor = dialog.SelectedColor;
            }
        }

        /// <summary>
        /// Runs for every SelectedColor change, whether it comes from a binding, the default
        /// button, the dialog or the selector. Either part may still be null before the template is
        /// applied.
        /// </summary>
        private void RaiseSelectedColorChanged()
        {
            if (_dropDownButton != null) _dropDownButton.IsOpen = false;
            
            // The flag must wrap only the selector assignment, so that
            // ColorSelectorOnSelectedColorChanged skips exactly that change.
            _changeFromWithin = true;
            if (_colorSelector != null) _colorSelector.SelectedColor = SelectedColor;
            _changeFromWithin = false;

            var handler = SelectedColorChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}

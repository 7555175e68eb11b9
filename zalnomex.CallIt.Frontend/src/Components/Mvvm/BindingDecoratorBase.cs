using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    /// <summary>
    /// Markup extension that hands out its inner binding with the converter set.
    /// </summary>
    public abstract class BindingDecoratorBase : MarkupExtension
    {
        public Binding Binding { get; set; } = new Binding();

        public IValueConverter Converter
        {
            get { return Binding.Converter; }
            set { Binding.Converter = value; }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Binding.ProvideValue(serviceProvider);
        }
    }
}

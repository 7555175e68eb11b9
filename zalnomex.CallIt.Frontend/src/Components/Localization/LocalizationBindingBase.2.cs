using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xaml;
using System.Windows;

namespace zalnomex.CallIt.Frontend.Components.Localization
{
    /// <summary>
    /// Provides a base class for markup extension that is designed to work similar to
    /// the <see cref="System.Windows.Data.Binding"/>.
    /// </summary>
    public abstract class LocalizationBindingBase : CustomBindingBase
    {
        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        protected LocalizationBindingBase() { }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="path">The path to create the binding from.</param>
        protected LocalizationBindingBase(string path)
            : this()
        {
            this.Path = new PropertyPath(path);
        }

        /// <summary>
        /// Gets a localized string. By using this function the localization identifier
        /// is resolved to a culture specific value.
        /// </summary>
        /// <returns>The localized string.</returns>
        public virtual string GetLocalizedValue()
        {
            // The current culture is tried first. The user interface culture is tried only when
            // that yields nothing.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;

            string localizedString = TryGetLocalizedString(culture);

            if (localizedString == null)
            {
                localizedString = TryGetLocalizedString(Thread.CurrentThread.CurrentUICulture);
            }

            if (localizedString == null)
            {
                return TryGetLocalizedString(CultureInfo.InvariantCulture);
            }

            return localizedString;
        }

        /// <summary>
        /// Returns the object to set as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>The object to set as the value of the target property for this markup extension.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Source must be set before the base call, which builds the value from it.
            this.Source = GetContextType(this);

            return base.ProvideValue(serviceProvider);
        }

        string TryGetLocalizedString(CultureInfo culture)
        {           
            string languageName = GetCulture(culture);

            // A result that is not a string counts as missing, the same as null, and triggers the
            // parent lookup.
            string localizedString = this.Binding.ProvideValue(languageName) as string;

            if (localizedString == null)
            {
                // The invariant culture's parent is itself, so this lookup would only repeat the
                // first one.
                if (!IsInvariantCulture(culture))
                {
                    // Only one parent level is tried. For "de-AT" this asks for "de", never the
                    // invariant culture beyond it.
                    languageName = GetCulture(culture.Parent);
                    localizedString = this.Binding.ProvideValue(languageName) as string;
                }
            }
            return localizedString;
        }
    }
}

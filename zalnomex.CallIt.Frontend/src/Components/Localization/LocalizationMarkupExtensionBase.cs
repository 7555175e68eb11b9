/*
 * Supplies a XAML value by reading a project resource whose key is the current UI culture's name,
 * then the current culture's, falling back to the MessageNumber resource. ProvideValue returns
 * whatever GetLocalizedValue yields, so subclasses replace the whole lookup by overriding it.
 */
namespace zalnomex.CallIt.Frontend.Components.Localization
{
    using System;
    using System.Windows.Markup;

    public abstract class LocalizationMarkupExtensionBase : MarkupExtension
    {
        protected LocalizationMarkupExtensionBase() { }

        /// <summary>
        /// Each culture attempt also retries the invariant culture inside GetRessourceManagerOutput
        /// before the next fallback is tried.
        /// </summary>
        public virtual object GetLocalizedValue()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            var result = this.GetRessourceManagerOutput( culture );
            // If not found try specific culture:
            if( result == null )
                result = this.GetRessourceManagerOutput( System.Threading.Thread.CurrentThread.CurrentCulture );

            // If not found use meldung number:
            if( result == null )
                return Properties.Resources.MessageNumber;

            return result;
        }

        /// <summary>
        /// The value is computed once when the extension is applied and does not follow later
        /// culture changes.
        /// </summary>
        public override object ProvideValue( IServiceProvider serviceProvider )
        {
            return this.GetLocalizedValue();
        }

        private object GetRessourceManagerOutput( System.Globalization.CultureInfo culture )
        {
            var cult = culture.ToString();
            // The culture name itself is the key, so a de-DE culture reads the entry named de-DE.
            var result = Properties.Resources.ResourceManager.GetString( cult );

            // If not found...
            if( result == null )
                // ...and the culture is not invariant culture...
                if( !culture.Equals( System.Globalization.CultureInfo.InvariantCulture ) )
                {
                    // ...try invariant culture ("en").
                    cult = System.Globalization.CultureInfo.InvariantCulture.ToString();
                    result = Properties.Resources.ResourceManager.GetString( cult );
                }

            return result;
        }
    }
}

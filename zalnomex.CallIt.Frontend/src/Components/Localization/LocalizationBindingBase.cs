namespace zalnomex.CallIt.Frontend.Components.Localization
{
    using System;
    using System.Windows;

    /// <summary>   Base class for bindings whose string format is localized. </summary>
    public abstract class LocalizationBindingBase : CustomBindingBase
    {
        /// <summary>   Initializes a new instance of the zalnomex.CallIt.Frontend.Components.Localization.LocalizationBindingBase class. </summary>
        protected LocalizationBindingBase() { }

        /// <summary>   Initializes a new instance of the zalnomex.CallIt.Frontend.Components.Localization.LocalizationBindingBase class. </summary>
        /// <param name="path"> The binding path. </param>
        protected LocalizationBindingBase( string path ) : this() { this.Path = new PropertyPath( path ); }

        /// <summary>   Gets the localized value. </summary>
        /// <returns>   The localized value. </returns>
        public virtual string GetLocalizedValue()
        {
            // Lookup order: UI culture, then regional culture, then the MessageNumber text. Only
            // null moves on to the next step, so an empty string found for a culture is returned
            // as it is.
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

        /// <summary>   When implemented in a derived class, returns an object that is provided as the value of the target property for this markup extension. </summary>
        /// <returns>   The object value to set on the property where the extension is applied. </returns>
        /// <param name="serviceProvider">  Object that can provide services for the markup extension. </param>
        public override object ProvideValue( IServiceProvider serviceProvider )
        {
            // The looked-up text is used as the binding's format string and is assigned before the
            // base builds its value, so the base sees it.
            this.StringFormat = this.GetLocalizedValue();
            return base.ProvideValue( serviceProvider );
        }

        /// <summary>   Gets ressource manager output. </summary>
        /// <param name="culture">  The culture. </param>
        /// <returns>   The ressource manager output. </returns>
        private string GetRessourceManagerOutput( System.Globalization.CultureInfo culture )
        {
            var cult = culture.ToString();
            // The culture name, e.g. "de-DE", is the resource key. The culture argument does not
            // choose the resource set; GetString picks that from the thread's UI culture.
            var result = Properties.Resources.ResourceManager.GetString( cult ) as string;

            // If not found...
            if( result == null )
                // ...and the culture is not invariant culture...
                if( !culture.Equals( System.Globalization.CultureInfo.InvariantCulture ) )
                {
                    // ...try invariant culture ("en").
                    cult = System.Globalization.CultureInfo.InvariantCulture.ToString();
                    result = Properties.Resources.ResourceManager.GetString( cult ) as string;
                }

            return result;
        }
    }
}

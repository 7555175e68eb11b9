namespace zalnomex.CallIt.Frontend.Components.Localization
{
    using System;
    using System.Web;
    using System.Windows;

    /// <summary>   Localization binding extension. </summary>
    public class LocalizationBindingExtension : LocalizationBindingBase
    {
        /// <summary>   Initializes a new instance of the <see cref="LocalizationBindingExtension" /> class. </summary>
        public LocalizationBindingExtension() { }

        /// <summary>   Initializes a new instance of the <see cref="LocalizationBindingExtension" /> class. </summary>
        /// <param name="path"> The binding path. </param>
        public LocalizationBindingExtension( string path ) : base( path ) { }

        /// <summary>   Initializes a new instance of the <see cref="LocalizationBindingExtension" /> class. </summary>
        /// <param name="localizationResourceName"> Name of the localization ressource. </param>
        /// <param name="path">                     The binding path. </param>
        public LocalizationBindingExtension( string localizationResourceName, string path ) : base( path ) { this.LocalizationResourceName = localizationResourceName; }

        /// <summary>   Gets or sets the name of the localization ressource. </summary>
        /// <value> Name of the localization ressource. </value>
        public string LocalizationResourceName { get; set; }

        /// <summary>   Gets the localized value. </summary>
        /// <returns>   The localized value. </returns>
        public override string GetLocalizedValue()
        {
            // Without a resource name the lookup uses the application resources and the
            // MessageNumber fallback of the base.
            if( string.IsNullOrEmpty( this.LocalizationResourceName ) )
                return base.GetLocalizedValue();

            // The name is the base name of a resource set embedded in the assembly holding this
            // class; GetString throws MissingManifestResourceException if no such set exists.
            var ctorArgs = new object[]
            { this.LocalizationResourceName, System.Reflection.Assembly.GetExecutingAssembly() };
            // Activator picks the ResourceManager(string, Assembly) constructor from the argument
            // types.
            var resourceManager = Activator.CreateInstance(
                typeof( System.Resources.ResourceManager ),
                ctorArgs
                ) as System.Resources.ResourceManager;

            var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            var result = this.GetRessourceManagerOutput( resourceManager, culture );
            // If not found try specific culture:
            if( result == null )
                result = this.GetRessourceManagerOutput( resourceManager, System.Threading.Thread.CurrentThread.CurrentCulture );

            // Unlike the base there is no MessageNumber fallback: null is returned when neither
            // culture name is found, and ProvideValue then sets StringFormat to null.
            return result;
        }

        /// <summary>   Gets ressource manager output. </summary>
        /// <param name="resManager">   The resource manager. </param>
        /// <param name="culture">      The culture. </param>
        /// <returns>   The ressource manager output. </returns>
        /// 
        private string GetRessourceManagerOutput(
            System.Resources.ResourceManager resManager,
            System.Globalization.CultureInfo culture )
        {
            // culture.Name gives the same key as the ToString() used in the base class, e.g.
            // "de-DE".
            var result = resManager.GetString( culture.Name ) as string;

            // If not found and the culture is not invariant culture:
            if( result == null )
                if( !culture.Equals( System.Globalization.CultureInfo.InvariantCulture ) )
                    // Try invariant culture ("en"):
                    result =                        
                        resManager.GetString(
                            System.Globalization.CultureInfo.InvariantCulture.ToString()
                            ) as string;


            return result;
        }
    }
}

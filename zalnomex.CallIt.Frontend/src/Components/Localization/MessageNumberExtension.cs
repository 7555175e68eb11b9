namespace zalnomex.CallIt.Frontend.Components.Localization
{
    /// <summary>
    ///     Provides access to message numbers mapped to message strings stored in the files
    ///     "Meldungen.txt" and "Meldungen.en.txt". These files are stored as embedded ressources in the
    ///     CallIt.exe.
    /// </summary>
    /// 
    /// <example>
    ///     Example:
    ///     <code> &lt;TextBox Text={zalnomex:MessageNumberExtension MessageNumber="2146127100" /&gt;/&gt; </code>
    /// </example>
    public class MessageNumberExtension : LocalizationMarkupExtensionBase
    {
        /// <summary>   Initializes a new instance of the <see cref="MessageNumberExtension" /> class. </summary>
        public MessageNumberExtension() { }

        /// <summary>   Gets or sets the message number. </summary>
        /// <value> The message number. </value>
        public long MessageNumber { get; set; }

        /// <summary>   Gets the localized value. </summary>
        /// <returns> The localized value. </returns>
        public override object GetLocalizedValue() { return zalnomex.CallIt.Localization.Message.GetMessage( MessageNumber ); }
    }
}

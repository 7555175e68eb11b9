namespace zalnomex.CallIt.Frontend.Components.Localization
{
    /// <summary>   Provides access to message strings stored in the files "Meldungen.txt" and "Meldungen.en.txt". These
    ///             files are stored as embedded ressources in the CallIt.exe.
    ///              </summary>
    ///             <example>   Example:
    ///  <code>
    /// &lt;TextBox Text={zalnomex:MessageExtension MessageString="M_SocketCommunication" /&gt;/&gt;
    /// </code>
    ///              </example>
    public class MessageExtension : LocalizationMarkupExtensionBase
    {
        /// <summary>   Initializes a new instance of the <see cref="MessageExtension" /> class. </summary>
        public MessageExtension() : base() { }

        /// <summary>   Gets or sets the message string. </summary>
        /// <value> The message string. </value>
        public string MessageString { get; set; }

        /// <summary>   Gets the localized value. </summary>
        /// <returns> The localized value. </returns>
        public override object GetLocalizedValue() { return zalnomex.CallIt.Localization.Message.GetMessage( MessageString ); }
    }
}

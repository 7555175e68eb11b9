using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace zalnomex.CallIt.Frontend.Tools.Updates
{
    /// <summary>
    /// Serializes itself so the change text is element content with culture and default flag as
    /// attributes.
    /// </summary>
    [XmlRoot("ChangeLog")]
    public class ProductChangeLog : IXmlSerializable
    {
        #region Privat fields ############################################################################

        private string content;
        private bool isDefault;
        private string language;

        #endregion
        #region constructor ##############################################################################
        public ProductChangeLog() : base()
        {

        }
        #endregion

        #region public properties ########################################################################

        public string Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }

        public bool IsDefault
        {
            get
            {
                return this.isDefault;
            }
            set
            {
                this.isDefault = value;
            }
        }

        public string Language
        {
            get
            {
                return this.language;
            }
            set
            {
                this.language = value;
            }
        }
        #endregion

        #region global overrides #########################################################################
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Attributes are read first because ReadElementContentAsString moves the reader past the
        /// element. A missing CultureId leaves Language null.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            this.Language = reader.GetAttribute("CultureId");
            // Only the exact lowercase "true" sets the default; "True" or "1" give false.
            this.IsDefault = string.Equals(reader.GetAttribute("IsDefault"), "true");
            this.Content = reader.ReadElementContentAsString();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("CultureId", this.Language);
            writer.WriteAttributeString("IsDefault", this.IsDefault ? "true" : "false");
            // Content is written as escaped element text, matching how ReadXml decodes it.
            writer.WriteString(this.Content);
        }
        #endregion
    }
}

using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;
using zalnomex.CallIt.Frontend.Tools.Updates;

namespace zalnomex.CallIt.Frontend.Tools.Updates
{
    [XmlRoot("ProductUpdate")]
    public class ProductUpdate
    {
        #region public properties ########################################################################

        /// <summary>
        /// Each ChangeLog element is read and written by ProductChangeLog's own XML handling.
        /// </summary>
        [XmlArray("ChangeLogs")]
        [XmlArrayItem("ChangeLog")]
        public List<ProductChangeLog> ChangeLogs { get; set; }

        [XmlAttribute("ProductName")]
        public string ProductName { get; set; }

        [XmlIgnore]
        public System.DateTime ReleaseDate { get; set; }

        /// <summary>
        /// Exchanged in invariant "dd/MM/yyyy", day first with two-digit day and month; any other
        /// shape makes ParseExact throw FormatException.
        /// </summary>
        [XmlAttribute("ReleaseDate")]
        public string ReleaseDateAsString
        {
            get
            {
                return this.ReleaseDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            set
            {
                this.ReleaseDate = System.DateTime.ParseExact(value, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
        }

        [XmlIgnore]
        public System.Version Version { get; set; }

        /// <summary>
        /// Version must be set before serializing, and the attribute needs two to four numeric
        /// parts such as "1.2.3".
        /// </summary>
        [XmlAttribute("Version")]
        public string VersionAsString
        {
            get
            {
                return this.Version.ToString();
            }
            set
            {
                this.Version = new System.Version(value);
            }
        }
        #endregion
    }
}

using System.IO;
using System.Xml.Serialization;
using zalnomex.ReplyAssistant.Core.Tools.Updates;

namespace zalnomex.CallIt.Frontend.Tools.Updates
{
    /// <summary>
    /// Nothing here keeps the flags consistent with each other or with AvailableUpdate; the code
    /// filling this result sets each one, and AvailableUpdate may be null.
    /// </summary>
    public class UpdateCheckResult
    {
        #region Privat fields ############################################################################

        private ProductUpdate availableUpdate;
        private bool checkFailed;
        private bool updateAvailable;

        #endregion
        #region public properties ########################################################################
        public ProductUpdate AvailableUpdate
        {
            get
            {
                return this.availableUpdate;
            }
            set
            {
                this.availableUpdate = value;
            }
        }

        public bool CheckFailed
        {
            get
            {
                return this.checkFailed;
            }
            set
            {
                this.checkFailed = value;
            }
        }

        public bool IsUpdateAvailable
        {
            get
            {
                return this.updateAvailable;
            }
            set
            {
                this.updateAvailable = value;
            }
        }
        #endregion

        /// <summary>
        /// The result of an UpdateManager check, with the update file read when one is offered.
        /// </summary>
        public static UpdateCheckResult FromCheck(UpdateCheckEventArgs e)
        {
            var result = new UpdateCheckResult { CheckFailed = e.CheckFailed, IsUpdateAvailable = e.IsUpdateAvailable };
            if (e.IsUpdateAvailable)
                result.AvailableUpdate = (ProductUpdate)new XmlSerializer(typeof(ProductUpdate)).Deserialize(new StringReader(e.UpdateXml));
            return result;
        }
    }
}

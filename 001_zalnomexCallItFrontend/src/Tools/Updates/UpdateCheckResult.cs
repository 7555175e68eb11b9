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
    }
}

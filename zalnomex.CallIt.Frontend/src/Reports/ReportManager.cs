/*
 * Holds one process-wide instance that carries a UseLiveData flag for report code to read and set.
 */
using Telerik.Reporting;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Configuration.Settings;

namespace zalnomex.CallIt.Frontend.Reports
{
    public class ReportManager
    {
        private static readonly ReportManager _Instance;
        private bool _UseLiveData;

        /// <summary>
        /// The static constructor creates the instance once, before Current is first used; the
        /// private constructor blocks other instances.
        /// </summary>
        static ReportManager()
        {
            _Instance = new ReportManager();
        }

        private ReportManager()
        {

        }

        public static ReportManager Current
        {
            get
            {
                return _Instance;
            }
        }

        public bool UseLiveData
        {
            get
            {
                return _UseLiveData;
            }
            set
            {
                _UseLiveData = value;
            }
        }
    }
}

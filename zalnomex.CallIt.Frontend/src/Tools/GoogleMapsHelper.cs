/*
 * Opens a location search in the default handler for web links through a single shared instance
 * created in the static constructor.
 */
using System.Diagnostics;
using System.Web;

namespace zalnomex.CallIt.Frontend.Tools
{
    public class GoogleMapsHelper
    {
        private static readonly GoogleMapsHelper s_googleMapsHelper;

        static GoogleMapsHelper()
        {
            s_googleMapsHelper = new GoogleMapsHelper();
        }

        private GoogleMapsHelper()
        {
        }

        public static GoogleMapsHelper Current
        {
            get { return s_googleMapsHelper; }
        }

        public void OpenMaps(string location)
        {
            // UrlEncode turns spaces into '+', so "Main St 1" becomes "Main+St+1" in the query.
            Process.Start("http://maps.google.com/maps?f=q&source=s_q&hl=en&geocode=&q=" + HttpUtility.UrlEncode(location));
        }
    }
}

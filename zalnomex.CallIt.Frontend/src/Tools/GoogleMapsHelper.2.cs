/*
 * Provides one shared instance, created by the static constructor and reached through Current;
 * OpenMaps ignores its location argument and only shows a message that maps are not supported.
 */
using System;

namespace zalnomex.CallIt.Frontend.Tools
{
    public class GoogleMapsHelper
    {
        private static readonly GoogleMapsHelper _instance;

        static GoogleMapsHelper()
        {
            _instance = new GoogleMapsHelper();
        }

        private GoogleMapsHelper()
        {
        }

        public static GoogleMapsHelper Current
        {
            get
            {
                return _instance;
            }
        }

        public void OpenMaps(String location)
        {
            ApplicationHelper.DisplayMapsNotSupportedMessage();
        }
    }
}

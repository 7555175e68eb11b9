/*
 * Gates professional-edition controls: bindings to these properties always get Collapsed and
 * false, so such controls stay hidden and disabled.
 */
using System;
using System.Windows;

namespace zalnomex.CallIt.Frontend
{
    public static class EditionHelper
    {
        public static Visibility ProfessionalEditionControlVisibility
        {
            get
            {
                return Visibility.Collapsed;
            }
        }

        public static Boolean ProfessionalEditionControlEnabled
        {
            get { return false; }
        }
    }
}

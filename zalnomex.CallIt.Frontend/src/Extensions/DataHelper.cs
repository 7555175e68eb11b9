using System.ComponentModel;
using System.Windows;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class DataHelper
    {
        public static bool IsDesignerMode()
        {
            return DesignerProperties.GetIsInDesignMode(new DependencyObject());
        }
    }
}

/*
 * Constant values that hide and disable controls bound to these professional-edition switches.
 */
using System.Windows;

namespace zalnomex.CallIt.Frontend;

public static class EditionHelper
{
    public static Visibility ProfessionalEditionControlVisibility => Visibility.Collapsed;

    public static bool ProfessionalEditionControlEnabled => false;
}

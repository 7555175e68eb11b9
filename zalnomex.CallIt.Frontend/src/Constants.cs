/*
 * Holds the fixed strings shared by the frontend: edition service page addresses, command-line
 * switch names with a pattern for parsing them, and a style resource path.
 */
using System;

namespace zalnomex.CallIt.Frontend;

/// <summary>
/// Web addresses of the edition service pages. All share one host and path prefix, so moving the
/// service means changing every entry here.
/// </summary>
public static class Constants
{
    public const string ApplicationIdentifier = "zalnomex.CallIt";

    public static readonly Uri Url_UpdateCheck = new("http://edition.callit.example/CallIt.Edition.Web/Edition/UpdateCheck.aspx");

    public static readonly Uri Url_Update = new("http://edition.callit.example/CallIt.Edition.Web/Edition/Update.aspx");

    public static readonly Uri Url_Upgrade = new("http://edition.callit.example/CallIt.Edition.Web/Edition/Upgrade.aspx");

    public static readonly Uri Url_Buy = new("http://edition.callit.example/CallIt.Edition.Web/Edition/Buy.aspx");

    public static readonly Uri Url_CallIt = new("http://edition.callit.example/CallIt.Edition.Web/Edition/CallIt.aspx");

    public const string FILE_ARG = "/file:";

    public const string FILE_ARG_SHORT = "/f:";

    /// <summary>
    /// Has no colon, so it has the same form as the switch name that ARG_PATTERN captures.
    /// </summary>
    public const string FILE_KEY = "/file";

    /// <summary>
    /// Group 1 is the switch up to a colon, whitespace or quote, and optional group 2 is everything
    /// after the first colon. For example, "/file:C:\a.txt" gives "/file" and "C:\a.txt".
    /// </summary>
    public const string ARG_PATTERN = "^(/[^:\\s\"]+)(?::(.*))?$";

    public const string ARGSEP = " ";

    public const string BACKUP_ARG = "/backup";

    public const string RESTORE_ARG = "/restore";

    public const string RESET_ARG = "/reset";

    public const string RUN_AS_ADMIN_ARG = "/runasadmin";

    /// <summary>
    /// A relative WPF pack path naming the Styles/Standard.xaml resource inside the CallIt
    /// assembly.
    /// </summary>
    public const string PATH_STYLE_STANDARD = "/CallIt;component/Styles/Standard.xaml";
}

namespace zalnomex.CallIt.Frontend.Components
{
    public enum GettingStartedMode
    {
        None,
        FirstLaunch
    }

    /// <summary>
    /// The getting-started state the main tabs read to show only their first steps.
    /// </summary>
    public static class SplitFlapBoard
    {
        public static GettingStartedMode GettingStartedMode { get; set; }
    }
}

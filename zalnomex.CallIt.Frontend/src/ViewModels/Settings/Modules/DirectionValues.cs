namespace zalnomex.CallIt.Frontend.ViewModels.Settings.Modules
{
    /// <summary>Which hang-ups the e-mail module handles, as the page's choice values.</summary>
    public static class DirectionValues
    {
        public const string Both = "Both";
        public const string Callee = "Callee";
        public const string Caller = "Caller";
    }

    /// <summary>Which calls the e-mail module handles, as the page's choice values.</summary>
    public static class MissedValues
    {
        public const string Missed = "Missed";
        public const string Answered = "Answered";
    }
}

namespace zalnomex.CallIt.Frontend.Reports
{
    /// <summary>
    /// Names and texts of the statistics report (CallLogStatisticsReport.3.cs).
    /// </summary>
    public static class CallLogStatisticsReportConstants
    {
        public const string SELECTEDDAYS = "Interval";
        public const string MONTHGROUPEXPRESSION = "Month";
        public const string YEARGROUPEXPRESSION = "DateTime.Year";
        public const string CALENDARWEEK = "{0}/{1}";
        public const string CURRENTDATE_KEY = "Reports_CurrentDate";
        public const string CURRENTDATE_TEXT = "Date";
        public const string CURRENTDATETIME_KEY = "Reports_CurrentDateTime";
        public const string CURRENTDATETIME_TEXT = "Date and time";
        public const string CURRENTDATETIMEFILE_KEY = "Reports_CurrentDateTimeFile";
        public const string CURRENTDATETIMEFILE_TEXT = "Created";
        public const string SUCCESSFULL_TEXT = "Successful";
        public const string MISSED_TEXT = "Missed";
    }
}

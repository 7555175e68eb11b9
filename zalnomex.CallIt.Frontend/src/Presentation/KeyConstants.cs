namespace zalnomex.CallIt.Frontend.Presentation
{
    /// <summary>
    /// Keys the statistics report compares; the interval keys are the values OpenReport offers.
    /// </summary>
    public static class KeyConstants
    {
        public const string CURRENTDATE = "CurrentDate";
        public const string CURRENTDATETIME = "CurrentDateTime";
        public const string CURRENTDATETIMEFILE = "CurrentDateTimeFile";
        public const string SUCCESSFULL = "Reports_CallLogStatisticsReport_Successfull";
        public const string MISSED = "Reports_CallLogStatisticsReport_Missed";
        public const string GROUPBYDAYS = "Day";
        public const string GROUPBYWEEKDAYS = "Week";
        public const string GROUPBYMONTHS = "Month";
        public const string GROUPBYYEARS = "Year";
    }
}

using System;

namespace zalnomex.CallIt.Frontend.Reports
{
    public class CallLogRankingReportItem
    {
        private string itemName;
        private int totalNumberOfCalls;
        private int numberOfAnsweredCalls;
        private int numberOfMissedCalls;
        private TimeSpan totalCallDuration;

        public CallLogRankingReportItem()
        {

        }

        /// <summary>
        /// Gets/Sets the name of the given call log ranking item
        /// </summary>
        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        /// <summary>
        /// Gets/Sets the total number of calls received/made from/to the given item within the given time period
        /// </summary>
        public int TotalNumberOfCalls
        {
            get { return totalNumberOfCalls; }
            set { totalNumberOfCalls = value; }
        }

        /// <summary>
        /// Gets/Sets the total number of answered calls received/made from/to the given item within the given time period
        /// </summary>
        public int NumberOfAnsweredCalls
        {
            get { return numberOfAnsweredCalls; }
            set { numberOfAnsweredCalls = value; }
        }

        /// <summary>
        /// Gets/Sets the total number of missed calls received/made from/to the given item within the given time period
        /// </summary>
        public int NumberOfMissedCalls
        {
            get { return numberOfMissedCalls; }
            set { numberOfMissedCalls = value; }
        }

        /// <summary>
        /// Gets/Sets the total duration of the calls received/made from/to the given item within the given time period
        /// </summary>
        public TimeSpan TotalCallDuration
        {
            get { return totalCallDuration; }
            set { totalCallDuration = value; }
        }
    }
}

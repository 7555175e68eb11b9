/*
 * Plain data holder for one TimeBar segment: a start and end time of day, a fill color and a
 * caption; its properties raise no change notifications, so TimeBar shows edits to them only when
 * it next rebuilds.
 */
using System;

using System.Windows.Media;

namespace zalnomex.CallIt.Frontend.Components
{
    public class TimeBarItem
    {
        public TimeBarItem()
        {

        }
        public TimeBarItem(TimeSpan startTime, TimeSpan endTime, Color color, String caption)
        {
            StartTime = startTime;
            EndTime = endTime;
            Color = color;
            Caption = caption;
        }

        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public Color Color { get; set; }
        public String Caption { get; set; }
    }
}

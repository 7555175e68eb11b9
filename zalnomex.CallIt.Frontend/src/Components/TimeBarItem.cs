/*
 * Holds the data for one TimeBar segment: start and end as offsets into a day, a fill colour and
 * an optional caption. Each value sits in a backing field and is read and written without checks.
 */
using System.Windows.Media;

namespace zalnomex.CallIt.Frontend.Components;

public class TimeBarItem
{
    private System.TimeSpan _startTime;
    private System.TimeSpan _endTime;
    private Color _color;
    private string? _caption;

    /// <summary>
    /// Leaves both times at zero, the colour at default(Color) with every channel zero, and no
    /// caption.
    /// </summary>
    public TimeBarItem()
    {
    }


    /// <summary>
    /// Stores the values through the properties as given, without comparing start against end.
    /// </summary>
    public TimeBarItem(System.TimeSpan startTime, System.TimeSpan endTime, Color color, string? caption)
    {
        StartTime = startTime;
        EndTime = endTime;
        Color = color;
        Caption = caption;
    }


    public System.TimeSpan StartTime
    {
        get
        {
            return _startTime;
        }

        set
        {
            _startTime = value;
        }
    }

    public System.TimeSpan EndTime
    {
        get
        {
            return _endTime;
        }

        set
        {
            _endTime = value;
        }
    }

    public Color Color
    {
        get
        {
            return _color;
        }

        set
        {
            _color = value;
        }
    }

    public string? Caption
    {
        get
        {
            return _caption;
        }

        set
        {
            _caption = value;
        }
    }
}

/*
 * Holds a duration as an integer value plus a time-unit id, and raises change notifications
 * through SetProperty so bound views see edits. The unit object is rebuilt from the id on every
 * read through TimeUnit.Parse and is left out of JSON, so only the two integers are serialized.
 * Conversions always pass through whole seconds first and then divide down to the target unit with
 * integer division.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace Configuration;

public class CustomTimeSpan : ObservableObject
{
    /// <summary>
    /// Defaults to seconds, so a new instance with value 0 means zero seconds.
    /// </summary>
    private int _TimeUnitID = TimeUnit.SECOND;

    private int _TimeValue;

    public int TimeValue
    {
        get => _TimeValue;
        set => SetProperty(ref _TimeValue, value);
    }

    public int TimeUnitID
    {
        get => _TimeUnitID;
        set => SetProperty(ref _TimeUnitID, value);
    }

    [JsonIgnore]
    public TimeUnit TimeUnit => TimeUnit.Parse(TimeUnitID);

    /// <summary>
    ///     输出字符串
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Appends the unit's short label directly, e.g. 5 minutes gives "5min".
        return TimeValue + TimeUnit.ResxName;
    }

    /// <summary>
    ///     转换成秒
    /// </summary>
    /// <returns></returns>
    public int ToSecond()
    {
        if (TimeUnit == TimeUnit.Second)
        {
            return TimeValue;
        }

        if (TimeUnit == TimeUnit.Minute)
        {
            return TimeValue * 60;
        }

        // Every unit other than second or minute falls here and is treated as hours, including Day
        // and an unparsed id.
        return TimeValue * 3600;
    }

    public CustomTimeSpan ToUnit(TimeUnit timeUnit)
    {
        var second = ToSecond();
        var retust = new CustomTimeSpan();
        retust.TimeUnitID = timeUnit.Id;
        if (timeUnit == TimeUnit.Second)
        {
            retust.TimeValue = second;
            return retust;
        }

        if (timeUnit == TimeUnit.Minute)
        {
            // Integer division drops the remainder, e.g. 150 seconds becomes 2 minutes.
            retust.TimeValue = second / 60;
            return retust;
        }

        if (timeUnit == TimeUnit.Hour)
        {
            retust.TimeValue = second / 3600;
            return retust;
        }

        // For units other than second, minute and hour, the unit id is set but TimeValue stays 0.
        return retust;
    }
}

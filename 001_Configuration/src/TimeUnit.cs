/*
 * Defines a small set of time units as a struct with numeric ids in steps of 100 and short labels,
 * exposed as static instances built once in the static constructor. Equality, inequality and
 * hashing look only at Id, so copies and default values compare by id. Parse maps an id to a unit
 * by first choosing the group it belongs to, second to hour or day to year, and then picking the
 * matching member. Ids outside both groups, and 0, yield default(TimeUnit), which has Id 0 and a
 * null ResxName.
 */
using System.Collections.Generic;
using System.Linq;

namespace Configuration;

public struct TimeUnit
{

    /// <summary>
    /// UNKNOWN shares the value 0 with default(TimeUnit).
    /// </summary>
    public const int UNKNOWN = 0;
    public const int SECOND = 100;
    public const int MINUTE = 200;
    public const int HOUR = 300;
    public const int DAY = 400;
    public const int WEEK = 500;
    public const int MONTH = 600;
    public const int QUARTER = 700;
    public const int YEAR = 800;

    static TimeUnit _UnKonwn;
    static TimeUnit _Second;
    static TimeUnit _Minute;
    static TimeUnit _Hour;
    static TimeUnit _Day;
    static TimeUnit _Week;
    static TimeUnit _Month;
    static TimeUnit _Quarter;
    static TimeUnit _Year;

    /// <summary>
    ///     Id唯一对应，不能重复
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Short label appended after numbers by CustomTimeSpan.ToString, e.g. "s" or "min".
    /// </summary>
    public string ResxName { get; set; }

    /// <summary>
    ///     默认值，异常值
    /// </summary>
    public static TimeUnit UnKnown => _UnKonwn;

    /// <summary>
    /// Each accessor returns a copy, since TimeUnit is a struct; setting Id or ResxName on that
    /// copy leaves the static instance unchanged.
    /// </summary>
    public static TimeUnit Second => _Second;

    public static TimeUnit Minute => _Minute;

    public static TimeUnit Hour => _Hour;

    public static TimeUnit Day => _Day;

    public static TimeUnit Week => _Week;

    public static TimeUnit Month => _Month;

    public static TimeUnit Quarter => _Quarter;

    public static TimeUnit Year => _Year;

    /// <summary>
    ///     创建对象并初始化相关的值
    /// </summary>
    static TimeUnit()
    {
        // The static constructor runs before any static member is first used, so the accessors
        // never return unfilled instances.
        _UnKonwn = new TimeUnit(UNKNOWN, "");
        _Second = new TimeUnit(SECOND, "s");
        _Minute = new TimeUnit(MINUTE, "min");
        _Hour = new TimeUnit(HOUR, "h");
        _Day = new TimeUnit(DAY, "Day");
        _Week = new TimeUnit(WEEK, "Week");
        _Quarter = new TimeUnit(QUARTER, "Quarter");
        _Month = new TimeUnit(MONTH, "Month");
        _Year = new TimeUnit(YEAR, "Year");
    }

    private TimeUnit(int id, string resxName)
    {
        Id = id;
        ResxName = resxName;
    }

    /// <summary>
    ///     返回获取当前对象的所有类型
    /// </summary>
    /// <returns></returns>
    public static List<TimeUnit> GetTypeList()
    {
        // Returns only second, minute and hour, the units CustomTimeSpan.ToUnit converts between.
        return new List<TimeUnit>
        {
            Second,
            Minute,
            Hour
        };
    }

    /// <summary>
    ///     获取当前时间区间对应的时间对象类型
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static List<TimeUnit> GetTypeList(int id)
    {
        var list = new List<TimeUnit>();
        // Id 0 is grouped with the short units; any other unlisted id returns an empty list.
        switch (id)
        {
            case 0:
            case SECOND:
            case MINUTE:
            case HOUR:
                list = new List<TimeUnit> { Second, Minute, Hour };
                break;
            case DAY:
            case WEEK:
            case MONTH:
            case QUARTER:
            case YEAR:
                list = new List<TimeUnit> { Day, Week, Month, Quarter, Year };
                break;
            default:
                break;
        }

        return list;
    }

    /// <summary>
    ///     重写ToString方法
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return ResxName;
    }

    /// <summary>
    ///     对象相等equals
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <returns></returns>
    public static bool operator ==(TimeUnit p1, TimeUnit p2)
    {
        // Compares Id only, so two units with equal ids but different labels are equal.
        return p1.Id == p2.Id;
    }

    /// <summary>
    ///     对象不相等
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <returns></returns>
    public static bool operator !=(TimeUnit p1, TimeUnit p2)
    {
        return !(p1.Id == p2.Id);
    }

    /// <summary>
    ///     判断相等
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        var model = default(TimeUnit);
        try
        {
            // Boxed TimeUnit values compare by Id; any other type, including null, returns false.
            if (obj is TimeUnit)
            {
                model = (TimeUnit)obj;
                return Id == model.Id;
            }

            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    ///     用对象的HashCode返回当前值
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        // The hash is the id itself, consistent with the Id-based Equals.
        return Id;
    }

    /// <summary>
    ///     根据ID来转换对应的时间单位对象
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static TimeUnit Parse(int id)
    {
        // Example: 200 selects the short group and returns Minute. 250 matches no group, so
        // FirstOrDefault on the empty list returns default(TimeUnit).
        var list = GetTypeList(id);
        var result = list.FirstOrDefault(t => t.Id == id);
        return result;
    }

    /// <summary>
    ///     判断是否
    /// </summary>
    /// <returns></returns>
    public bool IsUnknown()
    {
        // True for the UnKnown instance and for default(TimeUnit), since both have Id 0.
        return Id == UnKnown.Id;
    }
}

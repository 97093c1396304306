namespace IXVOTRA.NngComm.BusinessModel.SysData;
/// <summary>
/// The authorization (expiration) dates, one entry per date in each list. Index says what a set
/// request changes: 0 all dates, 1..5 the one date with that number.
/// </summary>
public class NngAuthorizationInfo
{
    public List<DateTime> AuthorizedDates { get; set; }
    public List<DateTime> Old_AuthorizedDates { get; set; }
    public List<bool> AuthorizedList { get; set; }
    public bool Enabled { get; set; }
    public int Index { get; set; }
    public bool isNeedPrompt { get; set; }
    public int minLeftDays { get; set; }
}

/// <summary>
/// What the authorization ID code is made from.
/// </summary>
public class NngAuthorizationID
{
    public bool IsAuthorized { get; set; }
    public string SN { get; set; }
    public string Model { get; set; }
}

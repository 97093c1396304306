/*
 * Holds screen-lock and home-screen flags plus an update-UI flag that defaults to false.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData
{
    public class NngScreenState
    {
        public bool IsScreenLocked { get; set; }
        public bool IsHomeScreen { get; set; }
        public bool IsUpdateUI { get; set; } = false;
    }
}

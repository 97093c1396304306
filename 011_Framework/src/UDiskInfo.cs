/*
 * Carries USB drive data. UDiskInfo pairs a device ID with a drive letter, and two immutable
 * EventArgs types carry the drive of a disk that was inserted or removed.
 */
using System;

namespace Framework
{
    /// <summary>
    /// 已插入的U盘
    /// </summary>
    public class UDiskInfo
    {
        /// <summary>
        /// 设备ID(PNPDeviceID)
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// 盘符
        /// </summary>
        public string Drive { get; set; }
    }

    /// <summary>
    /// U盘插入:当前使用的盘符
    /// </summary>
    public class UDiskInstertedEventArgs : EventArgs
    {
        public string Drive { get; }

        public UDiskInstertedEventArgs(string drive)
        {
            Drive = drive;
        }
    }

    /// <summary>
    /// U盘拔出:被拔出的盘符
    /// </summary>
    public class UDiskRemovedEventArgs : EventArgs
    {
        public string Drive { get; }

        public UDiskRemovedEventArgs(string drive)
        {
            Drive = drive;
        }
    }
}

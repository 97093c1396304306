using System;
using Obdalio.Core;
using Obdalio.Protocols;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.Common;

namespace IXVOTRA.BLL.Controller.Gas.Board
{
    /// <summary>
    /// GAS控制板的功能特征
    /// </summary>
    public class GasControlBoardFeature : ControlBoardFeature
    {
        /// <summary>
        /// 获取硬件信息
        /// </summary>
        public GasControlBoardHardwareInfo HardwareInfo { get; private set; }

        /// <summary>
        /// 真空校准套件的支持情况
        /// </summary>
        public bool IsVaccumAssemblySupport => true;

        /// <summary>
        /// 内参考源的支持状况
        /// </summary>
        public bool IsReferenceAssemblySupport
        {
            get
            {
                // Category is matched by substring, so any category containing "IXVOTRA-DP", "IXVOTRA-LP"
                // or "IXVOTRA-IDP" counts, including longer names that merely embed one of these.
                if (this.FirmwareVersion.Category.Contains("IXVOTRA-DP") || this.FirmwareVersion.Category.Contains("IXVOTRA-LP") || this.FirmwareVersion.Category.Contains("IXVOTRA-IDP"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 压力泵模块的支持状况
        /// </summary>
        public bool IsPumpAssemblySupport
        {
            get
            {
                // Pump support is the reference-source list without "IXVOTRA-DP", so every board
                // reporting a pump also reports an internal reference source.
                if (this.FirmwareVersion.Category.Contains("IXVOTRA-LP") || this.FirmwareVersion.Category.Contains("IXVOTRA-IDP"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 初始化一个新的实例<see cref="GasControlBoardFeature" />
        /// </summary>
        public GasControlBoardFeature() : this(XVersion.Default, XHardwareVersion.Default)
        {
        }

        /// <summary>
        /// 初始化一个新的实例<see cref="GasControlBoardFeature" />
        /// </summary>
        /// <param name="firmwareVersion">固件的版本号</param>
        /// <param name="hardwareVersion">硬件的版本号</param>
        public GasControlBoardFeature(XVersion firmwareVersion, XHardwareVersion hardwareVersion) : base(firmwareVersion, hardwareVersion)
        {
            // HardwareInfo is parsed only here and its setter is private, so it stays tied to the
            // hardware version passed at construction; the parameterless constructor parses
            // XHardwareVersion.Default.
            this.HardwareInfo = GasControlBoardHardwareInfo.Parse(hardwareVersion);
        }
    }
}

/*
 * Lists remote command protocols with explicit values 0 to 13, each carrying a Description
 * attribute that repeats its member name exactly; System.ComponentModel supplies the attribute.
 */
using System.ComponentModel;

namespace IXVOTRA.Common.Enum
{
    public enum RemoteProtocolEnum
    {
        [Description("RemoteProtocol_SCPI")]
        RemoteProtocol_SCPI = 0,
        [Description("RemoteProtocol_PACE5000_6000")]
        RemoteProtocol_PACE5000_6000 = 1,
        [Description("RemoteProtocol_DPI520")]
        RemoteProtocol_DPI520 = 2,
        [Description("RemoteProtocol_6270A")]
        RemoteProtocol_6270A = 3,
        [Description("RemoteProtocol_ConST820_822")]
        RemoteProtocol_ConST820_822 = 4,
        [Description("RemoteProtocol_Telveria780")]
        RemoteProtocol_Telveria780 = 5,
        [Description("RemoteProtocol_7250")]
        RemoteProtocol_7250 = 6,
        [Description("RemoteProtocol_8270")]
        RemoteProtocol_8270 = 7,
        [Description("RemoteProtocol_Ruska6000")]
        RemoteProtocol_Ruska6000 = 8,
        [Description("RemoteProtocol_PPC3")]
        RemoteProtocol_PPC3 = 9,
        [Description("RemoteProtocol_SELRENO_SCPI")]
        RemoteProtocol_SELRENO_SCPI = 10,
        [Description("RemoteProtocol_CPC8000")]
        RemoteProtocol_CPC8000 = 11,
        [Description("RemoteProtocol_CPC6000")]
        RemoteProtocol_CPC6000 = 12,
        [Description("RemoteProtocol_CPC4000")]
        RemoteProtocol_CPC4000 = 13,
        // names the other parts use: aliases of the members above, and further states
        DPI = 16,
        /// <summary>
        /// Fluke6270 is 18 and PACE is 20, so each compares unequal to every member from 0 to 13;
        /// the values 14, 15, 17, 19 and 21 have no names.
        /// </summary>
        Fluke6270 = 18,
        PACE = 20,
        /// <summary>
        /// UNDEFINED is 22, the highest value; default(RemoteProtocolEnum) is 0, which is
        /// RemoteProtocol_SCPI, not UNDEFINED.
        /// </summary>
        UNDEFINED = 22
    }
}

/*
 * Static wrapper for configuration backup requests: backup, restore, restore-from-last and unzip.
 * Each one sends the given NngConfigBackup as its payload through ReqClient.SendAndReceive. It
 * returns the BooleanValue of the boolean model in the reply.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.ConfigBackup;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.NngClient.API
{
    /// <summary>
    /// 配置管理API
    /// </summary>
    public static class ConfigurationManagementAPI
    {
        /// <summary>
        /// 仪器配置备份至硬盘
        /// </summary>
        /// <param name="nngConfigBackup"></param>
        /// <returns></returns>
        public static bool ConfigBackup(NngConfigBackup nngConfigBackup)
        {
            NngCommMsg msg = ReqClient.SendAndReceive(MethodName.ConfigBackup, nngConfigBackup);
            // The result is read directly from the reply model's BooleanValue, not through
            // ReqClient.AnalyzeBooleanMsg as the communication API does.
            return msg.GetNngModel<NngBooleanModel>().BooleanValue;
        }

        /// <summary>
        /// 恢复备份的配置
        /// </summary>
        /// <param name="nngConfigBackup"></param>
        /// <returns></returns>
        public static bool ConfigRestore(NngConfigBackup nngConfigBackup)
        {
            NngCommMsg msg = ReqClient.SendAndReceive(MethodName.ConfigRestore, nngConfigBackup);
            // Takes the same payload type as ConfigBackup, and only the method name differs.
            return msg.GetNngModel<NngBooleanModel>().BooleanValue;
        }

        /// <summary>
        /// 恢复上次使用的配置
        /// </summary>
        /// <param name="nngConfigBackup"></param>
        /// <returns></returns>
        public static bool ConfigRestoreFromLast(NngConfigBackup nngConfigBackup)
        {
            NngCommMsg msg = ReqClient.SendAndReceive(MethodName.ConfigRestoreFromLast, nngConfigBackup);
            // Takes the same NngConfigBackup payload, sent under ConfigRestoreFromLast.
            return msg.GetNngModel<NngBooleanModel>().BooleanValue;
        }

        /// <summary>
        /// 导出备份仪器配置
        /// </summary>
        /// <param name="nngConfigBackup"></param>
        /// <returns></returns>
        public static bool ConfigUnZip(NngConfigBackup nngConfigBackup)
        {
            NngCommMsg msg =  ReqClient.SendAndReceive(MethodName.ConfigUnZip, nngConfigBackup);
            // Reads the result the same way as the other three methods.
            return msg.GetNngModel<NngBooleanModel>().BooleanValue;
        }
    }
}

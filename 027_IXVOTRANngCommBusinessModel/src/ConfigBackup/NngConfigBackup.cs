using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.ConfigBackup
{
    /// <summary>
    /// Uses public fields rather than properties, so serializers that read only properties skip
    /// them.
    /// </summary>
    public class NngConfigBackup
    {
        /// <summary>
        /// 备份文件的名称
        /// <br />以管理员密码的前三位为全名
        /// </summary>
        public string Name = string.Empty;

        /// <summary>
        /// 备份文件的角色
        /// </summary>
        public PasswordRole Role = PasswordRole.Observer;
    }
}

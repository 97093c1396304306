/*
 * Pairs an integer error code with a message. Common outcomes are shared static instances, and the
 * private setters mean values come only from the constructor.
 */
namespace IXVOTRA.Common
{
    #region Class

    public class XResult
    {
        public int ErrorCode { get; private set; }
        public string Message { get; private set; }

        public XResult(int errCode, string msg)
        {
            this.ErrorCode = errCode;
            this.Message = msg;
        }

        public override string ToString()
        {
            return $"{ErrorCode}, {Message}";
        }

        #endregion

        #region Static Members

        public static readonly XResult Success = new XResult(0, "Success");

        public static readonly XResult Abort = new XResult(-1, "Abort.");

        public static readonly XResult Failed_By_Execute = new XResult(-100, "Execute Failed.");

        public static readonly XResult Failed_By_ControlModuleChange_Vent = new XResult(-1001, "Vent Failed.");

        #endregion

        /// <summary>
        /// 检查返回值是否是成功
        /// </summary>
        public static bool IsSuccess(XResult xRes)
        {
            // Any result with code 0 counts as success, not only the Success instance, and null
            // counts as failure.
            if (xRes != null && xRes.ErrorCode == 0)
                return true;
            else
                return false;
        }
    }
}

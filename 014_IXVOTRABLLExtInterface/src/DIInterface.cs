/*
 * Reads a digital input through a caller-supplied delegate that receives the interface itself.
 * With no delegate the input always reads false, and the base marks it as not an output.
 */
using System;
using IXVOTRA.Platform;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.BLL.ExtInterface
{
    public class DIInterface : IOInterface
    {
        protected Func<IOInterface, bool> GetStatusFunc = null;

        public DIInterface(int pin, string name, Func<IOInterface, bool> getStatusFunc)
            : base(pin, name, false)
        {
            GetStatusFunc = getStatusFunc;
        }

        public override bool GetStatus()
        {
            if (GetStatusFunc != null)
                return GetStatusFunc(this);

            return false ;
        }
    }
}

/*
 * Base for the NNG services: InitializeService binds endpoints through Listen before calling
 * Initialize.
 */
namespace IXVOTRA.BLL.NngService
{
    internal abstract class ServiceBase
    {
        internal void InitializeService()
        {
            Listen();
            Initialize();
        }

        protected abstract void Listen();

        protected abstract void Initialize();
    }
}

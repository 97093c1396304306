/*
 * Connects a client by calling Connect every 500 ms until it returns true, then sets IsConnected
 * and calls Initialize once. InitializeClientAsync runs that loop on a thread-pool task and
 * returns at once, while InitializeClientSync runs it on the caller's thread. Subclasses supply
 * Connect and Initialize.
 */
namespace IXVOTRA.NngClient
{
    internal abstract class ClientBase
    {
        protected bool IsConnected { get; private set; } = false;

        protected abstract bool Connect();
        protected abstract void Initialize();

        internal void InitializeClientAsync()
        {
            if (IsConnected)
            {
                return;
            }

            Task.Run(() =>
            {
                while (true)
                {
                    if (!IsConnected)
                    {
                        if (Connect())
                        {
                            IsConnected = true;
                            Initialize();

                            break;
                        }
                    }

                    Thread.Sleep(500);
                }
            });
        }


        /// <summary>
        /// Blocks the calling thread until Connect succeeds; if Connect never succeeds, this call
        /// does not return.
        /// </summary>
        internal void InitializeClientSync()
        {
            if (IsConnected)
            {
                return;
            }

            while (true)
            {
                if (!IsConnected)
                {
                    if (Connect())
                    {
                        IsConnected = true;
                        Initialize();

                        break;
                    }
                }

                Thread.Sleep(500);
            }
        }
    }
}

/*
 * Starts all four clients in a fixed order. The sync variant blocks on each client until it
 * connects, so a later client is not dialled until every earlier one has connected.
 */
namespace IXVOTRA.NngClient
{
    public class ClientManager
    {
        public static void InitializeAsync()
        {
            ControllerSubClient.Entity.InitializeClientAsync();
            SystemSubClient.Entity.InitializeClientAsync();
            ReqClient.Entity.InitializeClientAsync();
            ScreenCheckSubClient.Entity.InitializeClientAsync();
        }

        public static void InitializeSync()
        {
            ControllerSubClient.Entity.InitializeClientSync();
            SystemSubClient.Entity.InitializeClientSync();
            ReqClient.Entity.InitializeClientSync();
            ScreenCheckSubClient.Entity.InitializeClientSync();
        }
    }
}

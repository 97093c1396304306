/*
 * Shape of a command handler: takes the request and returns its response.
 */
namespace PPC.Protocol
{
    public delegate CommandResponse OnCommandExecuteHandler(CommandRequest request);
}

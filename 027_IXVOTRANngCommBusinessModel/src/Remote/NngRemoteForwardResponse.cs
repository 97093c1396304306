/*
 * Reports success, which defaults to false, with Data and ResponseData strings that start empty
 * rather than null.
 */
using System;

namespace IXVOTRA.NngComm.BusinessModel.Remote
{
   public class NngRemoteForwardResponse
    {
        public bool IsSuccess { get; set; } = false;

        public string Data { get; set; } = String.Empty;

        public string ResponseData { get; set; } = String.Empty;
    }
}

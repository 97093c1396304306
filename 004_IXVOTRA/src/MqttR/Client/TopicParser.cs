/*
 * Splits an MQTT topic on '/' and exposes its segments by position. For example,
 * "root/atc/client/200" gives Root "root", ATC "atc", ClientId "client" and Status 200.
 */
using System;
namespace IXVOTRA.MqttR.Client
{
    internal class TopicParser
    {
        public string Topic { get; private set; }
        public int Depths { get { return dirs.Length; } }
        public string Root { get { return this[0]; } }
        public string ATC { get { return this[1]; } }
        public string ClientId { get { return this[2]; } }
        public StatusCode Status
        {
            get
            {
                string statusCodeStr = this[3];
                try
                {
                    // A missing or non-numeric fourth segment makes int.Parse throw, which is
                    // caught and reported as StatusCode.None.
                    return (StatusCode)int.Parse(statusCodeStr);
                }
                catch
                {
                    return StatusCode.None;
                }
            }
        }
        public string this[int idx]
        {
            get
            {
                // An index past the last segment yields an empty string instead of throwing.
                if (dirs != null && dirs.Length > 0 && idx < dirs.Length)
                {
                    return dirs[idx];
                }
                else return string.Empty;
            }
        }

        private string[] dirs = new string[0];

        public TopicParser(string topic)
        {
            Topic = topic;
            dirs = Topic.Split('/');
        }
    }
}

/*
 * Makes a 22-character id from a new GUID's base64, replacing '/' and '+' and dropping the
 * padding.
 */
using System;

namespace IXVOTRA.MqttR.Client
{
    internal class vGuid
    {
        public static string New()
        {
            string str = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            str = str.Replace("/", "-").Replace("+", "_");
            return str.Substring(0, 22);
        }
    }
}

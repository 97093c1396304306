/*
 * Holds slash-separated topic patterns for String.Format: the PUB ones take two arguments, for
 * example string.Format(PUBTopic_LD, "A", "B") gives DEV/A/LD/B. SUBTopic_IO takes one argument,
 * and SUBTopic_ESLW is fixed.
 */
namespace IXVOTRA.CloudClient.LinkToServer
{
    class DevTopics
    {
        public static string PUBTopic_LW = "DEV/{0}/LW/{1}";//设备在线消息
        public static string PUBTopic_LD = "DEV/{0}/LD/{1}";//实时数据
        public static string PUBTopic_IO = "DEV/{0}/IO/{1}";//IO状态
        public static string SUBTopic_ESLW = "ES/LW";
        public static string SUBTopic_IO = "SER/DEV/{0}/IO";
    }
}

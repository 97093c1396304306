/*
 * Checks whether a host answers a ping. PingDevice runs PingTest on its own thread and waits at
 * most _theardTimeOut milliseconds. PingTest makes up to _retryCount tries, each with a
 * _timeOutSpan timeout and a pause of _intervalTime between them, and sends only while the local
 * network reports itself available. The timing values are static fields shared by every call.
 * normalPing sends one ping and turns any exception into null.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using IXVOTRA.DataCenter;

namespace IXVOTRA.UI.Helper
{
    public class PingHelper
    {
        /// <summary>
        /// 重试次数
        /// </summary>
        private static int _retryCount = 3;

        /// <summary>
        /// ping超时时间
        /// </summary>
        private static int _timeOutSpan = 200;

        /// <summary>
        /// 每次ping通信的间隔时间
        /// </summary>
        private static int _intervalTime = 500;

        /// <summary>
        /// 线程的超时时间
        /// </summary>
        static int _theardTimeOut = 5000;
        public PingHelper()
            : base()
        {
 
        }
        /// <summary>
        /// Returns true only when a reply with status Success has arrived by the time the join
        /// ends. A worker still running after 5000 ms, or one that ended without a reply, gives
        /// false.
        /// </summary>
        public static bool PingDevice(string hostname)
        {
            PingReply reply = null;
            Thread t1 = new Thread(() => { reply = PingTest(hostname); });
            t1.Start();
            // The join waits at most 5000 ms. On timeout the method goes on with whatever reply
            // holds at that moment.
            t1.Join(_theardTimeOut);
            if (reply == null)
            {
                return false;
            }
            else
            {
                return reply.Status == IPStatus.Success;
            }
        }
        private static PingReply normalPing(string hostname, int timeout)
        {
            try
            {
                return new Ping().Send(hostname, timeout);
            }
            catch (Exception)
            {
                return null;
            }
            
        }
        /// <summary>
        /// Returns the last reply received, which may be a failure status. It is null if no send
        /// completed, either because the network was never available or because the first send
        /// threw.
        /// </summary>
        private static PingReply PingTest(string ipAdress)
        {
            PingReply reply = null;
            bool success = false;
            //进行多次尝试Ping操作，直到成功
            int counter = 0;
            using (Ping ping = new Ping())
            {
                // Stops on the first success. For an unreachable host, 3 tries × (200 ms timeout +
                // 500 ms pause) ≈ 2100 ms, which is inside the 5000 ms join.
                while (counter < _retryCount && !success)
                {
                    //Ping 远程设备
                    try
                    {
                        Microsoft.VisualBasic.Devices.Network myNetwork = new Microsoft.VisualBasic.Devices.Network();
                        //检查计算机是否连接网络
                        if (myNetwork.IsAvailable)
                        {
                            reply = ping.Send(ipAdress, _timeOutSpan);
                            //观察目标Ping 情况
                            if (reply.Status == IPStatus.Success)
                            {
                                success = true;
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception is logged as a warning and ends all further tries.
                        ProgramLogHelper.Warn(e.Message,"UI");
                        break;
                    }
                    finally
                    {
                        // counter is increased in finally, so tries that threw or skipped the send
                        // count too.
                        counter++;
                    }
                    //需要等待，否则很多数据包都会无法返回
                    Thread.Sleep(_intervalTime);
                }
                return reply;
            }
        }
    }
}

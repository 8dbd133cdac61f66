using System;
using System.Collections.Concurrent;
using System.Net;
using BX_struct_space;
using DeviceStandIn;

// The UDP tests use the protocols' fixed ports, and sends queue on the thread pool under Mono:
// the classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The controller stand-in on 127.0.0.1 and the replies that a library hands to its delegate.</summary>
    public sealed class TestController : IDisposable
    {
        public readonly ControllerServer Server = new ControllerServer("V2.3.1", "SN20261213");
        readonly BlockingCollection<string> replies = new BlockingCollection<string>();

        public TestController()
        {
            Server.Start(IPAddress.Loopback, 0);
        }

        public int Port { get { return Server.EndPoint.Port; } }

        public void Received(object o, int length)
        {
            replies.Add((string)o);
        }

        public string Next()
        {
            string reply;
            if (!replies.TryTake(out reply, TimeSpan.FromSeconds(5)))
            {
                throw new TimeoutException("no reply");
            }
            return reply;
        }

        /// <summary>Sends a frame with a library's SendData and waits for the reply.</summary>
        public string Exchange(Action<string> send, string frame)
        {
            send(frame);
            return Next();
        }

        /// <summary>getreadInfo as 002 and 004 both declare it.</summary>
        public delegate bool ReadInfo(string reply, ref int ch, ref bool open, ref eTriggerMode mode, ref bool mode2,
            ref int bright, ref int time, ref int delay, ref int twinkle, ref int synchro);

        /// <summary>What a library's getreadInfo makes of a read reply, or null when it refuses it.</summary>
        public static object[] Read(ReadInfo getreadInfo, string reply)
        {
            int ch = 0, bright = 0, time = 0, delay = -1, twinkle = 0, synchro = 0;
            bool open = true, mode2 = false;
            eTriggerMode mode = eTriggerMode.CHANNEL_OPENMODE_Info;
            bool ok = getreadInfo(reply, ref ch, ref open, ref mode, ref mode2,
                ref bright, ref time, ref delay, ref twinkle, ref synchro);
            return ok ? new object[] { ch, open, mode, mode2, bright, time, delay, twinkle, synchro } : null;
        }

        /// <summary>A frame as a library builds it: hex digits of the ASCII text.</summary>
        public static string Hex(string text)
        {
            var sb = new System.Text.StringBuilder();
            foreach (char c in text) sb.Append(((int)c).ToString("X2"));
            return sb.ToString();
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }
}

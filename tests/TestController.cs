using System;
using System.Collections.Concurrent;
using System.Net;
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

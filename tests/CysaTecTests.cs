/*
 * Runs CysaTec's UDP classes against loopback peers. The module server answers a JSON search and a
 * config set made through Class_UDPServer_MJ, and a plain UdpClient on port 1500 captures the
 * binary frames that Class_dll sends. Expected frames are rebuilt with Frame, so each assertion
 * compares whole byte arrays, checksum included. Replies arrive on other threads and are handed
 * over through a BlockingCollection or read with a 5-second receive timeout, so a silent peer
 * fails a test instead of hanging it. Every test closes its sockets because the ports are fixed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
using CysaTec;
using DeviceStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// CysaTec's UDP classes against peers on 127.0.0.1; the broadcast setting (App.config) points
    /// there. The ports are fixed by the protocols, so these tests run one after another.
    /// </summary>
    public class CysaTecTests
    {
        static readonly IPAddress Loopback = IPAddress.Loopback;

        /// <summary>The network module stand-in and the search results that Class_UDPServer_MJ hands on.</summary>
        sealed class Module : IDisposable
        {
            /// <summary>
            /// Port 5002 is fixed, so Module instances must not overlap.
            /// </summary>
            public readonly ModuleServer Server = new ModuleServer(Loopback, 5002);
            public readonly Class_UDPServer_MJ Udp = new Class_UDPServer_MJ(0);
            readonly BlockingCollection<Dictionary<string, string>> found = new BlockingCollection<Dictionary<string, string>>();

            public Module()
            {
                Server.Start();
                // The delegate runs on the class's receive thread. It only queues the dictionary,
                // so Next can take it on the test thread. The ntype argument is ignored.
                Udp.delegateRecvfromUDPClientMJ = (dic, ntype) => found.Add(dic);
                // Loopback here is why the grid's mylocalIP is expected back as 127.0.0.1.
                Udp.LocalIP = Loopback;
            }

            public Dictionary<string, string> Next()
            {
                Dictionary<string, string> dic;
                // Waits up to 5000 ms. An empty queue fails with this message instead of blocking
                // forever.
                Assert.True(found.TryTake(out dic, 5000), "no reply from the module");
                return dic;
            }

            public void Dispose()
            {
                // Closes the class's socket and then the server, which frees port 5002 for the
                // next test.
                Udp.UDPUnListen();
                Server.Stop();
            }
        }

        Dictionary<string, string> Search(Module module)
        {
            // Zeroes both receive counters before each search, so the reply is taken as a fresh
            // exchange.
            module.Udp.nrecvReadIndex = 0;
            module.Udp.nBytesTransferred = 0;
            // SetFindCmd fills bufCmd, which SendAsync then sends to loopback with the 21 passed
            // as given.
            module.Udp.SetFindCmd();
            module.Udp.SendAsync(Loopback, 21, module.Udp.bufCmd);
            return module.Next();
        }

        [Fact]
        public void A_search_reply_becomes_the_dictionary_and_the_grid_row()
        {
            using (var module = new Module())
            {
                Dictionary<string, string> dic = Search(module);
                // getParmFromlist turns the reply dictionary into a grid row. The expected values
                // below are the ones the module server puts in its search reply, and DHCP comes
                // back as lowercase "false".
                _stuGridMJ grid = module.Udp.cls_mjcmd.getParmFromlist(dic);
                Assert.Equal("127.0.0.1", grid.LocalIP);
                Assert.Equal("5000", grid.LocalPort);
                Assert.Equal("9C-A5-25-A2-B3-C4", grid.MACAddr);
                Assert.Equal("false", grid.DHCP);
                Assert.Equal("TCPServer", grid.WorkMode);
                Assert.Equal("127.0.0.1", grid.mylocalIP);
            }
        }

        [Fact]
        public void The_config_that_setcmd_builds_reaches_the_module()
        {
            using (var module = new Module())
            {
                _stuGridMJ grid = module.Udp.cls_mjcmd.getParmFromlist(Search(module));
                // The search reply is handed on before the receive thread re-arms its receive; a
                // person's click comes later than that, and so does this set.
                Thread.Sleep(300);
                // Edits four fields of the searched row. DHCP is set as "True" and the stored
                // values later come back with "true".
                grid.LocalPort = "6500";
                grid.Baud = "9600";
                grid.WorkMode = "UDPServer";
                grid.DHCP = "True";
                // Only nrecvReadIndex is zeroed before SetParm sends the edited row. The module's
                // reply to the set is then taken with Next.
                module.Udp.nrecvReadIndex = 0;
                module.Udp.SetParm(grid);

                _stuGridMJ stored = module.Udp.cls_mjcmd.getParmFromlist(module.Next());
                Assert.Equal("6500", stored.LocalPort);
                Assert.Equal("9600", stored.Baud);
                Assert.Equal("UDPServer", stored.WorkMode);
                Assert.Equal("true", stored.DHCP);
            }
        }

        /// <summary>
        /// These are the six bytes that Block's Mac_Address text spells out. Every expected
        /// Class_dll frame carries them right after the command byte.
        /// </summary>
        static readonly byte[] Mac = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E };

        static IPBlock Block()
        {
            // Describes one found device: its address, the local address to send from, the MAC as
            // spaced hex text, and the network and subnet bytes that setIP_new1 sends in its 0x21
            // frame.
            return new IPBlock
            {
                IP_Address = "127.0.0.9", IP_Address_Local = Loopback, Mac_Address = "00 1A 2B 3C 4D 5E ",
                netIP = new byte[] { 1, 2, 3, 4 }, subIP = new byte[] { 255, 255, 255, 0 },
            };
        }

        static byte[] Receive(UdpClient peer)
        {
            IPEndPoint from = null;
            return peer.Receive(ref from);
        }

        [Fact]
        public void ReadParm_sends_command_03_to_the_module()
        {
            using (var peer = new UdpClient(new IPEndPoint(Loopback, 1500)))
            {
                peer.Client.ReceiveTimeout = 5000;
                var dll = new Class_dll();
                dll.ReadParm(Block());
                // ReadParm sends one 0x03 frame carrying only the MAC, so its length byte is 7 (1
                // command plus 6 MAC). It also sets breadParm and clears bFindDevice.
                Assert.Equal(Frame(0x03, Mac), Receive(peer));
                Assert.True(dll.cls_UDPServer.breadParm);
                Assert.False(dll.cls_UDPServer.bFindDevice);
                dll.UDPUnConnect();
            }
        }

        [Fact]
        public void setIP_new1_sends_new_address_port_subnet_and_save_one_per_tick()
        {
            using (var peer = new UdpClient(new IPEndPoint(Loopback, 1500)))
            {
                peer.Client.ReceiveTimeout = 5000;
                Class_dll dll = null;
                Dispatcher dispatcher = null;
                var ready = new ManualResetEventSlim();
                // The set command goes out from DispatcherTimer ticks, so a dispatcher loop runs
                // on the thread that made the class, as the program's window loop does.
                var thread = new Thread(() =>
                {
                    dll = new Class_dll();
                    dispatcher = Dispatcher.CurrentDispatcher;
                    dll.setIP_new1(IPAddress.Parse("127.0.0.20"), 5001, Block());
                    ready.Set();
                    Dispatcher.Run();
                });
                thread.IsBackground = true;
                thread.Start();
                // Waits until the dispatcher thread has assigned dll and dispatcher, because the
                // finally block uses both.
                Assert.True(ready.Wait(5000));
                try
                {
                    Assert.Equal(Frame(0x05, Mac, 20, 0, 0, 127), Receive(peer));
                    Assert.Equal(Frame(0x06, Mac, 0x89, 0x13), Receive(peer));
                    Assert.Equal(Frame(0x21, Mac, 1, 2, 3, 4, 255, 255, 255, 0), Receive(peer));
                    Assert.Equal(Frame(0x02, Mac), Receive(peer));
                    // These are running offsets of the four frames. Each frame is 3 + 6 MAC +
                    // payload + 1 checksum bytes, so lengths 14, 12, 18 and 10 give 0, 14, 26, 44,
                    // 54.
                    Assert.Equal(new List<int> { 0, 14, 26, 44, 54 }, dll.cls_UDPServer.list_nIndex);
                    Assert.True(dll.cls_UDPServer.bSetParam);
                }
                finally
                {
                    // Stops the dispatcher loop so the thread can end. The join waits at most a
                    // second, and the sockets are closed either way.
                    dispatcher.InvokeShutdown();
                    thread.Join(1000);
                    dll.UDPUnConnect();
                }
            }
        }

        /// <summary>
        /// Builds an expected frame: 0xFF, a length counting command, MAC and data, then the
        /// command, MAC and data. The last byte is the sum of every byte after 0xFF cut to its low
        /// 8 bits. For ReadParm the length is 7, so the checksum is the low byte of 7 + 3 + the six
        /// MAC bytes.
        /// </summary>
        static byte[] Frame(byte cmd, byte[] mac, params byte[] data)
        {
            var frame = new List<byte> { 0xFF, (byte)(1 + mac.Length + data.Length), cmd };
            frame.AddRange(mac);
            frame.AddRange(data);
            frame.Add((byte)frame.Skip(1).Sum(b => b));
            return frame.ToArray();
        }

        [Fact]
        public void getRealIP_accepts_a_dotted_address_and_explains_a_bad_one()
        {
            var vo = new ValraVo();
            string message = "";
            // getRealIP returns 0 and leaves message empty for a valid dotted address. With 300,
            // an octet out of range, it returns non-zero and writes the message checked next.
            Assert.Equal(0, vo.getRealIP("192.168.1.10", ref message));
            Assert.Equal("", message);
            Assert.NotEqual(0, vo.getRealIP("192.168.1.300", ref message));
            Assert.Equal("无效的IP地址", message);
        }

        [Fact]
        public void What_is_sent_is_written_to_the_day_s_comm_log()
        {
            // The log is named after today's date and sits in a log folder under the startup path,
            // so this is the same file the send appends to.
            string log = Path.Combine(System.Windows.Forms.Application.StartupPath, "log", DateTime.Now.ToString("yyyy_MM_dd") + ".txt");
            var udp = new Class_UDPServer_MJ(0);
            udp.SetFindCmd();
            udp.SendAsync(Loopback, 21, udp.bufCmd);
            udp.UDPUnListen();
            // The log holds sent bytes as uppercase two-digit hex separated by spaces, and the
            // test looks for this run among them.
            Assert.Contains("7B 22 43 6F 6D 6D 61 6E 64 22", File.ReadAllText(log));
        }
    }
}

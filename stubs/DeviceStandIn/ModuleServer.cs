// STAND-IN for the controller's network module (a device), see Program.cs. It answers the
// module's JSON configuration requests on UDP: a request holding only "Command" is a search and
// gets the whole configuration; a request with settings stores them and gets the new one.
// Replies go to the sender's address and port.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace DeviceStandIn
{
    public class ModuleServer
    {
        public const int DefaultPort = 5002;

        readonly JavaScriptSerializer json = new JavaScriptSerializer();
        readonly Dictionary<string, object> config;
        readonly UdpClient socket;

        public ModuleServer(IPAddress address, int port)
        {
            socket = new UdpClient(new IPEndPoint(address, port));
            string net = address.ToString().Substring(0, address.ToString().LastIndexOf('.'));
            config = new Dictionary<string, object>
            {
                { "DevID", "MJ-E1-0001A2B3C4D5" },
                { "MACAddr", "9C-A5-25-A2-B3-C4" },
                { "DevType", "MJ-E1-RS232/485" },
                { "HardVer", "V2.1" },
                { "SoftVer", "V3.4.7" },
                { "DHCP", false },
                { "LocalIP", address.ToString() },
                { "LocalPort", 5000 },
                { "NetMask", "255.255.255.0" },
                { "Gateway", net + ".254" },
                { "DNS", net + ".254" },
                { "RemoteHost", net + ".1" },
                { "RemotePort", 6000 },
                { "Baud", 115200 },
                { "DataBit", 8 },
                { "StopBit", 1 },
                { "Parity", "None" },
                { "Flowctrl", "None" },
                { "ByteTimeout", 10 },
                { "NetHeartBitEnable", false },
                { "NetHeartBit", "MJ-NET-HEARTBEAT-PACKET" },
                { "NetHeartBitCycle", 60 },
                { "SerialHeartBitEnable", false },
                { "SerialHeartBit", "MJ-SERIAL-HEARTBEAT-PACKET" },
                { "SerialHeartBitCycle", 60 },
                { "NetIdleReboot", 0 },
                { "SerialIdleReboot", 0 },
                { "WorkMode", "TCPServer" },
                { "ClientNO", 2 },
                { "RespTimeout", 500 },
                { "Ver", 4 },
            };
        }

        public IPEndPoint EndPoint { get { return (IPEndPoint)socket.Client.LocalEndPoint; } }

        public void Start()
        {
            new Thread(ReceiveLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            socket.Close();
        }

        void ReceiveLoop()
        {
            try
            {
                while (true)
                {
                    IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request = socket.Receive(ref sender);
                    byte[] reply = Answer(Encoding.ASCII.GetString(request));
                    if (reply != null)
                    {
                        socket.Send(reply, reply.Length, sender);
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        /// <summary>The whole configuration as compact JSON, or null for a request that is not JSON.</summary>
        public byte[] Answer(string request)
        {
            Dictionary<string, object> settings;
            try
            {
                settings = json.Deserialize<Dictionary<string, object>>(request);
            }
            catch (ArgumentException)
            {
                return null;
            }
            if (settings == null || !settings.ContainsKey("Command"))
            {
                return null;
            }
            lock (config)
            {
                foreach (var setting in settings)
                {
                    if (setting.Key != "Command")
                    {
                        config[setting.Key] = setting.Value;
                    }
                }
                return Encoding.ASCII.GetBytes(json.Serialize(config));
            }
        }
    }
}

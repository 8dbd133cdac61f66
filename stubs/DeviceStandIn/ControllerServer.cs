// STAND-IN for the controller (a device), see Program.cs. Frames are ASCII text:
// "$" fields "*" two checksum characters CR LF, the checksum being the XOR of the field
// characters as two upper-case hex digits.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    public class ControllerServer
    {
        /// <summary>What the controller keeps for one channel, each field as the frames carry it.</summary>
        class Channel
        {
            public string Switch = "A";
            public string Mode = "AD";
            public string CurrentMode = "55";
            // brightness, light time, light delay, twinkle times, synchro delay: 4 hex digits each
            public string[] Values = { "000A", "0064", "000A", "0001", "000A" };
        }

        readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();
        readonly string version;
        readonly string serialNumber;
        string filter = "0000";
        TcpListener listener;

        public ControllerServer(string version, string serialNumber)
        {
            this.version = version;
            this.serialNumber = serialNumber;
            foreach (string ch in new[] { "01", "02", "03", "04" })
            {
                channels[ch] = new Channel();
            }
        }

        public IPEndPoint EndPoint { get { return (IPEndPoint)listener.LocalEndpoint; } }

        public void Start(IPAddress address, int port)
        {
            listener = new TcpListener(address, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                var pending = new StringBuilder();
                byte[] buffer = new byte[1024];
                try
                {
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        pending.Append(Encoding.ASCII.GetString(buffer, 0, n));
                        string frame;
                        while ((frame = NextFrame(pending)) != null)
                        {
                            byte[] reply = Encoding.ASCII.GetBytes(Answer(frame));
                            stream.Write(reply, 0, reply.Length);
                        }
                    }
                }
                catch (System.IO.IOException) { }
            }
        }

        /// <summary>Takes one "$ … CR LF" frame off the front of the text, or null when none is whole yet.</summary>
        static string NextFrame(StringBuilder pending)
        {
            string text = pending.ToString();
            int start = text.IndexOf('$');
            if (start < 0)
            {
                pending.Clear();
                return null;
            }
            int end = text.IndexOf("\r\n", start, StringComparison.Ordinal);
            if (end < 0)
            {
                return null;
            }
            pending.Remove(0, end + 2);
            return text.Substring(start, end - start);
        }

        static string Sum(string fields)
        {
            int xor = 0;
            foreach (char c in fields)
            {
                xor ^= c;
            }
            return xor.ToString("X2");
        }

        static string Frame(string fields)
        {
            return Frame(fields, fields);
        }

        static string Frame(string fields, string summed)
        {
            return "$" + fields + "*" + Sum(summed) + "\r\n";
        }

        static string Status(string label, string channel, string status)
        {
            return Frame(label + channel + status);
        }

        /// <summary>The reply to one frame, given without its CR LF.</summary>
        string Answer(string frame)
        {
            int star = frame.LastIndexOf('*');
            if (star < 3 || frame.Length < star + 3)
            {
                return Status("00", "00", "01");
            }
            string body = frame.Substring(1, star - 1);
            string label = body.Substring(0, 2);
            string ch = body.Length >= 4 ? body.Substring(2, 2) : "00";
            if (frame.Substring(star + 1, 2) != Sum(body))
            {
                return Status("00", ch, "02");
            }
            lock (channels)
            {
                switch (label)
                {
                    case "00": return SetChannel(body, ch);
                    case "01": return ReadChannel(ch);
                    case "02": return Status("02", "00", "00");
                    case "03": return ForChannels(ch, c => { }, "03");
                    case "04": return ForChannels(ch, c => c.Switch = body.Substring(4, 1), "04");
                    case "05": return ForChannels(ch, c => c.Values[0] = body.Substring(4).PadLeft(4, '0'), "05");
                    case "06": return ForChannels(ch, c => { }, "06");
                    case "07": return Frame("07" + version);
                    case "08": return Frame("08" + serialNumber);
                    case "23": return SetSwitchBright(body);
                    case "24":
                        filter = body.Substring(2);
                        return Frame("2400");
                    case "25": return Frame("25" + filter + "00", "25" + filter);
                    default: return Status("00", "00", "01");
                }
            }
        }

        string SetChannel(string body, string ch)
        {
            // 00, channel, switch, mode (2), current mode (2), five 4-digit values
            if (body.Length != 29)
            {
                return Status("00", ch, "01");
            }
            Channel c;
            if (!channels.TryGetValue(ch, out c))
            {
                return Status("00", ch, "03");
            }
            c.Switch = body.Substring(4, 1);
            c.Mode = body.Substring(5, 2);
            c.CurrentMode = body.Substring(7, 2);
            for (int i = 0; i < 5; i++)
            {
                c.Values[i] = body.Substring(9 + 4 * i, 4);
            }
            return Status("00", ch, "00");
        }

        string ReadChannel(string ch)
        {
            Channel c;
            if (!channels.TryGetValue(ch, out c))
            {
                return Status("00", ch, "03");
            }
            string values = string.Concat(c.Values);
            // The checksum of the read reply leaves out the current-mode field.
            return Frame("01" + ch + c.Switch + c.Mode + c.CurrentMode + values,
                         "01" + ch + c.Switch + c.Mode + values);
        }

        /// <summary>Applies a change to one channel, or to every channel for FF.</summary>
        string ForChannels(string ch, Action<Channel> change, string label)
        {
            if (ch == "FF")
            {
                foreach (Channel c in channels.Values) change(c);
            }
            else if (channels.ContainsKey(ch))
            {
                change(channels[ch]);
            }
            else
            {
                return Status("00", ch, "03");
            }
            return Status(label, ch, "00");
        }

        string SetSwitchBright(string body)
        {
            // 23, then switch and 4 brightness digits for channels 01 to 04
            if (body.Length != 22)
            {
                return Status("00", "00", "01");
            }
            var data = new StringBuilder();
            for (int i = 0; i < 4; i++)
            {
                Channel c = channels["0" + (i + 1)];
                c.Switch = body.Substring(2 + 5 * i, 1);
                c.Values[0] = body.Substring(3 + 5 * i, 4);
                data.Append(c.Switch).Append(c.Values[0]);
            }
            return Frame("23" + data + "00");
        }
    }
}

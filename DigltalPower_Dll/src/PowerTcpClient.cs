/*
 * Keeps one TCP connection to the power unit and carries hex-text frames over it. connectTCP
 * parses the address, closes any previous TcpClient, connects, and starts a background thread.
 * That thread reads replies, turns them into uppercase hex text and hands them to the _recv1
 * callback on that same thread. sendData and sendHeartOrder convert hex text to bytes through
 * getHexData and write the bytes to the stream; sendHeartOrder also reconnects to the last address
 * when the link is down. tcpClient, tbxIP and tbxPort are shared by these calls, so sends succeed
 * only after a connectTCP has parsed and connected.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.IO.Ports;
using System.Threading;

namespace DigltalPower_Dll_space
{
    class PowerTcpClient
    {
        internal string strName = "";
        /// <summary>
        /// Called on the receive thread with the collected hex text and its character count. It
        /// must be assigned before connecting: a null here throws inside ReceiveThread and ends
        /// that thread.
        /// </summary>
        internal delegateRecvInfo1 _recv1;//初始化的时候等于自定义的接收函数
        TcpClient tcpClient;
        /// <summary>
        /// The last address and port that parsed; they are stored even when the connect then fails,
        /// and sendHeartOrder reconnects with them.
        /// </summary>
        string tbxIP;
        string tbxPort;

        /// <summary>
        /// 
        /// 判断端口是否被占用
        /// </summary>
        /// <param name="IP"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        bool IsPortOccupied(IPAddress IP, int port)
        {
            bool Flag = false;

            try
            {
                // Only listening sockets on this machine are checked. An exception while listing
                // them leaves the result false.
                IPGlobalProperties ipg = IPGlobalProperties.GetIPGlobalProperties();
                IPEndPoint[] ipe = ipg.GetActiveTcpListeners();
                foreach (IPEndPoint te in ipe)
                {
                    if (te.Port == port || te.Address == IP)
                    {
                        Flag = true;
                        break;
                    }

                }
            }
            catch (Exception)
            {

            }

            return Flag;

        }
        /// <summary>
        /// 连接TCP
        /// </summary>
        /// <param name="tbxIPIn"></param>
        /// <param name="tbxPortIn"></param>
        /// <returns></returns>
        internal bool connectTCP(string tbxIPIn, string tbxPortIn)
        {
            System.Net.IPAddress ip;//服务端的IP
            ushort serverPort;
            // An address that does not parse, or a port outside 0–65535, returns false before the
            // current connection is touched.
            if (!IPAddress.TryParse(tbxIPIn, out ip))// out 变量 ：返回值
            {
                return false;
            }
            if (!ushort.TryParse(tbxPortIn, out serverPort))
            {
                return false;
            }
            try
            {
                tbxIP = tbxIPIn;
                tbxPort = tbxPortIn;
                IPEndPoint endPoint = new IPEndPoint(ip, serverPort);
                // The previous client is closed first, which also ends its receive thread.
                if (tcpClient != null)
                {
                    tcpClient.Close();
                }
                // A closed TcpClient cannot be reused, so each connect creates a new one.
                tcpClient = new TcpClient();              
                tcpClient.Connect(endPoint);//这是客户端连接服务器
                // The thread gets this client as its argument, so it keeps reading this instance
                // even after tcpClient is replaced. As a background thread, it does not keep the
                // process alive.
                Thread ThreadTCPRV = new Thread(new ParameterizedThreadStart(ReceiveThread));
                ThreadTCPRV.IsBackground = true;
                ThreadTCPRV.Start(tcpClient);
            }
            catch (Exception)
            {
                // By this point the old client has already been closed, so a failed connect leaves
                // no live connection.
                return false;
            }
            return true;
        }
        /// <summary>
        /// 绑定本地地址后连接TCP
        /// </summary>
        /// <param name="tbxIPIn"></param>
        /// <param name="tbxPortIn"></param>
        /// <param name="tbxClientIPIn"></param>
        /// <param name="tbxClientPortIn"></param>
        /// <returns></returns>
        internal bool connectTCP(string tbxIPIn, string tbxPortIn, string tbxClientIPIn, string tbxClientPortIn)
        {
            IPAddress ipServer;//TCP连接服务端的IP
            ushort serverPort;

            IPAddress clientIP;//TCP连接客户端的IP
            ushort clientPort;
            if (!IPAddress.TryParse(tbxIPIn, out ipServer))
            {
                return false;
            }
            if (!ushort.TryParse(tbxPortIn, out serverPort))
            {
                return false;
            }
            if (!IPAddress.TryParse(tbxClientIPIn, out clientIP))
            {
                return false;
            }
            if (!ushort.TryParse(tbxClientPortIn, out clientPort))
            {
                return false;
            }
            try
            {
                if (tcpClient != null)
                {
                    tcpClient.Close();
                }
                tbxIP = tbxIPIn;
                tbxPort = tbxPortIn;
                IPEndPoint endPoint = new IPEndPoint(ipServer, serverPort);
                IPEndPoint endPointClient = new IPEndPoint(clientIP, clientPort);
                // The constructor binds the given local address and port, so a local port already
                // in use fails here and returns false.
                tcpClient = new TcpClient(endPointClient);
                tcpClient.Connect(endPoint);
                
                Thread ThreadTCPRV = new Thread(new ParameterizedThreadStart(ReceiveThread));
                ThreadTCPRV.IsBackground = true;
                ThreadTCPRV.Start(tcpClient);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 
        /// 接受发送的数据
        /// </summary>
        /// 
        void ReceiveThread(object o)
        {
            TcpClient client = o as TcpClient;
            byte[] temp = new byte[1024 * 10];
            StringBuilder strBuider = new StringBuilder();
            while (true)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    // Blocks until data arrives. A return of 0 means the peer closed the link, and
                    // the thread then ends without a callback.
                    int recvBytes = stream.Read(temp, 0, temp.Length);
                    if (recvBytes == 0)
                    {
                        return;
                    }

                    string strRecvData = toHex(temp, recvBytes);
                    strBuider.Append(strRecvData);
                    // Once the collected text contains "06020508FFE1", delivery waits until at
                    // least 1024*4+18 = 4114 hex characters (2057 bytes) have arrived, so a reply
                    // carrying it reaches _recv1 in one call.
                    if (strBuider.ToString().ToUpper().IndexOf("06020508FFE1") != -1)
                    {
                        if (strBuider.ToString().Length >= 1024 * 4 + 18)
                        {
                            _recv1(strBuider.ToString(), strBuider.ToString().Length);
                            strBuider.Clear();
                        }
                    }
                    else
                    {
                        // Text without the marker is delivered as it is read, so a reply split
                        // across two reads reaches _recv1 in two calls.
                        _recv1(strBuider.ToString(), strBuider.ToString().Length);
                        strBuider.Clear();
                    }
                    // More than 70 hex characters means more than 35 bytes were read; the buffer
                    // then shrinks to 1024 bytes for every later read.
                    if (strRecvData.Length > 70)
                    {
                        temp = new byte[1024 * 1];
                    }

                }
                catch (Exception)
                {
                    // Closing the client from connectTCP or UnConnect also ends up here. Any
                    // partial text is dropped.
                    strBuider.Clear();
                    return;
                }

            }



        }

        #region 数制转换
        /// <summary>
        /// Produces two uppercase digits per byte, e.g. {0x24, 0x0D} -&gt; "240D".
        /// </summary>
        private static string toHex(byte[] buffer, int length)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < length; i++)
            {
                sb.Append(buffer[i].ToString("X2"));
            }
            return sb.ToString();
        }
        /// <summary>
        /// 发送客户端TCP心跳指令
        /// </summary>
        internal void sendHeartOrder()
        {

            // With no live link, this call only reconnects to the stored address and sends
            // nothing; the heartbeat goes out on a later call.
            if (this.tcpClient == null || !this.tcpClient.Connected)
            {
                connectTCP(tbxIP, tbxPort);
                return;
            }
            string start, label, neiyong, end;

            UtilConverter.ASCITOHex("$", out start);
            UtilConverter.ASCITOHex("02", out label);
            UtilConverter.ASCITOHex("5555", out neiyong);
            UtilConverter.ASCITOHex("*", out end);

            // Checksum of "02" "5555": '0'^'2' = 0x02 and the four '5's cancel out, giving "3032".
            // The full frame is "243032353535352a30320D0A".
            string strCheckSum = label + neiyong;
            string checkStr;
            UtilConverter.GetCheckNum(strCheckSum, out checkStr);
            string result = start + label + neiyong + end + checkStr + "0D0A";
            byte[] hdata = getHexData(result);//16进制形式
            // A link that the peer has dropped fails here; Connected is then false, so the next
            // call reconnects.
            try
            {
                NetworkStream stream = tcpClient.GetStream();
                stream.Write(hdata, 0, hdata.Length);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Spaces are removed and each pair of characters becomes one byte. A pair that is not hex
        /// becomes 0, and an odd last character is dropped. The work goes through the static
        /// Program.TempStr and Program.TempByte, which SerialPortUtils.SendData also writes, but
        /// each call allocates a new array.
        /// </summary>
        byte[] getHexData(string strData)
        {
            Program.TempStr = strData;
            Program.TempStr = Program.TempStr.Replace(" ", "");//去掉空格
            string Temp = string.Empty;
            Program.TempByte = new byte[Program.TempStr.Length / 2];//两个字符代表一个16进制
            for (int i = 0; i < Program.TempStr.Length / 2; i++)
            {
                Temp = Program.TempStr.Substring(i * 2, 2);
                byte.TryParse(Temp, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[i]);
                //将字符串转换为字节类型
            }
            return Program.TempByte;
        }

        /// <summary>
        /// 断开TCP连接
        /// </summary>
        internal void UnConnect()
        {
            // Afterwards tcpClient is null, so sendData returns false and sendHeartOrder
            // reconnects.
            if (tcpClient != null)
            {
                tcpClient.Close();
                tcpClient = null;
            }
        }

        /// <summary>
        /// 发送指令
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        internal bool sendData(string Data)
        {
            try
            {
                string str;
                // Trim strips only the ends; getHexData removes any spaces inside.
                str = Data.Trim();
                byte[] wdata = getHexData(str);
                NetworkStream stream = tcpClient.GetStream();
                stream.Write(wdata, 0, wdata.Length);
                return true;
            }
            catch
            {
                // Also reached when no client exists, so a missing connection reports false
                // instead of throwing.
                return false;
            }

        }
    }
}

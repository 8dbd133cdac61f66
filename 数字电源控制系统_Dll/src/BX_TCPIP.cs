/*
 * Keeps one TCP client connection to the controller and exchanges frames written as hex text.
 * connectTCP checks the address and port, closes any earlier client, connects, and starts a
 * background reader that passes each received chunk to _recv1 as uppercase hex. sendData and
 * sendHeartOrder turn hex text back into bytes through getHexData. tbxIP and tbxPort keep the last
 * address so that sendHeartOrder can reconnect.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;


namespace 数字电源控制系统_Dll_space
{
    class BX_TCPIP
    {

        #region 获得端口状态
        /// <summary>
        /// Returns true when any active local TCP listener has the given port or an address that
        /// compares equal to IP. An exception while querying the system gives false.
        /// </summary>
        private bool IsPortOccupied(IPAddress IP, int port)
        {
            bool isOccupied = false;
            try
            {
                //获取有关本地计算机上的 Internet 协议(IP)的统计信息的对象
                IPGlobalProperties iproperties = IPGlobalProperties.GetIPGlobalProperties();
                //返回本地计算机上的活动 TCP 侦听器的终结点
                IPEndPoint[] ipEndPoints = iproperties.GetActiveTcpListeners();
                foreach (IPEndPoint p in ipEndPoints)
                {
                    //判断此端口是否被占用
                    if (p.Port == port || p.Address == IP)
                    {
                        isOccupied = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            return isOccupied;
        }
        #endregion
        /// <summary>
        /// Called by the reader thread, not the UI thread, with each chunk as hex text and that
        /// text's length.
        /// </summary>
        internal delegateRecvInfo1 _recv1;//这里须要进行定义
        private TcpClient tcpClient;//客户端
        /// <summary>
        /// Address and port text from the latest connect attempt. sendHeartOrder reconnects with
        /// them through the overload that binds no local endpoint.
        /// </summary>
        private string tbxIP;
        private string tbxPort;
        internal string strName = "";

        /// <summary>
        /// Returns false, leaving the current client untouched, when the address is not an IP or
        /// the port is not a number from 0 to 65535. A connect error is shown in a message box and
        /// also gives false.
        /// </summary>
        internal bool connectTCP(string tbxIPIn, string tbxPortIn)
        {
            IPAddress ip;
            if (!IPAddress.TryParse(tbxIPIn, out ip))
            { return false; }

            UInt16 port;
            if (!UInt16.TryParse(tbxPortIn, out port))
            { return false; }
            try
            {
                tbxIP = tbxIPIn;
                tbxPort = tbxPortIn;
                IPEndPoint remoteEndP = new IPEndPoint(ip, port);
                // The old client is closed first, which also ends its reader thread.
                if (tcpClient != null)
                {
                    tcpClient.Close();
                }
                tcpClient = new TcpClient();
                tcpClient.Connect(remoteEndP);
                // The new client is passed as the thread argument, so each reader keeps working on
                // the client it was started with, even after tcpClient is replaced.
                Thread receiveThread = new Thread(ReceiveThread);
                receiveThread.IsBackground = true;
                receiveThread.Start(tcpClient);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            return (true);
        }

        /// <summary>
        /// Binds the local socket to the given client address and port before connecting. Failures
        /// return false without a message box.
        /// </summary>
        internal bool connectTCP(string tbxIPIn, string tbxPortIn, string tbxClientIPIn, string tbxClientPortIn)
        {
            IPAddress ip;
            if (!IPAddress.TryParse(tbxIPIn, out ip))
            {
                return false;
            }
            UInt16 port;
            if (!UInt16.TryParse(tbxPortIn, out port))
            {
                return false;
            }
            IPAddress clientip;
            if (!IPAddress.TryParse(tbxClientIPIn, out clientip))
            {
                return false;
            }
            UInt16 clientport;
            if (!UInt16.TryParse(tbxClientPortIn, out clientport))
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
                IPEndPoint remoteEndP = new IPEndPoint(ip, port);
                IPEndPoint localEndP = new IPEndPoint(clientip, clientport);
                tcpClient = new TcpClient(localEndP);
                tcpClient.Connect(remoteEndP);
                Thread receiveThread = new Thread(ReceiveThread);
                receiveThread.IsBackground = true;
                receiveThread.Start(tcpClient);
            }
            catch (Exception)
            {
                return false;
            }
            return (true);
        }

        /// <summary>
        /// Runs until the peer closes, shown by a read of 0 bytes, or until any exception ends it
        /// without notice. Each read of up to 1024 bytes is forwarded at once, so one reply can
        /// arrive split across callbacks or joined with the next. For example, 12 bytes are passed
        /// as 24 characters with length 24.
        /// </summary>
        private void ReceiveThread(object o)
        {
            TcpClient tcpClient = o as TcpClient;
            byte[] buffer = new byte[1024];
            try
            {
                while (true)
                {
                    NetworkStream nws = tcpClient.GetStream();
                    int readLen = nws.Read(buffer, 0, buffer.Length);
                    if (readLen == 0)
                    {
                        return;
                    }
                    string strData = toHex(buffer, readLen);
                    _recv1(strData, strData.Length);
                    if (strData.Length > 70)
                    {
                        buffer = new byte[1024];
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Writes the first length bytes as two uppercase hex digits each, e.g. 0x24, 0x0A becomes
        /// "240A".
        /// </summary>
        private static string toHex(byte[] buffer, int length)
        {
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                str.Append(buffer[i].ToString("X2"));
            }
            return str.ToString();
        }
        /// <summary>
        /// 发送在线查询指令
        /// </summary>
        internal void sendHeartOrder()
        {
            // While the link is down, this call only starts a reconnect and sends nothing.
            if (!(tcpClient.Connected))
            {
                connectTCP(tbxIP, tbxPort);
                return;
            }
            // Each part is the hex of ASCII text: "$" (24), length "02" (3032), command "5555"
            // (35353535), "*" (2a), the checksum over length and command, then a raw CR LF.
            string HEAD = "";
            string LEN, CMD, DATA = "", STX, SUMCheck = "", ENDSTR;
            UtilConverter.ASCITOHex("$", out HEAD);
            UtilConverter.ASCITOHex("02", out LEN);
            UtilConverter.ASCITOHex("5555", out CMD);
            UtilConverter.ASCITOHex("*", out STX);
            string getqString = LEN + CMD;
            UtilConverter.GetCheckNum(getqString, out SUMCheck);
            ENDSTR = "0D0A";
            string sendQ = HEAD + LEN + CMD + STX + SUMCheck + ENDSTR;
            byte[] data = getHexData(sendQ);
            // A link that the peer has dropped fails here; Connected is then false, so the next
            // call reconnects.
            try
            {
                NetworkStream outStream = tcpClient.GetStream();
                outStream.Write(data, 0, data.Length);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Strips spaces and turns each pair of hex digits into one byte, in either case. A
        /// trailing odd digit is dropped, and a pair that does not parse becomes 0. The returned
        /// array is the one now held in Program.TempByte.
        /// </summary>
        private byte[] getHexData(string strData)
        {
            Program.TempStr = strData;
            Program.TempStr = Program.TempStr.Replace(" ", "");
            string strTemp = string.Empty;
            Program.TempByte = new byte[Program.TempStr.Length / 2];
            for (int i = 0; i < Program.TempStr.Length / 2; i++)
            {
                strTemp = Program.TempStr.Substring(i * 2, 2);
                byte.TryParse(strTemp, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[i]);
            }
            return Program.TempByte;
        }
        internal void UnConnect()
        {
            if (tcpClient != null)
            {
                tcpClient.Close();
                tcpClient = null;
            }
        }
        //TCP/IP发送数据
        internal bool sendData(string Data)
        {
            try
            {
                // Data is hex text such as a DataSource frame. Returns false when the client is
                // missing, closed or the write throws.
                string sendStr = Data.Trim();
                byte[] buffer = getHexData(sendStr);
                NetworkStream outStream = tcpClient.GetStream();
                outStream.Write(buffer, 0, buffer.Length);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}

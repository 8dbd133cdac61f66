/*
 * Finds and configures devices over UDP broadcast. FindAllClient gathers the first IPv4 address of
 * each interface that is up, and a 100 ms timer sends bufCmd from one of them per tick. SetFindCmd
 * must fill bufCmd and nLength first, and delegateFindAll is called after the last address. Every
 * send goes through SendAsync, which rebinds the single socket to the chosen address on port 5003,
 * broadcasts to port 5002 and restarts receiving. Received datagrams accumulate in bufRecvRead
 * until more than 600 bytes are held; StartReceive then has Class_MJCmd parse them and passes the
 * fields to delegateRecvfromUDPClientMJ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Windows.Threading;

namespace CysaTec
{
    class Class_UDPServer_MJ
    {
        //初始化信息输出类
        private InfoOut_TriggerControl info = new InfoOut_TriggerControl();
        /// <summary>
        /// Paces discovery: each tick sends from one address in list_ip.
        /// </summary>
        private DispatcherTimer dTimerFind = new DispatcherTimer();

        internal Socket my_socket;
        private IPAddress m_GroupAddress_S;
        private IPEndPoint m_RemoteEP;
        private Byte[] receivebuffer;
        private SocketAsyncEventArgs ReceiveSocketArgs;
        private SocketAsyncEventArgs SendSocketArgs;

        /// <summary>
        /// Devices are sent to on RemotePort, and every rebind reuses LocalPort, so replies keep
        /// arriving on the same port.
        /// </summary>
        private static int LocalPort = 5003;
        private static int RemotePort = 5002;

        internal DelegateRecvfromUDPClientMJ delegateRecvfromUDPClientMJ;
        internal DelegateFindAll delegateFindAll;
        internal  bool breadParm = false;
        private List<UnicastIPAddressInformation> list_ip = new List<UnicastIPAddressInformation>();
        /// <summary>
        /// Position in list_ip of the next address to send from; FindAllClient resets it to zero.
        /// </summary>
        private int nipIndex = 0;

        /// <summary>
        /// Address the socket is bound to. StartReceive passes it to GetRecvInfo, so each parsed
        /// reply is tagged with it.
        /// </summary>
        internal IPAddress LocalIP;
        internal Byte[] bufCmd;
        /// <summary>
        /// Byte count sent on each tick, set by SetFindCmd or SetParm.
        /// </summary>
        private int nLength = 0;

        /// <summary>
        /// Gathers bytes from successive datagrams. nrecvReadIndex counts how many are filled, and
        /// nBytesTransferred keeps the size of the last datagram copied in.
        /// </summary>
        internal byte[] bufRecvRead = new Byte[1024];
        internal int nrecvReadIndex = 0;
        internal int nBytesTransferred = 0;

        internal List<int> list_nIndex = new List<int>();//返回值的index数
        internal int nIndex_Com = 0;
        internal Class_MJCmd cls_mjcmd = new Class_MJCmd();

        public Class_UDPServer_MJ(int i)
        {
            // Logs go to a log folder under the program's start directory, one text file named by
            // the date at construction.
            String BackFilePath = string.Format("{0}\\{1}", System.Windows.Forms.Application.StartupPath, "log");
            String BackfileName = string.Format("\\{0}.txt", System.DateTime.Now.ToString("yyyy_MM_dd"));
            info.InitInfoOut_TriggerControl(BackFilePath, BackfileName, false);

            dTimerFind.Tick += new EventHandler(dTimerFind_Tick);
            // 100 ms between sends. With three addresses, ticks one to three send and the fourth
            // tick ends the search, about 400 ms after FindAllClient.
            dTimerFind.Interval = new TimeSpan(0, 0, 0, 0, 100);
        }
        /// <summary>
        /// Only the first IPv4 unicast address of each up interface is kept. If no interface is up,
        /// it returns without starting the timer, so delegateFindAll is not called. If interfaces
        /// are up but none has IPv4, the first tick finds list_ip empty, stops and calls
        /// delegateFindAll at once.
        /// </summary>
        internal void FindAllClient()
        {
            nipIndex = 0;
            list_ip.Clear();
            List<NetworkInterface> networks = findNetwork();
            if (networks.Count == 0)
            {
                return;
            }
            foreach (var adapter in networks)
            {
                IPInterfaceProperties properties = adapter.GetIPProperties();
                UnicastIPAddressInformationCollection addresses = properties.UnicastAddresses;
                foreach (UnicastIPAddressInformation ip in addresses)
                {
                    if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        list_ip.Add(ip);
                        break;
                    }
                }
            }
            dTimerFind.Start();
        }

        /// <summary>
        /// Each tick advances nipIndex by one and sends from that address. SendAsync rebinds the
        /// socket, so replies to the previous broadcast are received only until this tick. Past the
        /// end, the timer stops before delegateFindAll runs, so the callback is reached once per
        /// search. Exceptions are swallowed.
        /// </summary>
        private void dTimerFind_Tick(object sender, EventArgs e)
        {
            try
            {
                if (nipIndex < list_ip.Count)
                {
                    LocalIP = list_ip[nipIndex++].Address;
                    SendAsync(LocalIP, nLength, bufCmd);
                }
                else
                {
                    dTimerFind.Stop();
                    delegateFindAll();
                    return;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 向本机求助，找到本机的IP   localIP.IPAddress
        /// </summary>
        /// <returns></returns>
        private List<NetworkInterface> findNetwork()
        {
            List<NetworkInterface> networks = new List<NetworkInterface>();
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            // Loop through all the local network interfaces
            foreach (NetworkInterface n in adapters)
            {
                // Make sure our network interface is up before trying to access its settings
                if (n.OperationalStatus == OperationalStatus.Up)
                {
                    networks.Add(n);
                }
            }
            return networks;
        }

        /// <summary>
        /// Rebinds and starts receiving. It returns false only when Initialize fails; an exception
        /// from Listener is swallowed and still yields true.
        /// </summary>
        internal bool UDPListen(IPAddress reIPIn)
        {
            try
            {
                bool bIsUDPOK = Initialize(reIPIn);
                if (!bIsUDPOK)
                {
                    return false;
                }
                Listener();
            }
            catch
            {

            }
            return true;
        }

        /// <summary>
        /// Closing the socket ends a pending ReceiveFromAsync with an error, and processReceived
        /// then does not re-arm, so receiving stops.
        /// </summary>
        internal void UDPUnListen()
        {
            if (my_socket != null)
            {
                my_socket.Close();
            }
        }
        /// <summary>
        /// Closes any previous socket, then binds a new one to reIPIn on LocalPort with broadcast
        /// allowed. It also builds fresh receive and send args with a new 1024-byte buffer. Any
        /// failure, such as the port being taken or an unparsable BroadcastAddress setting, returns
        /// false.
        /// </summary>
        public bool Initialize(IPAddress reIPIn)
        {
            try
            {
                if (my_socket != null)
                {
                    my_socket.Close();
                }
                IPEndPoint localEP = new IPEndPoint(reIPIn, LocalPort);
                my_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                my_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                my_socket.Bind(localEP);

                // The target comes from the BroadcastAddress app setting, or the limited broadcast
                // address when it is absent, always on RemotePort.
                m_GroupAddress_S = IPAddress.Parse(System.Configuration.ConfigurationManager.AppSettings["BroadcastAddress"] ?? "255.255.255.255");
                m_RemoteEP = new IPEndPoint(m_GroupAddress_S, RemotePort);


                receivebuffer = new byte[1024];
                ReceiveSocketArgs = new SocketAsyncEventArgs();
                // ReceiveFromAsync requires RemoteEndPoint to be set. The local endpoint only
                // fills that slot, and the sender's address replaces it on completion.
                ReceiveSocketArgs.RemoteEndPoint = localEP;
                ReceiveSocketArgs.SetBuffer(receivebuffer, 0, receivebuffer.Length);

                ReceiveSocketArgs.Completed += ReceiveSocketArgs_Completed;

                SendSocketArgs = new SocketAsyncEventArgs();
                SendSocketArgs.Completed += SendSocketArgs_Completed;

            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Raised when a receive finishes asynchronously; any other operation type throws on the
        /// completing thread.
        /// </summary>
        private void ReceiveSocketArgs_Completed(object sender, SocketAsyncEventArgs e)
        {
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.ReceiveFrom:
                    this.processReceived(e);
                    break;
                default:
                    throw new ArgumentException("The last operation completed on the socket was not a receive");
            }
        }

        /// <summary>
        /// A datagram of zero bytes or with an error ends the receive chain, since StartReceive is
        /// not called. Otherwise the bytes are logged as spaced upper-case hex and appended to
        /// bufRecvRead only if they end strictly below 1024. With 1000 bytes held, a 24-byte
        /// datagram would reach 1024 and is dropped, yet receiving continues.
        /// </summary>
        private void processReceived(SocketAsyncEventArgs e)
        {
            if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success)
            {
                StringBuilder bufSBuild = new StringBuilder();
                for (int i = 0; i < e.BytesTransferred; i++)
                {
                    bufSBuild.Append(Convert.ToString(e.Buffer[i], 16).PadLeft(2, '0').ToUpper());
                    bufSBuild.Append(" ");
                }
                bufSBuild.Append("\r\n");
                info.putoutCommInfo_NoTime(bufSBuild.ToString());

                if (nrecvReadIndex + e.BytesTransferred < bufRecvRead.Length)
                {
                    Buffer.BlockCopy(e.Buffer, 0, bufRecvRead, nrecvReadIndex, e.BytesTransferred);
                    nrecvReadIndex += e.BytesTransferred;
                    nBytesTransferred = e.BytesTransferred;
                }
                StartReceive();
            }
        }

        /// <summary>
        /// Needs a reply of at least 81 bytes. Bytes 12 down to 9 form the dotted IP, most
        /// significant first, and bytes 80 and 79 form the port. An index past the end is caught,
        /// and the block returns with whatever was set.
        /// </summary>
        private IPBlock AddIPInfoTodataGrid_new2(Byte[] bufparm)
        {
            IPBlock ipBlock = new IPBlock();
            try
            {
                StringBuilder bufSBuild = new StringBuilder();
                bufSBuild.Append(bufparm[12].ToString());
                bufSBuild.Append(".");
                bufSBuild.Append(bufparm[11].ToString());
                bufSBuild.Append(".");
                bufSBuild.Append(bufparm[10].ToString());
                bufSBuild.Append(".");
                bufSBuild.Append(bufparm[9].ToString());
                ipBlock.IP_Address = bufSBuild.ToString();
                ipBlock.IP_Address_Local = LocalIP;

                StringBuilder bufSBuild1 = new StringBuilder();
                // The low byte is padded to two hex digits before the two are joined, so the high
                // byte 0x12 and low byte 0x05 give "1205" = 4613.
                bufSBuild1.Append((Convert.ToString(bufparm[80], 16)));
                bufSBuild1.Append(Convert.ToString(bufparm[79], 16).PadLeft(2, '0'));
                var sPort = Convert.ToInt32(bufSBuild1.ToString(), 16).ToString();
                ipBlock.Port_Address = sPort;
            }
            catch
            {

            }
            return ipBlock;
        }
        /// <summary>
        /// Maps a value 0 to 15 to its upper-case hex digit; larger values throw
        /// IndexOutOfRangeException. Callers pass single nibbles, which stay in range.
        /// </summary>
        private String getstringFromBCD(byte p)
        {
            string[] strArray = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "A", "B", "C", "D", "E", "F" };

            return strArray[p];
        }

        /// <summary>
        /// Writes each byte as two upper-case hex digits, high nibble first, with no separators:
        /// {0x0A, 0xB3} gives "0AB3". startByte + lengthByte must not exceed p.Length.
        /// </summary>
        private StringBuilder getstringFrombyte(byte[] p, int startByte, int lengthByte)
        {
            StringBuilder myStrBuild = new StringBuilder();
            for (int i = startByte; i < startByte + lengthByte; i++)
            {
                var value = getstringFromBCD((byte)((p[i] & 0xf0) >> 4));
                myStrBuild.Append(value);

                var value1 = getstringFromBCD((byte)(p[i] & 0x0f));
                myStrBuild.Append(value1);
            }
            return myStrBuild;
        }

        /// <summary>
        /// Cuts pBuf into nrecvReadIndex / nSlength records, taking the count from the field, and
        /// ignores a partial tail. With 100 bytes held and nSlength 35, two records are read and
        /// bytes 70 to 99 are left. Each record needs at least 35 bytes. An exception ends the
        /// loop, and the records decoded so far are returned.
        /// </summary>
        private List<IPBlock> AddIPInfoTodataGrid_new1(byte[] pBuf, int nSlength, IPAddress LocalIPIn)
        {
            List<IPBlock> myipList = new List<IPBlock>();
            try
            {
                for (int i = 0; i < nrecvReadIndex / nSlength; i++)
                {
                    byte[] bufparm = new Byte[nSlength];
                    Buffer.BlockCopy(pBuf, i * nSlength, bufparm, 0, nSlength);

                    IPBlock ipBlock = new IPBlock();
                    StringBuilder bufSBuild = new StringBuilder();
                    //mac地址
                    string mac = "";
                    for (int j = 9; j < 15; j++)
                    {
                        // Bytes 9 to 14, each as two upper-case hex digits followed by a space.
                        mac = mac + Convert.ToString(bufparm[j], 16).PadLeft(2, '0').ToUpper() + " ";
                    }
                    //发送计数
                    var countCopy = new byte[2];
                    // Byte 16 is the high byte and byte 15 the low, so the hex text read below
                    // equals high * 256 + low.
                    countCopy[0] = bufparm[16];
                    countCopy[1] = bufparm[15];
                    StringBuilder myStrBuild = new StringBuilder();
                    myStrBuild.Append(Convert.ToString(countCopy[0], 16));
                    myStrBuild.Append(Convert.ToString(countCopy[1], 16).PadLeft(2, '0'));
                    // The low byte is padded the same way, so a low byte under 0x10 keeps its place.
                    var CopyNum = Convert.ToInt32(myStrBuild.ToString(), 16).ToString();

                    ipBlock.CopyNum = CopyNum;

                    //目的IP地址
                    StringBuilder aimIPStr = new StringBuilder();
                    // Bytes 5 to 8 give the dotted IP in stored order.
                    aimIPStr.Append(bufparm[5].ToString());
                    aimIPStr.Append(".");
                    aimIPStr.Append(bufparm[6].ToString());
                    aimIPStr.Append(".");
                    aimIPStr.Append(bufparm[7].ToString());
                    aimIPStr.Append(".");
                    aimIPStr.Append(bufparm[8].ToString());
                    string aimIP = aimIPStr.ToString();

                    ipBlock.Mac_Address = mac;
                    ipBlock.IP_Address = aimIP;

                    ipBlock.AimIPPort_Adress = new byte[4];
                    ipBlock.AimIPPort_Adress[0] = bufparm[5];
                    ipBlock.AimIPPort_Adress[1] = bufparm[6];
                    ipBlock.AimIPPort_Adress[2] = bufparm[7];
                    ipBlock.AimIPPort_Adress[3] = bufparm[8];

                    ipBlock.AimPort = new byte[2];
                    ipBlock.AimPort[0] = bufparm[11];
                    ipBlock.AimPort[1] = bufparm[12];

                    // The port is also low byte first: [18] = 0x1F and [17] = 0x90 give "1f90",
                    // which is 8080.
                    byte[] PortArray = new Byte[2];
                    PortArray[0] = bufparm[18];
                    PortArray[1] = bufparm[17];
                    StringBuilder bufSBuild1 = new StringBuilder();
                    bufSBuild1.Append((Convert.ToString(PortArray[0], 16)));
                    bufSBuild1.Append(Convert.ToString(PortArray[1], 16).PadLeft(2, '0'));
                    var sPort = Convert.ToInt32(bufSBuild1.ToString(), 16).ToString();
                    ipBlock.Port_Address = sPort;

                    // The remaining fields are raw byte copies from fixed offsets 19 to 34, left
                    // undecoded.
                    ipBlock.netIP = new byte[4];
                    ipBlock.netIP[0] = bufparm[19];
                    ipBlock.netIP[1] = bufparm[20];
                    ipBlock.netIP[2] = bufparm[21];
                    ipBlock.netIP[3] = bufparm[22];
                    //工作方式
                    ipBlock.workMode = new byte[1];
                    ipBlock.workMode[0] = bufparm[23];
                    //波特率
                    ipBlock.baud = new byte[3];
                    ipBlock.baud[0] = bufparm[24];
                    ipBlock.baud[1] = bufparm[25];
                    ipBlock.baud[2] = bufparm[26];
                    //串口参数
                    ipBlock.PortParam = new byte[1];
                    ipBlock.PortParam[0] = bufparm[27];

                    ipBlock.ID = new byte[3];
                    ipBlock.ID[0] = bufparm[28];
                    ipBlock.ID[1] = bufparm[29];
                    ipBlock.ID[2] = bufparm[30];

                    ipBlock.subIP = new byte[4];
                    ipBlock.subIP[0] = bufparm[31];
                    ipBlock.subIP[1] = bufparm[32];
                    ipBlock.subIP[2] = bufparm[33];
                    ipBlock.subIP[3] = bufparm[34];

                    ipBlock.IP_Address_Local = LocalIPIn;
                    myipList.Add(ipBlock);
                }

            }
            catch (Exception ex)
            {

            }
            return myipList;
        }

        /// <summary>
        /// Uses the same record split and 35-byte minimum as AddIPInfoTodataGrid_new1 but a
        /// different layout. The MAC is bytes 0 to 5 as unspaced hex, the dotted IP is bytes 16
        /// down to 13, and AimIPPort_Adress copies bytes 7 to 10 as stored.
        /// </summary>
        private List<IPBlock> AddIPInfoTodataGrid(byte[] pBuf, int nSlength, IPAddress LocalIPIn)
        {
            List<IPBlock> myipList = new List<IPBlock>();

            try
            {
                for (int i = 0; i < nrecvReadIndex / nSlength; i++)
                {
                    //拷贝一块
                    Byte[] bufparm = new Byte[nSlength];
                    Buffer.BlockCopy(pBuf, i * nSlength, bufparm, 0, nSlength);

                    IPBlock ipBlock = new IPBlock();
                    //mac地址
                    StringBuilder temp = getstringFrombyte(bufparm, 0, 6);
                    string mac = temp.ToString();

                    // Each nibble of byte 6 is written as a decimal number, so 0x21 gives "2.1"
                    // and 0xA5 gives "10.5".
                    StringBuilder myStrBuild1 = new StringBuilder();
                    myStrBuild1.Append(((byte)((bufparm[6] & 0xf0) >> 4)));
                    myStrBuild1.Append(".");
                    myStrBuild1.Append(((byte)(bufparm[6] & 0x0f)));
                    string CopyNum = myStrBuild1.ToString();




                    //目的IP地址
                    StringBuilder myStrBuild = new StringBuilder();
                    myStrBuild.Append(bufparm[16].ToString());
                    myStrBuild.Append(".");
                    myStrBuild.Append(bufparm[15].ToString());
                    myStrBuild.Append(".");
                    myStrBuild.Append(bufparm[14].ToString());
                    myStrBuild.Append(".");
                    myStrBuild.Append(bufparm[13].ToString());
                    string aimIP = myStrBuild.ToString();

                    ipBlock.Mac_Address = mac;
                    ipBlock.IP_Address = aimIP;
                    ipBlock.CopyNum = CopyNum;

                    ipBlock.AimIPPort_Adress = new byte[4];
                    ipBlock.AimIPPort_Adress[0] = bufparm[7];
                    ipBlock.AimIPPort_Adress[1] = bufparm[8];
                    ipBlock.AimIPPort_Adress[2] = bufparm[9];
                    ipBlock.AimIPPort_Adress[3] = bufparm[10];

                    ipBlock.AimPort = new byte[2];
                    ipBlock.AimPort[0] = bufparm[11];
                    ipBlock.AimPort[1] = bufparm[12];

                    // Same low-byte-first port as above: high byte at 18, low at 17.
                    byte[] PortArray = new Byte[2];
                    PortArray[0] = bufparm[18];
                    PortArray[1] = bufparm[17];


                    StringBuilder bufSBuild1 = new StringBuilder();
                    bufSBuild1.Append((Convert.ToString(PortArray[0], 16)));
                    bufSBuild1.Append(Convert.ToString(PortArray[1], 16).PadLeft(2, '0'));
                    var sPort = Convert.ToInt32(bufSBuild1.ToString(), 16).ToString();
                    ipBlock.Port_Address = sPort;

                    ipBlock.netIP = new byte[4];
                    ipBlock.netIP[0] = bufparm[19];
                    ipBlock.netIP[1] = bufparm[20];
                    ipBlock.netIP[2] = bufparm[21];
                    ipBlock.netIP[3] = bufparm[22];
                    //工作方式
                    ipBlock.workMode = new byte[1];
                    ipBlock.workMode[0] = bufparm[23];
                    //波特率
                    ipBlock.baud = new byte[3];
                    ipBlock.baud[0] = bufparm[24];
                    ipBlock.baud[1] = bufparm[25];
                    ipBlock.baud[2] = bufparm[26];
                    //串口参数
                    ipBlock.PortParam = new byte[1];
                    ipBlock.PortParam[0] = bufparm[27];

                    ipBlock.ID = new byte[3];
                    ipBlock.ID[0] = bufparm[28];
                    ipBlock.ID[1] = bufparm[29];
                    ipBlock.ID[2] = bufparm[30];

                    ipBlock.subIP = new byte[4];
                    ipBlock.subIP[0] = bufparm[31];
                    ipBlock.subIP[1] = bufparm[32];
                    ipBlock.subIP[2] = bufparm[33];
                    ipBlock.subIP[3] = bufparm[34];

                    ipBlock.IP_Address_Local = LocalIPIn;
                    myipList.Add(ipBlock);
                }

            }
            catch (Exception ex)
            {

            }
            return myipList;
        }

        private delegate void SetTextCallback(string text);

        private void SetText(string text)
        {

        }

        /// <summary>
        /// Before re-arming, this hands over the gathered reply once more than 600 bytes are held
        /// and the last datagram copied data. A reply arriving as 512 then 200 bytes waits after
        /// the first datagram and is parsed after the second, at 712. A reply of 600 bytes or fewer
        /// is not delivered until more bytes arrive.
        /// </summary>
        public void StartReceive()
        {
            try
            {
                if (nBytesTransferred != 0 && nrecvReadIndex > 600)
                {
                    var dicRecv = cls_mjcmd.GetRecvInfo(bufRecvRead, nrecvReadIndex, LocalIP);
                    // The delegate is called with the parsed fields; a parse or delegate error is
                    // swallowed, and the index is reset then too, so the next reply starts afresh.
                    delegateRecvfromUDPClientMJ(dicRecv, 0);
                    nrecvReadIndex = 0;
                }
            }
            catch (Exception ex)
            {
                nrecvReadIndex = 0;
            }

            try
            {
                // ReceiveFromAsync returns false when it finished synchronously, and then
                // Completed is not raised, so the result is processed here directly. Exceptions,
                // for example from a closed socket, are swallowed, and receiving stops.
                bool bresult = this.my_socket.ReceiveFromAsync(ReceiveSocketArgs);
                if (!bresult)
                {
                    this.processReceived(ReceiveSocketArgs);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Writes the first lengthIn bytes as unspaced upper-case hex and returns true only when
        /// all four fixed sequences appear in it. Each sequence counts once however often it
        /// repeats, so nOK reaches 4 only if every one is present.
        /// </summary>
        private bool getsetResult(byte[] bufRecvRead,int lengthIn)
        {
            bool bresult = false;
            int nOK = 0;
            StringBuilder sz = new StringBuilder();
            for (int i = 0; i < lengthIn; i++)
            {
                sz.Append(Convert.ToString(bufRecvRead[i], 16).PadLeft(2, '0').ToUpper());
            }
            string szResult = sz.ToString();
            if (szResult.IndexOf("FF01054B") != -1)
            {
                nOK++;
            }
            if (szResult.IndexOf("FF01064B") != -1)
            {
                nOK++;
            }
            if (szResult.IndexOf("FF01214B") != -1)
            {
                nOK++;
            }
            if (szResult.IndexOf("FF01024B") != -1)
            {
                nOK++;
            }

            if (nOK == 4)
            {
                bresult = true;
            }
            return bresult;
        }

        /// <summary>
        /// Dispatches a finished asynchronous send; any other operation type throws.
        /// </summary>
        void SendSocketArgs_Completed(object sender, SocketAsyncEventArgs e)
        {
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.SendTo:
                    this.ProcessSent(e);
                    break;
                default:
                    throw new ArgumentException("The last operation completed on the socket was not a send");
            }
        }

        /// <summary>
        /// A completed send triggers no further action here.
        /// </summary>
        private void ProcessSent(SocketAsyncEventArgs e)
        {
            try
            {
                if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success)
                {
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Starts the receive chain. StartReceive also delivers any reply already held past the
        /// 600-byte mark.
        /// </summary>
        public void Listener()
        {
            this.StartReceive();
        }

        /// <summary>
        /// Logs the first nlen bytes as spaced hex outside the try, so nlen must not exceed
        /// buffer.Length. UDPListen then rebinds the socket to LocalIPIn, so the broadcast leaves
        /// from that interface. It also creates a new SendSocketArgs, so each send gets fresh args.
        /// Errors inside the try are swallowed.
        /// </summary>
        internal void SendAsync(IPAddress LocalIPIn, int nlen, byte[] buffer)
        {
            StringBuilder bufSBuild = new StringBuilder();
            for (int i = 0; i < nlen; i++)
            {
                bufSBuild.Append(Convert.ToString(buffer[i], 16).PadLeft(2, '0').ToUpper());
                bufSBuild.Append(" ");
            }
            bufSBuild.Append("\r\n");
            info.putoutCommInfo_NoTime(bufSBuild.ToString());
            try
            {
                UDPListen(LocalIPIn);
                SendSocketArgs.SetBuffer(buffer, 0, nlen);
                SendSocketArgs.RemoteEndPoint = m_RemoteEP;
                my_socket.SendToAsync(SendSocketArgs);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Must run before FindAllClient, because the timer ticks send bufCmd with nLength bytes.
        /// </summary>
        internal void SetFindCmd()
        {
            bufCmd = cls_mjcmd.findcmd();
            nLength = bufCmd.Length;
        }
        /// <summary>
        /// Sends a config command built from stuTemp from the address in its mylocalIP, the
        /// interface the device's reply came in on. IPAddress.Parse throws FormatException,
        /// uncaught here, if that text is not an address. LocalIP is updated too, so later replies
        /// are tagged with it.
        /// </summary>
        internal void SetParm(_stuGridMJ stuTemp)
        {
            bufCmd = cls_mjcmd.setcmd(stuTemp);
            nLength = cls_mjcmd.bufLength;
            LocalIP = IPAddress.Parse(stuTemp.mylocalIP);
            SendAsync(LocalIP, nLength, bufCmd);
        }
    }
}

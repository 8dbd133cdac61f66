/*
 * Discovers and configures networked devices over UDP broadcast. The socket binds a chosen local
 * IPv4 address on LocalPort and sends to the broadcast address on RemotePort. FindAllClient and
 * SetNewIP start a 100 ms timer whose tick, depending on bFindDevice or bSetParam, sends the find
 * command once from each local address or sends slices of bufCmd one per tick. Every send rebinds
 * the socket and arms an asynchronous receive. Each datagram is logged as hex and appended to
 * bufRecvRead, and StartReceive then checks the collected length to decode device records, a
 * parameter reply or a set confirmation, handing results to delegateRecvfromUDPClient before it
 * receives again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace CysaTec
{
    /// <summary>
    /// Holds one socket at a time, because Initialize closes the previous one before binding again.
    /// Timer ticks run on the dispatcher thread that created the instance, while receive
    /// completions run on socket worker threads. Both of them read the mode flags and LocalIP.
    /// </summary>
    class Class_UDPServer
    {
        private delegate void SetTextCallback(string text);

        private static int LocalPort = 1501;                            // 本地端口  客户端  1500   服务端  1501
        private static int RemotePort = 1500;                           // 对方端口  客户端  1501   服务端  1500
        internal Socket my_socket;                                      //实例化socket，  socket.AddressFamily.InterNetwork：寻址方案;InterNetwork是IP4，InterNetworkV6IP6
        //socket.SocketType.Dgram：支持面向无连接的数据报;  socket.ProtocolType.Udp：协议类型UDP;  IP地址，端口号

        IPAddress m_GroupAddress_S;                                     // 广播地址
        private IPEndPoint m_RemoteEP;                                  // 远程终结点
        /// <summary>
        /// Holds one datagram at a time. Its bytes are copied into bufRecvRead before the next
        /// receive reuses it.
        /// </summary>
        private byte[] receivebuffer;                                   // 接收缓存

        /// <summary>
        /// Both argument objects are recreated by every Initialize call, so each rebind starts with
        /// fresh objects.
        /// </summary>
        private SocketAsyncEventArgs ReceiveSocketArgs = null;          // 接数据 异步接收
        private SocketAsyncEventArgs SendSocketArgs = null;             // 发数据 异步发送

        /// <summary>
        /// Gets decoded records plus a code naming the path that produced them. It is called on the
        /// receive thread.
        /// </summary>
        internal DelegateRecvfromUDPClient delegateRecvfromUDPClient = null;
        /// <summary>
        /// Raised by the tick once discovery has sent from every collected address.
        /// </summary>
        internal DelegateFindAll delegateFindAll = null;

        /// <summary>
        /// Local address the next send binds to. Discovery moves it on each tick, and decoded
        /// records are tagged with its value at decode time.
        /// </summary>
        internal IPAddress LocalIP = null;
        private InfoOut_TriggerControl info = new InfoOut_TriggerControl();

        /// <summary>
        /// Paces both sending loops in dTimerFind_Tick. It is started by FindAllClient and
        /// SetNewIP, and it is stopped only from the tick.
        /// </summary>
        private DispatcherTimer dTimerFind = new DispatcherTimer();
        /// <summary>
        /// Mode flags read by both the tick and StartReceive. They are not exclusive: when more
        /// than one is set, each matching path runs.
        /// </summary>
        internal bool bSetParam = false;
        internal bool breadParm = false;
        internal bool bFindDevice = false;

        /// <summary>
        /// IPv4 unicast addresses of up interfaces, walked by nipIndex one per tick during
        /// discovery.
        /// </summary>
        private List<System.Net.NetworkInformation.UnicastIPAddressInformation> list_ip = new List<System.Net.NetworkInformation.UnicastIPAddressInformation>();
        private int nipIndex = 0;
        private int nLength = 0;

        /// <summary>
        /// Holds either the 4-byte find command built by FindAllClient or a longer command that the
        /// set path slices at the offsets in list_nIndex.
        /// </summary>
        internal byte[] bufCmd;
        /// <summary>
        /// Collects consecutive datagrams until StartReceive recognises a complete reply.
        /// nrecvReadIndex is the fill level. nBytesTransferred is the size of the last datagram
        /// appended and serves as a non-zero marker that new data arrived since the last decode.
        /// </summary>
        internal byte[] bufRecvRead = new byte[1024];                   // 接收缓存区
        internal int nrecvReadIndex = 0;
        internal int nBytesTransferred = 0;

        /// <summary>
        /// Ascending offsets into bufCmd, where each neighbouring pair bounds one datagram, so N
        /// offsets give N-1 sends. nIndex_Com points at the pair sent next.
        /// </summary>
        internal List<int> list_nIndex = new List<int>();
        internal int nIndex_Com = 0;

        public Class_UDPServer( int i )
        {
            string sPathTemp = string.Format("{0}\\{1}", System.Windows.Forms.Application.StartupPath, "log");
            string strFileName = string.Format("\\{0}.txt", DateTime.Now.ToString("yyyy_MM_dd"));
            info.InitInfoOut_TriggerControl(sPathTemp, strFileName, false);

            dTimerFind.Tick += dTimerFind_Tick;
            dTimerFind.Interval = new TimeSpan(0, 0, 0, 0, 100 );
        }

        /// <summary>
        /// Resets the address walk, collects every IPv4 address of each up interface, builds the
        /// find command and starts the timer; nothing is sent here. With no up interface it returns
        /// before the timer starts, so delegateFindAll is not raised for that call.
        /// </summary>
        internal void FindAllClient()
        {
            nipIndex = 0;
            list_ip.Clear();

            List<System.Net.NetworkInformation.NetworkInterface> network = findNetwork();
            if (network.Count == 0) return;

            foreach (System.Net.NetworkInformation.NetworkInterface adapter in network)
            {
                System.Net.NetworkInformation.IPInterfaceProperties properties = adapter.GetIPProperties();

                System.Net.NetworkInformation.UnicastIPAddressInformationCollection ipInformationCollection = properties.UnicastAddresses;

                foreach (System.Net.NetworkInformation.UnicastIPAddressInformation item in ipInformationCollection)
                {
                    if (item.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        list_ip.Add(item);
                    }
                }
            }

            nLength = 4;
            bufCmd = new byte[nLength];
            bufCmd[0] = 0xff;
            bufCmd[1] = 0x01;
            bufCmd[2] = 0x01;
            bufCmd[3] = 0x02;

            // While bFindDevice is set, the tick does the sending. If no IPv4 address was
            // collected, the first such tick stops the timer and raises delegateFindAll at once.
            dTimerFind.Start();
        }

        /// <summary>
        /// Uses the same interface and address filter as FindAllClient and returns the addresses as
        /// dotted strings. The list is empty when no interface is up.
        /// </summary>
        internal List<string> getHostAllIP()
        {
            List<string> ListIP = new List<string>();
            List<System.Net.NetworkInformation.NetworkInterface> network = findNetwork();
            if (network.Count == 0) return ListIP;

            foreach (System.Net.NetworkInformation.NetworkInterface adapter in network)
            {
                System.Net.NetworkInformation.IPInterfaceProperties properties = adapter.GetIPProperties();

                System.Net.NetworkInformation.UnicastIPAddressInformationCollection ipInformationCollection = properties.UnicastAddresses;

                foreach (System.Net.NetworkInformation.UnicastIPAddressInformation item in ipInformationCollection)
                {
                    if (item.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        ListIP.Add(item.Address.ToString());
                    }
                }
            }

            return ListIP;
        }

        /// <summary>
        /// Does one step per tick. Discovery example with two local addresses: the first tick sends
        /// from the first address, the second tick from the second, and the third stops the timer
        /// and raises delegateFindAll. Each address thus gets about 100 ms of replies before
        /// LocalIP moves on. Exceptions are swallowed, so a failing step is skipped.
        /// </summary>
        private void dTimerFind_Tick(object sender, EventArgs e)  
        {
            try
            {
                if(bFindDevice)
                {
                    if( nipIndex >= list_ip.Count)
                    {
                        dTimerFind.Stop();

                        delegateFindAll.Invoke();
                        return;
                    }

                    // The post-increment moves the walk forward before the send, so an address is
                    // used once per discovery run.
                    LocalIP = list_ip[nipIndex++].Address;
                    
                    SendAsync( LocalIP, nLength, bufCmd );
                }
                if(bSetParam)
                {
                    // Stops once every pair of offsets has been sent. With fewer than two offsets,
                    // it stops on the first tick without sending.
                    if (nIndex_Com >= list_nIndex.Count - 1)
                    {
                        dTimerFind.Stop();
                        return;
                    }

                    // Example: offsets {0, 4, 10} send bytes 0-3 on the first tick and bytes 4-9
                    // on the second, and the third tick stops the timer.
                    int nlen = list_nIndex[nIndex_Com + 1] - list_nIndex[nIndex_Com];
                    byte[] buf = new byte[nlen];
                    Buffer.BlockCopy(bufCmd, list_nIndex[nIndex_Com], buf, 0, nlen );
                    SendAsync(LocalIP, nlen, buf);

                    ++nIndex_Com;                    
                }
            }
            catch
            {
               
            }
        }

        private List<System.Net.NetworkInformation.NetworkInterface> findNetwork()
        {
            List<System.Net.NetworkInformation.NetworkInterface> listNetworkInterface = new List<System.Net.NetworkInformation.NetworkInterface>();
            System.Net.NetworkInformation.NetworkInterface[] networkInterface =
                    System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces(); //获得所有网络接口（多网卡）
            foreach (System.Net.NetworkInformation.NetworkInterface ni in networkInterface)
            {
                if (ni.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    listNetworkInterface.Add(ni);
                }
            }

            return listNetworkInterface;
        }

        /// <summary>
        /// Rebinds to the given address and arms a receive. Returns false only when Initialize
        /// fails; exceptions from arming the receive are swallowed, and the method still returns
        /// true.
        /// </summary>
        internal bool UDPListen( IPAddress reIPIn )
        {
            try
            {
                bool bInit = Initialize(reIPIn);

                if (bInit == false) return false;

                Listener();
            }
            catch
            {

            }


            return true;
        }

        /// <summary>
        /// Closing ends the receive loop. The pending receive completes with an error, so nothing
        /// is appended, and the re-arm attempt on the closed socket throws inside StartReceive's
        /// catch.
        /// </summary>
        internal void UDPUnListen()
        {
            if (my_socket != null)
                my_socket.Close();
        }

        /// <summary>
        /// Initialize the UDP client  给本机定义IP
        /// </summary>
        /// <param name="reIPIn">The local ip for the local machine</param>
        public bool Initialize( IPAddress reIPIn)
        {
            try
            {
                // Every call binds the same local port, so the previous socket is closed first to
                // release it.
                if( my_socket != null)
                {
                    my_socket.Close();
                }

                IPEndPoint localEP = new IPEndPoint(reIPIn, LocalPort);
                my_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // The broadcast option is needed before the socket may send to the broadcast address.
                my_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);

                my_socket.Bind( localEP );

                // A value that cannot be parsed lands in the catch, and Initialize returns false.
                m_GroupAddress_S = IPAddress.Parse(System.Configuration.ConfigurationManager.AppSettings["BroadcastAddress"] ?? "255.255.255.255");
                m_RemoteEP = new IPEndPoint(m_GroupAddress_S, RemotePort);

                receivebuffer = new byte[1024];

                ReceiveSocketArgs = new System.Net.Sockets.SocketAsyncEventArgs();
                // ReceiveFromAsync needs a RemoteEndPoint of the socket's address family before it
                // starts. Each receive overwrites it with the sender's endpoint.
                ReceiveSocketArgs.RemoteEndPoint = localEP;
                ReceiveSocketArgs.SetBuffer(receivebuffer, 0, receivebuffer.Length);
                ReceiveSocketArgs.Completed += new EventHandler<SocketAsyncEventArgs>(ReceiveSocketArgs_Completed);

                SendSocketArgs = new System.Net.Sockets.SocketAsyncEventArgs();
                SendSocketArgs.Completed += new EventHandler<SocketAsyncEventArgs>(SendSocketArgs_Completed);
            }
            catch (Exception )  //不同IP注册同一个端口时会出错
            {
                return false;
            }

            return true;
        }

        

        // Asynch Receive Methods
        /// <summary>
        /// SocketAsynch Event Completed to receive datagram.
        /// </summary>
        private void ReceiveSocketArgs_Completed(object sender, SocketAsyncEventArgs e)
        {
            // Runs on a socket completion thread, so everything processReceived leads to also runs
            // there, including delegateRecvfromUDPClient and MessageBox.
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.ReceiveFrom:
                    processReceived(e);
                    break;
                default:
                    throw new ArgumentException("The last operation completed on the socket was not a receive");
            }
        }

        /// <summary>
        /// process datagram received
        /// </summary>
        /// <param name="e"></param>
        private void processReceived(SocketAsyncEventArgs e)
        {
            // Zero-byte or failed receives are neither logged nor stored, but the receive is still
            // re-armed below.
            if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success)
            {
                StringBuilder sb = new StringBuilder();
                for ( int i = 0; i < e.BytesTransferred; ++i )
                {
                    // Each byte becomes two uppercase hex digits and a space, e.g. 0x0A and 0xFF
                    // are logged as 0A FF.
                    string sz = System.Convert.ToString(e.Buffer[i], 16).PadLeft(2, '0').ToUpper();
                    sb.Append(sz);
                    sb.Append( " ");
                }
                sb.Append("\r\n");
                info.putoutCommInfo_NoTime(sb.ToString());

                // The strict less-than keeps the fill level at 1023 or below. Example: at 1000
                // bytes, a 30-byte datagram would reach 1030, so it is not stored and
                // nBytesTransferred keeps its previous value.
                if (nrecvReadIndex + e.BytesTransferred < bufRecvRead.Length)
                {
                    Buffer.BlockCopy(e.Buffer, 0, bufRecvRead, nrecvReadIndex, e.BytesTransferred);
                    nrecvReadIndex += e.BytesTransferred;

                    nBytesTransferred = e.BytesTransferred;
                }
            }

            // Re-arming from here keeps a receive pending. Before posting it, StartReceive runs
            // the decode checks against the new fill level.
            StartReceive();
        }

        /// <summary>
        /// Decodes one parameter-read reply from the start of the buffer. The address comes from
        /// bytes 12 down to 9, e.g. 100, 1, 168, 192 at bytes 9-12 give 192.168.1.100. The port
        /// takes byte 80 as high and 79 as low: 0x1F and 0x90 give 1F90, which is 8080. On failure,
        /// the partly filled block is still returned.
        /// </summary>
        private IPBlock AddIPInfoTodataGrid_new2(byte[] bufparm)
        {
            IPBlock ipBlock = new IPBlock();
            try
            {
                StringBuilder strIP = new StringBuilder();

                strIP.Append(bufparm[12].ToString());
                strIP.Append(".");
                strIP.Append(bufparm[11].ToString());
                strIP.Append(".");
                strIP.Append(bufparm[10].ToString());
                strIP.Append(".");
                strIP.Append(bufparm[9].ToString());
                ipBlock.IP_Address = strIP.ToString();
                ipBlock.IP_Address_Local = LocalIP;

                StringBuilder strPort = new StringBuilder();
                strPort.Append(System.Convert.ToString(bufparm[80], 16));
                strPort.Append(System.Convert.ToString(bufparm[79], 16).PadLeft(2, '0'));

                string sPort = System.Convert.ToInt32(strPort.ToString(), 16).ToString();
                ipBlock.Port_Address = sPort;
            }
            catch
            {
            }

            return ipBlock;
        }

        private string getstringFromBCD(byte p)
        {
            // Callers pass only nibbles, so the index stays within 0 to 15.
            string[] strResult = new string[16] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "A", "B", "C", "D", "E", "F" };

            string sz = strResult[p];
            return sz;
        }

        /// <summary>
        /// Turns each byte into its high and low hex digits with no separator, e.g. 0x3A then 0x05
        /// give 3A05.
        /// </summary>
        private StringBuilder getstringFrombyte( byte[] p, int startByte, int lengthByte )
        {
            StringBuilder strIP = new StringBuilder();
            for (int i = startByte; i < startByte + lengthByte; i++)
            {

                string szz0 = getstringFromBCD((byte)((p[i] & 0xF0) >> 4));
                strIP.Append(szz0);
                string szz1 = getstringFromBCD((byte)((p[i] & 0x0F) >> 0));
                strIP.Append(szz1);
            }

            return strIP;
        }
        
        //添加数据(终端支持透传)
        private List<IPBlock> AddIPInfoTodataGrid_new1(byte[] pBuf, int nSlength, IPAddress LocalIPIn)
        {
            // Splits the collected bytes into 36-byte records and decodes each one. The record
            // count comes from nrecvReadIndex, not from pBuf. The catch sits outside the loop, so
            // a failing record ends decoding while the records before it are still returned.
            List<IPBlock> listIPBlock = new List<IPBlock>();
            try
            {
                for (int j = 0; j < nrecvReadIndex / nSlength; ++j)
                {
                    byte[] buf = new byte[nSlength];
                    Buffer.BlockCopy(pBuf, j * nSlength, buf, 0, nSlength);

                    IPBlock ipBlock = new IPBlock();

                    string szMAC = "";

                    //*mac地址
                    {
                        StringBuilder strMac = new StringBuilder();
                        for (int i = 9; i < 9 + 6; i++)
                        {
                            // The MAC comes from bytes 9 to 14, each written as two uppercase hex
                            // digits and a space, so the string ends with a space.
                            szMAC = szMAC + System.Convert.ToString(buf[i], 16).PadLeft(2, '0').ToUpper() + ( "" + " " );
                        }
                    }

                    //*端口
                    {
                        // Byte 16 is the high part and byte 15 the low part: 0x01 and 0x2C give
                        // 12C, which is 300, stored as CopyNum.
                        byte[] copyNumBytes = new byte[2] { buf[16], buf[15] };
                        StringBuilder strPort = new StringBuilder();
                        strPort.Append(System.Convert.ToString(copyNumBytes[0], 16));
                        strPort.Append(System.Convert.ToString(copyNumBytes[1], 16).PadLeft(2, '0'));

                        string sPort = System.Convert.ToInt32(strPort.ToString(), 16).ToString();
                        ipBlock.CopyNum = sPort;
                    }

                    //*ip地址
                    {
                        StringBuilder strip = new StringBuilder();

                        // The address is read in byte order 5 to 8, while the 35-byte layout reads
                        // its address bytes in reverse.
                        strip.Append(buf[5].ToString());
                        strip.Append( ".");
                        strip.Append(buf[6].ToString());
                        strip.Append(".");
                        strip.Append(buf[7].ToString());
                        strip.Append(".");
                        strip.Append(buf[8].ToString());
                        

                        string sip = strip.ToString();
                        ipBlock.Mac_Address = szMAC;
                        ipBlock.IP_Address = sip;


                        ipBlock.AimIPPort_Adress = new byte[4];
                        ipBlock.AimIPPort_Adress[0] = buf[5];
                        ipBlock.AimIPPort_Adress[1] = buf[6];
                        ipBlock.AimIPPort_Adress[2] = buf[7];
                        ipBlock.AimIPPort_Adress[3] = buf[8];
                    }

                    //*目的端口
                    {
                        // These bytes are kept raw, with no byte-order change, unlike the decimal
                        // port strings.
                        ipBlock.AimPort = new byte[2];
                        ipBlock.AimPort[0] = buf[11];
                        ipBlock.AimPort[1] = buf[12];
                    }

                    //*主机端口
                    {
                        // Host port with byte 18 high and byte 17 low, the same rule the 35-byte
                        // layout uses.
                        byte[] portBytes = new byte[2] { buf[18], buf[17] };
                        StringBuilder strPort = new StringBuilder();
                        strPort.Append(System.Convert.ToString(portBytes[0], 16));
                        strPort.Append(System.Convert.ToString(portBytes[1], 16).PadLeft(2, '0'));

                        string sPort = System.Convert.ToInt32(strPort.ToString(), 16).ToString();
                        ipBlock.Port_Address = sPort;
                    }

                    {
                        // Bytes 19 to 34 are copied raw, using the same offsets as the 35-byte
                        // layout, so the 36th byte is not read.
                        ipBlock.netIP = new byte[4];
                        ipBlock.netIP[0] = buf[19];
                        ipBlock.netIP[1] = buf[20];
                        ipBlock.netIP[2] = buf[21];
                        ipBlock.netIP[3] = buf[22];

                        ipBlock.workMode = new byte[1];
                        ipBlock.workMode[0] = buf[23];

                        ipBlock.baud = new byte[3];
                        ipBlock.baud[0] = buf[24];
                        ipBlock.baud[1] = buf[25];
                        ipBlock.baud[2] = buf[26];

                        ipBlock.PortParam = new byte[1];
                        ipBlock.PortParam[0] = buf[27];

                        ipBlock.ID = new byte[3];
                        ipBlock.ID[0] = buf[28];
                        ipBlock.ID[1] = buf[29];
                        ipBlock.ID[2] = buf[30];

                        ipBlock.subIP = new byte[4];
                        ipBlock.subIP[0] = buf[31];
                        ipBlock.subIP[1] = buf[32];
                        ipBlock.subIP[2] = buf[33];
                        ipBlock.subIP[3] = buf[34];

                        ipBlock.IP_Address_Local = LocalIPIn;
                    }

                    listIPBlock.Add(ipBlock);
                }

                

            }
            catch (Exception)
            {

            }
            return listIPBlock;
        }

        //添加数据(终端停止透传)
        private List<IPBlock> AddIPInfoTodataGrid(byte[] pBuf, int nSlength, IPAddress LocalIPIn )
        {
            // Walks and fails the same way as AddIPInfoTodataGrid_new1, but for 35-byte records,
            // whose MAC, address and CopyNum sit at other offsets.
            List<IPBlock> listIPBlock = new List<IPBlock>();
            try
            {
                for (int j = 0; j < nrecvReadIndex / nSlength; ++j)
                {
                    byte[] buf = new byte[nSlength];
                    Buffer.BlockCopy(pBuf, j * nSlength, buf, 0, nSlength);

                    IPBlock ipBlock = new IPBlock();

                    //mac地址
                    {
                        // The MAC comes from bytes 0 to 5 as 12 hex digits with no separators.
                        StringBuilder strMac = getstringFrombyte(buf, 0, 6);
                        ipBlock.Mac_Address = strMac.ToString();
                    }

                    //子网掩码
                    {
                        StringBuilder strIP = new StringBuilder();
                        // Byte 6 is split into nibbles written in decimal, because appending a
                        // byte writes its decimal value; 0x21 gives 2.1.
                        strIP.Append((byte)((buf[6] & 0xF0) >> 4));
                        strIP.Append(".");
                        strIP.Append((byte)((buf[6] & 0x0F) >> 0));
                        string ssMask = strIP.ToString();
                        ipBlock.CopyNum = ssMask;
                    }

                    //ip地址
                    {
                        StringBuilder strip = new StringBuilder();

                        // Address bytes are read from 16 down to 13, e.g. 100, 1, 168, 192 at
                        // bytes 13-16 give 192.168.1.100.
                        strip.Append( buf[16].ToString());
                        strip.Append(".");
                        strip.Append(buf[15].ToString());
                        strip.Append(".");
                        strip.Append(buf[14].ToString());
                        strip.Append(".");
                        strip.Append(buf[13].ToString());

                        string sip = strip.ToString();
                        ipBlock.IP_Address = sip;
                    }

                    {
                        ipBlock.AimIPPort_Adress = new byte[4];
                        ipBlock.AimIPPort_Adress[0] = buf[7];
                        ipBlock.AimIPPort_Adress[1] = buf[8];
                        ipBlock.AimIPPort_Adress[2] = buf[9];
                        ipBlock.AimIPPort_Adress[3] = buf[10];
                    }

                    {
                        ipBlock.AimPort = new byte[2];
                        ipBlock.AimPort[0] = buf[11];
                        ipBlock.AimPort[1] = buf[12];
                    }


                    {
                        // Byte 18 is high and byte 17 low: 0x05 and 0x00 give hex 500, which is
                        // 1280.
                        byte[] portBytes = new byte[2] { buf[18], buf[17] };
                        StringBuilder strPort = new StringBuilder();
                        strPort.Append(System.Convert.ToString(portBytes[0], 16));
                        strPort.Append(System.Convert.ToString(portBytes[1], 16).PadLeft(2, '0'));

                        string sPort = System.Convert.ToInt32(strPort.ToString(), 16).ToString();
                        ipBlock.Port_Address = sPort;
                    }

                    {
                        ipBlock.netIP = new byte[4];
                        ipBlock.netIP[0] = buf[19];
                        ipBlock.netIP[1] = buf[20];
                        ipBlock.netIP[2] = buf[21];
                        ipBlock.netIP[3] = buf[22];

                        ipBlock.workMode = new byte[1];
                        ipBlock.workMode[0] = buf[23];

                        ipBlock.baud = new byte[3];
                        ipBlock.baud[0] = buf[24];
                        ipBlock.baud[1] = buf[25];
                        ipBlock.baud[2] = buf[26];

                        ipBlock.PortParam = new byte[1];
                        ipBlock.PortParam[0] = buf[27];

                        ipBlock.ID = new byte[3];
                        ipBlock.ID[0] = buf[28];
                        ipBlock.ID[1] = buf[29];
                        ipBlock.ID[2] = buf[30];

                        ipBlock.subIP = new byte[4];
                        ipBlock.subIP[0] = buf[31];
                        ipBlock.subIP[1] = buf[32];
                        ipBlock.subIP[2] = buf[33];
                        ipBlock.subIP[3] = buf[34];

                        ipBlock.IP_Address_Local = LocalIPIn;
                    }

                    listIPBlock.Add(ipBlock);
                }

                

            }
            catch (Exception)
            {

            }
            return listIPBlock;
        }

        

        private void SetText(string text)
        {
            
        }

        // 开始接收 异步
        public void StartReceive()
        {
            // Decoding has its own try, so a failure there cannot stop the re-arm below.
            try
            {
                if(bFindDevice == true)
                {
                    // Replies are sorted by record size, 35 or 36 bytes, using the total collected
                    // so far. For example, 70 bytes gives two 35-byte records. No total from 1 to
                    // 1023 bytes divides by both sizes, because the smallest such total is 1260.
                    if (nBytesTransferred != 0 && nrecvReadIndex % 35 == 0)
                    {
                        List<IPBlock> readValue = AddIPInfoTodataGrid(bufRecvRead, 35, LocalIP );
                        // The second argument tags the source: 0 for discovery records here, 1 for
                        // a parameter read, 2 for a completed IP-only set.
                        delegateRecvfromUDPClient(readValue, 0);
                        nrecvReadIndex = 0;
                        nBytesTransferred = 0;
                    }

                    // Both paths reset the counts once the records are handed on, so each record
                    // is reported once and an empty buffer is not decoded.
                    if (nBytesTransferred != 0 && nrecvReadIndex % 36 == 0)
                    {
                        List<IPBlock> readValue = AddIPInfoTodataGrid_new1(bufRecvRead, 36, LocalIP);
                        delegateRecvfromUDPClient(readValue, 0);
                        nrecvReadIndex = 0;
                        nBytesTransferred = 0;
                    }
                }

                if (breadParm == true)
                {
                    // Fires only when the fill level is exactly 180 or 567. The decoder reads
                    // fixed offsets from the start of the buffer, up to byte 80.
                    if( nrecvReadIndex == 180 || nrecvReadIndex == 567 )
                    {
                        IPBlock readValue = AddIPInfoTodataGrid_new2(bufRecvRead);
                        List<IPBlock> listIP = new List<IPBlock>();
                        listIP.Add(readValue);
                        delegateRecvfromUDPClient(listIP, 1 );
                    }
                }

                if(bSetParam == true)
                {
                    // A set is confirmed only from exactly 16 collected bytes that hold all four
                    // replies getsetResult looks for; a mismatch shows nothing.
                    if( nBytesTransferred != 0 && nrecvReadIndex == 16 )
                    {
                        bool bOK = getsetResult(bufRecvRead, nrecvReadIndex);

                        if( bOK == true )
                        {
                            // ValraVo.bOnlySetNewIP chooses between a localized success message
                            // and a code-2 report carrying an empty list.
                            if (ValraVo.bOnlySetNewIP == false)
                            {
                                MessageBox.Show(ValraVo. resManagerA.GetString("设置成功"));
                            }
                            else
                            {
                                List<IPBlock> listIP = new List<IPBlock>();
                                delegateRecvfromUDPClient(listIP, 2);
                            }
                        }
                    }
                }


            }
            catch 
            {
                
            }

            try
            {
                
                // When ReceiveFromAsync finishes synchronously it raises no Completed event, so
                // the result is processed here. processReceived then calls StartReceive again, so
                // a run of synchronous completions nests these calls.
                if (!my_socket.ReceiveFromAsync(ReceiveSocketArgs))
                {
                    processReceived(ReceiveSocketArgs);
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Joins the bytes into one uppercase hex string without separators and searches it for
        /// four fixed four-byte patterns. Returns true only when all four appear, in any order.
        /// </summary>
        private bool getsetResult(byte[] bufRecvRead, int lengthIn)
        {
            bool ssOK = false;

            int nOK = 0;

            StringBuilder sz = new StringBuilder();
            for( int k = 0; k < lengthIn; ++k )
            {
                sz.Append(System.Convert.ToString(bufRecvRead[k], 16).PadLeft(2, '0').ToUpper());
            }

            string szResult = sz.ToString();
            if (szResult.IndexOf("FF01054B") != -1) ++nOK;
            if (szResult.IndexOf("FF01064B") != -1) ++nOK;
            if (szResult.IndexOf("FF01214B") != -1) ++nOK;
            if (szResult.IndexOf("FF01024B") != -1) ++nOK;

            if (nOK == 4)
                ssOK = true;

            return ssOK;
        }


        // Asynch Send Methods
        /// <summary>
        /// SocketAsynch Event completed to send datagram
        /// </summary>
        private void SendSocketArgs_Completed(object sender, SocketAsyncEventArgs e)
        {
            // Handles sends started by SendAsync or SendFindCommand_old1, and runs on a socket
            // completion thread.
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.SendTo:
                    ProcessSent(e);
                    break;
                default:
                    throw new ArgumentException("The last operation completed on the socket was not a send");
            }
        }

        /// <summary>
        /// Process the sent block.
        /// </summary>
        /// <param name="e"></param>
        private void ProcessSent(SocketAsyncEventArgs e)
        {
            try
            {
                if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success)
                {
                }
            }
            catch (Exception )
            {
            }
        }

        // Listener methods
        /// <summary>
        /// Start to listen the local multicast information
        /// </summary>
        public void Listener()
        {
            // Arms the first receive on the current socket, after running the decode checks once
            // against the present fill level.
            StartReceive();
        }

        /// <summary>
        /// Sending datagram method.
        /// </summary>
        /// <param name="buffer">Datagram to send</param>
        internal void SendAsync(IPAddress LocalIPIn, int nlen, byte[] buffer )
        {
            // Logs the outgoing bytes in the same hex format as received data. This happens before
            // any socket work, so a send that fails later is still logged.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < nlen; ++i)
            {
                string sz = System.Convert.ToString(buffer[i], 16).PadLeft(2, '0').ToUpper();
                sb.Append(sz);
                sb.Append(" ");
            }
            sb.Append("\r\n");
            info.putoutCommInfo_NoTime(sb.ToString());

            try
            {
                // Rebinds to LocalIPIn before every send, so replies arrive on the new socket and
                // the receive on the previous socket ends. When the rebind succeeds,
                // SendSocketArgs is a fresh object, so SetBuffer does not touch the args of an
                // earlier send.
                UDPListen(LocalIPIn);

                SendSocketArgs.SetBuffer(buffer, 0, nlen);
                SendSocketArgs.RemoteEndPoint = m_RemoteEP;
                my_socket.SendToAsync(SendSocketArgs);
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Sends a fixed 40-byte datagram in which byte i is i mod 10. It uses the current socket
        /// without rebinding or logging, so Initialize must already have run.
        /// </summary>
        private void SendFindCommand_old1()
        {
            int nlen = 40;
            byte[] buffer = new byte[nlen];
            buffer[0] = 0;
            buffer[1] = 1;
            buffer[2] = 2;
            buffer[3] = 3;
            buffer[4] = 4;
            buffer[5] = 5;
            buffer[6] = 6;
            buffer[7] = 7;
            buffer[8] = 8;
            buffer[9] = 9;
            buffer[10] = 0;
            buffer[11] = 1;
            buffer[12] = 2;
            buffer[13] = 3;
            buffer[14] = 4;
            buffer[15] = 5;
            buffer[16] = 6;
            buffer[17] = 7;
            buffer[18] = 8;
            buffer[19] = 9;
            buffer[20] = 0;
            buffer[21] = 1;
            buffer[22] = 2;
            buffer[23] = 3;
            buffer[24] = 4;
            buffer[25] = 5;
            buffer[26] = 6;
            buffer[27] = 7;
            buffer[28] = 8;
            buffer[29] = 9;
            buffer[30] = 0;
            buffer[31] = 1;
            buffer[32] = 2;
            buffer[33] = 3;
            buffer[34] = 4;
            buffer[35] = 5;
            buffer[36] = 6;
            buffer[37] = 7;
            buffer[38] = 8;
            buffer[39] = 9;
            SendSocketArgs.SetBuffer(buffer, 0, nlen);
            SendSocketArgs.RemoteEndPoint = m_RemoteEP;
            my_socket.SendToAsync(SendSocketArgs);
        }

        /// <summary>
        /// Sets the address the set path sends from and starts the timer; while bSetParam is set,
        /// each tick sends the next slice of bufCmd. nIndex_Com is not reset here, so slicing
        /// continues from its current value.
        /// </summary>
        internal void SetNewIP(IPAddress iPAddressLocalIn)
        {
            LocalIP = iPAddressLocalIn;
            dTimerFind.Start();
        }
    }
}

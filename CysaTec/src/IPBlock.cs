/*
 * Declares three callback delegate types (one taking a list of IPBlock and an int, one a string
 * dictionary and an int, one with no arguments) and the two records that hold a network module's
 * settings. The binary protocol's record keeps raw byte arrays; the JSON protocol's is a struct of
 * strings.
 */
using System.Collections.Generic;
using System.Net;

namespace CysaTec
{
    internal delegate void DelegateRecvfromUDPClient(List<IPBlock> list_ipBlock, int ntype);
    internal delegate void DelegateRecvfromUDPClientMJ(Dictionary<string, string> dicRecv, int ntype);
    internal delegate void DelegateFindAll();

    /// <summary>第一种协议（UDP 1501 → 1500）里一个网口模块的参数，由查找与读参数的应答解出。</summary>
    internal class IPBlock
    {
        internal string IP_Address;             // 模块IP
        /// <summary>
        /// Class_dll passes this address to the server's send calls for reading parameters and
        /// setting the IP.
        /// </summary>
        internal IPAddress IP_Address_Local;    // 收到应答的本机IP
        internal string Port_Address;           // 模块端口
        /// <summary>
        /// getCommand turns this into the six MAC bytes of every command; it must be six two-digit
        /// hex pairs, with optional spaces between them.
        /// </summary>
        internal string Mac_Address;
        internal string CopyNum;
        internal byte[] AimIPPort_Adress;
        internal byte[] AimPort;
        /// <summary>
        /// setIP_new1 copies the first 4 bytes of netIP and of subIP into command 21, so both
        /// arrays must hold at least 4 bytes. A new IPBlock has every field null until a reply
        /// fills it.
        /// </summary>
        internal byte[] netIP;
        internal byte[] workMode;
        internal byte[] baud;
        internal byte[] PortParam;
        internal byte[] ID;
        internal byte[] subIP;
    }

    /// <summary>第二种协议（JSON, UDP 5003 → 5002）里网口模块的配置，各项都是文本。</summary>
    internal struct _stuGridMJ
    {
        /// <summary>
        /// As a struct, a _stuGridMJ is copied on assignment, so changing a copy leaves the
        /// original as it was; a default instance has every field null.
        /// </summary>
        internal string Command;
        internal string Ver;
        internal string DevID;
        internal string MACAddr;
        internal string DevType;
        internal string HardVer;
        internal string SoftVer;
        internal string DHCP;
        internal string LocalIP;
        internal string LocalPort;
        internal string NetMask;
        internal string Gateway;
        internal string DNS;
        internal string RemoteHost;
        internal string RemotePort;
        internal string Baud;
        internal string DataBit;
        internal string StopBit;
        internal string Parity;
        internal string Flowctrl;
        internal string ByteTimeout;
        internal string NetHeartBitEnable;
        internal string NetHeartBit;
        internal string NetHeartBitCycle;
        internal string SerialHeartBitEnable;
        internal string SerialHeartBit;
        internal string SerialHeartBitCycle;
        internal string NetIdleReboot;
        internal string SerialIdleReboot;
        internal string WorkMode;
        internal string ClientNO;
        internal string RespTimeout;
        internal string mylocalIP;              // 收到应答的本机IP
    }
}

/*
 * Builds the first protocol's binary commands and hands them to one shared UDP server, which does
 * the sending. Each call first sets the server's three mode flags and clears its counters through
 * setMode, so the replies that follow are handled in the matching mode. ReadParm stores a single
 * command in bufCmd, while setIP_new1 joins four commands into one bufCmd and records their
 * boundaries in list_nIndex. getCommand frames every command from the module's MAC and a checksum.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace CysaTec
{
    /// <summary>
    /// 第一种协议的命令：FF, n, 命令, 模块MAC(6), 数据, 校验。n 为命令、MAC 与数据的字节数，
    /// 校验为从 n 到数据末尾之和的低字节（查找命令 FF 01 01 02 同此，只是没有 MAC）。
    /// </summary>
    internal class Class_dll
    {
        /// <summary>
        /// One server instance for all calls; its flags, counters and buffers are the state that
        /// setMode and the command methods overwrite.
        /// </summary>
        internal Class_UDPServer cls_UDPServer = new Class_UDPServer(0);

        /// <summary>只开一种模式并清零计数。</summary>
        private void setMode(bool bFind, bool bRead, bool bSet)
        {
            cls_UDPServer.bFindDevice = bFind;
            cls_UDPServer.breadParm = bRead;
            cls_UDPServer.bSetParam = bSet;
            // The counters are cleared together with the flags, so each request starts counting
            // from zero.
            cls_UDPServer.nrecvReadIndex = 0;
            cls_UDPServer.nBytesTransferred = 0;
            cls_UDPServer.nIndex_Com = 0;
        }

        internal void FindAllClient()
        {
            setMode(true, false, false);
            cls_UDPServer.FindAllClient();
        }

        internal void UDPUnConnect()
        {
            cls_UDPServer.UDPUnListen();
        }

        internal List<string> getHostAllIP()
        {
            return cls_UDPServer.getHostAllIP();
        }

        /// <summary>读模块参数（命令 03），模块以 180 字节的参数块应答。</summary>
        internal void ReadParm(IPBlock ipBlock)
        {
            // Read carries no data, so the frame is FF 07 03, then the MAC (6 bytes), then the
            // checksum: 10 bytes.
            byte[] cmd = getCommand(0x03, ipBlock, new byte[0]);
            setMode(false, true, false);
            cls_UDPServer.bufCmd = cmd;
            cls_UDPServer.SendAsync(ipBlock.IP_Address_Local, cmd.Length, cmd);
        }

        /// <summary>
        /// 设置模块的新 IP 与端口：05 新IP（低字节在前），06 新端口（低字节在前），
        /// 21 模块原来的 netIP 与 subIP，02 保存并重启；四条命令放在一个 bufCmd 里，
        /// list_nIndex 为各条的起点和结尾，由定时器逐条发出。
        /// </summary>
        internal void setIP_new1(IPAddress newIP, UInt16 nPort, IPBlock ipBlock)
        {
            byte[] ip = newIP.GetAddressBytes();
            Array.Reverse(ip);
            byte[] subIPs = new byte[8];
            // BlockCopy throws if netIP or subIP is null or shorter than 4 bytes.
            Buffer.BlockCopy(ipBlock.netIP, 0, subIPs, 0, 4);
            Buffer.BlockCopy(ipBlock.subIP, 0, subIPs, 4, 4);
            // Port 1500 (0x05DC) goes out as DC 05. The frames are 14, 12, 18 and 10 bytes long
            // for 4, 2, 8 and 0 data bytes.
            byte[][] cmds =
            {
                getCommand(0x05, ipBlock, ip),
                getCommand(0x06, ipBlock, new byte[] { (byte)(nPort & 0xFF), (byte)(nPort >> 8) }),
                getCommand(0x21, ipBlock, subIPs),
                getCommand(0x02, ipBlock, new byte[0]),
            };

            setMode(false, false, true);
            List<byte> buf = new List<byte>();
            cls_UDPServer.list_nIndex.Clear();
            foreach (byte[] cmd in cmds)
            {
                // Each command's start offset is recorded, and the total is added after the loop;
                // with the lengths above, list_nIndex becomes 0, 14, 26, 44, 54.
                cls_UDPServer.list_nIndex.Add(buf.Count);
                buf.AddRange(cmd);
            }
            cls_UDPServer.list_nIndex.Add(buf.Count);
            cls_UDPServer.bufCmd = buf.ToArray();
            cls_UDPServer.SetNewIP(ipBlock.IP_Address_Local);
        }

        /// <summary>
        /// Mac_Address must hold 12 hex digits once spaces are removed. Fewer digits make Substring
        /// throw, and non-hex digits make Convert.ToByte throw FormatException.
        /// </summary>
        private static byte[] getCommand(byte cmd, IPBlock ipBlock, byte[] data)
        {
            string mac = ipBlock.Mac_Address.Replace(" ", "");
            byte[] buf = new byte[3 + 6 + data.Length + 1];
            buf[0] = 0xFF;
            buf[1] = (byte)(1 + 6 + data.Length);
            buf[2] = cmd;
            for (int i = 0; i < 6; i++)
            {
                buf[3 + i] = Convert.ToByte(mac.Substring(i * 2, 2), 16);
            }
            Buffer.BlockCopy(data, 0, buf, 9, data.Length);
            int sum = 0;
            // The sum runs from the length byte through the data and skips the FF header and the
            // checksum slot. For example, n 7 plus command 03 plus MAC bytes summing to 0x100
            // gives 0x10A, so the checksum byte is 0A.
            for (int i = 1; i < buf.Length - 1; i++)
            {
                sum += buf[i];
            }
            buf[buf.Length - 1] = (byte)(sum & 0xFF);
            return buf;
        }
    }
}

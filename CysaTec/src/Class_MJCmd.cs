/*
 * Builds and parses the JSON-style text exchanged with a device over UDP. findcmd returns a fixed
 * query command, and setcmd turns a _stuGridMJ record into a config command, storing its byte
 * length in bufLength for the sender. GetRecvInfo splits a received reply into name/value pairs by
 * plain text splitting rather than a JSON parser, and adds the local interface address under
 * "mylocalIP". getParmFromlist then copies those pairs into a _stuGridMJ record, so it needs a
 * dictionary built from a complete reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CysaTec
{
    class Class_MJCmd
    {
        /// <summary>
        /// Returns the query command as bytes in Encoding.Default. The text is plain ASCII, so it
        /// takes one byte per char, 21 bytes in all; SetFindCmd sends that many.
        /// </summary>
        internal Byte[] findcmd()
        {
            //{"Command": "config"}
            String cmdStr = "{\"Command\": \"config\"}";
            Byte[] bufCmd = Encoding.Default.GetBytes(cmdStr);
            return bufCmd;
        }

    /// <summary>
    /// Decodes the whole buffer as ASCII and strips trailing NUL bytes. It then splits the text on
    /// commas, splits each pair on its colon and removes every double quote. Whitespace is not
    /// trimmed, so names match getParmFromlist's keys only when the reply has no spaces around
    /// them. For example {"Baud":"9600","DHCP":"true"} gives Baud → 9600 and DHCP → true.
    /// </summary>
    internal Dictionary<string, string> GetRecvInfo(byte[] bufRecvRead, int nrecvReadIndex,System.Net.IPAddress localIPin)
        {
            Dictionary<string, string> mydic = new Dictionary<string, string>();
            var result = Encoding.ASCII.GetString(bufRecvRead).TrimEnd('\0');
            // The reply must start with '{' and have '}' at position nrecvReadIndex - 1, the last
            // byte received; otherwise an empty dictionary comes back. ASCII decoding maps one
            // byte to one char, so the byte count works as a char index.
            if (result[0] != '{' || result[nrecvReadIndex - 1] != '}')
            {
                return mydic;
            }
            // Drops the outer braces before splitting into pairs.
            var body = result.Substring(1, result.Length - 2);
            string[] pairs = body.Split(',');
            for (int i = 0; i < pairs.Length; i++)
            {
                // A pair with no colon makes parm[1] throw, and a repeated name makes Add throw.
                // Both are caught, so that pair is skipped and the first value for a name is kept.
                try
                {
                    string[] parm = pairs[i].Split(':');
                    string parmName = parm[0].Replace("\"", string.Empty);
                    string parmValue = parm[1].Replace("\"", string.Empty);
                    mydic.Add(parmName, parmValue);
                }
                catch (Exception ex)
                {
                }
            }
            // Tags the result with the address the socket was bound to when the reply arrived.
            // SetParm later reads it back to pick the sending interface.
            string key = "mylocalIP";
            string value = localIPin.ToString();
            mydic.Add(key, value);
            return mydic;
        }

        /// <summary>
        /// Copies named entries into a new record. The dictionary indexer throws
        /// KeyNotFoundException if any of these names is absent. A reply missing a field, or a
        /// dictionary without the mylocalIP entry GetRecvInfo adds, therefore fails here instead of
        /// giving a partial record.
        /// </summary>
        internal _stuGridMJ getParmFromlist(Dictionary<string,string> dictionary)
        {
            _stuGridMJ stuTemp = new _stuGridMJ()
            {
                DevID = dictionary["DevID"],
                MACAddr = dictionary["MACAddr"],
                DevType = dictionary["DevType"],
                HardVer = dictionary["HardVer"],
                SoftVer = dictionary["SoftVer"],
                DHCP = dictionary["DHCP"],
                LocalIP = dictionary["LocalIP"],
                LocalPort = dictionary["LocalPort"],
                NetMask = dictionary["NetMask"],
                Gateway = dictionary["Gateway"],
                DNS = dictionary["DNS"],
                RemoteHost = dictionary["RemoteHost"],
                RemotePort = dictionary["RemotePort"],
                Baud = dictionary["Baud"],
                DataBit = dictionary["DataBit"],
                StopBit = dictionary["StopBit"],
                Parity = dictionary["Parity"],
                Flowctrl = dictionary["Flowctrl"],
                ByteTimeout = dictionary["ByteTimeout"],
                NetHeartBitEnable = dictionary["NetHeartBitEnable"],
                NetHeartBit = dictionary["NetHeartBit"],
                NetHeartBitCycle = dictionary["NetHeartBitCycle"],
                SerialHeartBitEnable = dictionary["SerialHeartBitEnable"],
                SerialHeartBit = dictionary["SerialHeartBit"],
                SerialHeartBitCycle = dictionary["SerialHeartBitCycle"],
                NetIdleReboot = dictionary["NetIdleReboot"],
                SerialIdleReboot = dictionary["SerialIdleReboot"],
                WorkMode = dictionary["WorkMode"],
                ClientNO = dictionary["ClientNO"],
                RespTimeout = dictionary["RespTimeout"],
                mylocalIP = dictionary["mylocalIP"]
            };
            return stuTemp;
        }
        /// <summary>
        /// setcmd updates this with the length of the last built command, and SetParm reads it as
        /// the send length. It counts bytes in Encoding.Default.
        /// </summary>
        internal int bufLength = 100;
        /// <summary>
        /// Writes the fields in a fixed order as one line of JSON-like text, with Command and Ver
        /// first and ClientNO closing the object. Text fields such as DevID, LocalIP and Parity are
        /// quoted. Numeric fields such as LocalPort, Baud and ClientNO are inserted bare, so they
        /// must already hold digits. Values go in as they stand, with no escaping. HardVer,
        /// SoftVer, NetHeartBit and RespTimeout are among the fields not written.
        /// </summary>
        internal Byte[] setcmd(_stuGridMJ stuTemp)
        {
            String cmdStr = "";
            StringBuilder bufSBuild = new StringBuilder();
            bufSBuild.Append("{");
            bufSBuild.Append("\"Command\": \"config\", ");
            bufSBuild.Append("\"Ver\": 4, ");
            bufSBuild.Append("\"DevID\": ");
            cmdStr = string.Format("\"{0}\", ",stuTemp.DevID);
            bufSBuild.Append(cmdStr);
            bufSBuild.Append("\"MACAddr\": ");
            cmdStr = string.Format("\"{0}\", ", stuTemp.MACAddr);
            bufSBuild.Append(cmdStr);
            //工作模式
            bufSBuild.Append("\"WorkMode\": ");
            cmdStr = string.Format("\"{0}\", ", stuTemp.WorkMode);
            bufSBuild.Append(cmdStr);
            //获取IP
            bufSBuild.Append("\"DHCP\": ");
            // bool.Parse accepts "true" or "false" in any letter case and throws FormatException
            // on other text. ToLower then turns "True, " into "true, ", a JSON boolean.
            cmdStr = string.Format("{0}, ", bool.Parse(stuTemp.DHCP)).ToLower();
            bufSBuild.Append(cmdStr);
            //IP地址
            bufSBuild.Append("\"LocalIP\": ");
            cmdStr = string.Format("\"{0}\", ", stuTemp.LocalIP);
            bufSBuild.Append(cmdStr);
            //网关
            bufSBuild.Append("\"Gateway\": ");
            cmdStr = string.Format("\"{0}\", ", stuTemp.Gateway);
            bufSBuild.Append(cmdStr);
            //子网掩码
            bufSBuild.Append("\"NetMask\": ");
            cmdStr = string.Format("\"{0}\", ", stuTemp.NetMask);
            bufSBuild.Append(cmdStr);
            //本地端口
            bufSBuild.Append("\"LocalPort\": ");
            cmdStr = string.Format("{0}, ", stuTemp.LocalPort);
            bufSBuild.Append(cmdStr);
            //dns
            bufSBuild.Append("\"DNS\": ");
            cmdStr = string.Format("\"{0}\", ", stuTemp.DNS);
            bufSBuild.Append(cmdStr);
            //远程IP
            bufSBuild.Append("\"RemoteHost\": ");
            cmdStr = string.Format("\"{0}\", ", stuTemp.RemoteHost);
            bufSBuild.Append(cmdStr);
            //远程端口
            bufSBuild.Append("\"RemotePort\": ");
            cmdStr = string.Format("{0}, ", stuTemp.RemotePort);
            bufSBuild.Append(cmdStr);
            //波特率
            bufSBuild.Append("\"Baud\": ");
            cmdStr = string.Format("{0}, ", stuTemp.Baud);
            bufSBuild.Append(cmdStr);
            //数据位
            bufSBuild.Append("\"DataBit\": ");
            cmdStr = string.Format("{0}, ", stuTemp.DataBit);
            bufSBuild.Append(cmdStr);
            //停止位
            bufSBuild.Append("\"StopBit\": ");
            cmdStr = string.Format("{0}, ", stuTemp.StopBit);
            bufSBuild.Append(cmdStr);
            //校验位
            bufSBuild.Append("\"Parity\": ");
            cmdStr = string.Format("\"{0}\", ", stuTemp.Parity);
            bufSBuild.Append(cmdStr);
            //流控
            bufSBuild.Append("\"Flowctrl\": ");
            cmdStr = string.Format("\"{0}\", ", stuTemp.Flowctrl);
            bufSBuild.Append(cmdStr);
            bufSBuild.Append("\"ByteTimeout\": ");
            cmdStr = string.Format("{0}, ", stuTemp.ByteTimeout);
            bufSBuild.Append(cmdStr);
            bufSBuild.Append("\"SerialHeartBitEnable\": ");
            cmdStr = string.Format("{0}, ", stuTemp.SerialHeartBitEnable);
            bufSBuild.Append(cmdStr);
            bufSBuild.Append("\"SerialIdleReboot\": ");
            cmdStr = string.Format("{0}, ", stuTemp.SerialIdleReboot);
            bufSBuild.Append(cmdStr);
            bufSBuild.Append("\"NetIdleReboot\": ");
            cmdStr = string.Format("{0}, ", stuTemp.NetIdleReboot);
            bufSBuild.Append(cmdStr);
            bufSBuild.Append("\"ClientNO\": ");
            // The closing brace is appended together with the last value, so no comma follows it.
            cmdStr = string.Format("{0}{1}", stuTemp.ClientNO,"}");
            bufSBuild.Append(cmdStr);

            var strConfig = bufSBuild.ToString();
            // The length sent is the byte count in Encoding.Default, so non-ASCII text, which
            // takes several bytes a char, is sent whole.
            bufLength = Encoding.Default.GetByteCount(strConfig);
            Byte[] bufCmd = Encoding.Default.GetBytes(strConfig);
            return bufCmd;
        }
    }
}

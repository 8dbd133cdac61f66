/*
 * Builds the version and serial-number requests as hex text and parses their replies. Both
 * directions go through UtilConverter: text becomes hex, the check is computed over the hex of
 * label plus text, and a reply counts only if its two check characters, turned into hex, equal
 * that value. getRecvInfo fills the caller's _stuReturnRes, which must be made with the int
 * constructor; otherwise list_oContent is null and Add throws.
 */
using System.Collections.Generic;
using DigltalPower_Dll_space;

namespace SNDevice_DLL_Space
{
    /// <summary>读到的是哪一种应答。</summary>
    public enum eRead_DeviceSN
    {
        _NoRead,        // 没有认出的应答
        _DeviceVersion, // 固件版本（07）
        _AllSN,         // 序列号（08）
    }

    /// <summary>一条应答的解析结果：种类与内容。</summary>
    public struct _stuReturnRes
    {
        public eRead_DeviceSN eRead;
        public List<object> list_oContent;

        public _stuReturnRes(int nCapacity)
        {
            eRead = eRead_DeviceSN._NoRead;
            list_oContent = new List<object>(nCapacity);
        }
    }

    /// <summary>
    /// 固件版本与序列号：请求帧为 "$" 标签 "*" 校验 CR LF；应答为 "$" 标签 文本 "*" 校验 CR LF，
    /// 校验覆盖标签与文本。帧都是 ASCII 字符的十六进制文本，与其他命令相同。
    /// </summary>
    public class SNDevice_DLL
    {
        public string getDeviceVersion()
        {
            return getRequest("07");
        }

        public string getSN()
        {
            return getRequest("08");
        }

        private static string getRequest(string strLabel)
        {
            string start, label, end, checkStr;
            UtilConverter.ASCITOHex("$", out start);
            UtilConverter.ASCITOHex(strLabel, out label);
            UtilConverter.ASCITOHex("*", out end);
            UtilConverter.GetCheckNum(label, out checkStr);
            return start + label + end + checkStr + "0D0A";
        }

        /// <summary>
        /// 认出版本（07）或序列号（08）的应答时，填 eRead 并把文本放进 list_oContent[0]；
        /// 其他应答不改 stuReturn。
        /// </summary>
        public void getRecvInfo(ref string strrecvData, ref _stuReturnRes stuReturn)
        {
            string strAscii;
            UtilConverter.HexToASCII(ref strrecvData, out strAscii);
            int nEnd = strAscii.LastIndexOf('*');
            // A reply needs "$" first, the last "*" at index 3 or later, and two characters after
            // it. "$07V1*xx" gives nEnd 5, label "07" and text "V1".
            if (!strAscii.StartsWith("$") || nEnd < 3 || strAscii.Length < nEnd + 3)
            {
                return;
            }
            string strLabel = strAscii.Substring(1, 2);
            string strText = strAscii.Substring(3, nEnd - 3);

            string strHex, strCheck, strCheckRecv;
            UtilConverter.ASCITOHex(strLabel + strText, out strHex);
            UtilConverter.GetCheckNum(strHex, out strCheck);
            UtilConverter.ASCITOHex(strAscii.Substring(nEnd + 1, 2), out strCheckRecv);
            if (strCheck != strCheckRecv)
            {
                return;
            }
            if (strLabel == "07")
            {
                stuReturn.eRead = eRead_DeviceSN._DeviceVersion;
            }
            else if (strLabel == "08")
            {
                stuReturn.eRead = eRead_DeviceSN._AllSN;
            }
            else
            {
                return;
            }
            // Add appends, so a stuReturn passed in again keeps earlier entries ahead of the new
            // text.
            stuReturn.list_oContent.Add(strText);
        }
    }
}

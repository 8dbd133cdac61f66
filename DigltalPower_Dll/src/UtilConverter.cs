/*
 * Converts between the text forms used by the frame builders (numbers as hex digits, ASCII text as
 * two hex digits per byte, and back) and computes the frame checksum. Most methods signal failure
 * with a marker value instead of throwing. IntToHex returns "error", ASCITOHex and GetCheckNum
 * leave an empty string, HexToASCII gives "", and HexStringToInt gives -1. The binary and
 * byte-array converters, DivisonStr and the int.Parse calls let exceptions through.
 */
using System;
using System.Text;
using System.Linq;

namespace DigltalPower_Dll_space
{
    internal class UtilConverter
    {
        /// <summary>
        /// 
        ///Int数值转16进制字符串
        /// </summary>
        /// <param name="value"></param>
        /// <param name="length"></param>
        public static string IntToHex(string value, int length)
        {
            try
            {
                // Convert.ToInt32 treats null as 0. A negative value formats as eight hex digits,
                // e.g. -1 -> "FFFFFFFF".
                int nValue = System.Convert.ToInt32(value);
                string strHex = string.Format("{0:X}", nValue);
                int len = strHex.Length;
                // Pads with leading zeros up to length but never truncates: IntToHex("255", 4)
                // gives "00FF" and IntToHex("70000", 4) gives "11170".
                if (strHex.Length < length)
                {
                    for (int i = 0; i < (length - len); i++)
                    {
                        strHex = "0" + strHex;
                    }
                }
                return strHex;
            }
            catch (Exception)
            {
                // Reached for non-numeric text or a value outside the int range.
                return "error";
            }
        }

        /// <summary>
        /// 
        /// ASCI字符串转16进制字符串
        /// </summary>
        /// <param name="valueASC"></param>
        /// <param name="HexString"></param>
        public static void ASCITOHex(string valueASC, out string HexString)
        {
            HexString = "";
            try  
            {
                // Encoding.Default gives one byte per ASCII character; other characters can take
                // more bytes, depending on the platform's default encoding.
                byte[] bytes = System.Text.Encoding.Default.GetBytes(valueASC);

                StringBuilder sb = new StringBuilder();
                foreach (var item in bytes)
                {
                    // Lowercase, two digits a byte, e.g. "\n" -> "0a".
                    sb.Append(item.ToString("x2"));
                }
                // On an exception, such as null input, HexString stays empty.
                HexString = sb.ToString().Trim();
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// 
        /// strings转成10进制字符
        /// </summary>
        /// <param name="ASCIIStr"></param>
        /// <param name="intValue"></param>
        public static void ASCII2Int(string ASCIIStr, out int intValue)
        {
            // The text is hex-encoded and then decoded back before int.Parse, so "123" -> "313233"
            // -> "123" -> 123. Empty text gives -1, and non-digit text makes int.Parse throw.
            intValue = -1;
            string strHex = "";
            ASCITOHex(ASCIIStr, out strHex);
            if (strHex != "")
            {
                intValue = HexStringToInt(strHex);//把值给intvalue输出去
            }

        }

        /// <summary>
        /// 
        /// 截取传入口的字符串
        /// </summary>
        /// <param name="strData"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static string DivisonStr(string strData, int start, int end)
        {
            // A range past the end of strData throws ArgumentOutOfRangeException.
            string strInfo = strData.Substring(start, end);//从指定位置开始截取指定长度
            return strInfo;
        }

        /// <summary>
        /// 
        /// Hex字符串转10数值
        /// 用于16进制的计算
        /// </summary>
        /// <param name="hexString"></param>
        public static int HexStringToInt(string hexString)
        {

            // Decodes the hex to characters and parses them as decimal, e.g. "3132" -> "12" -> 12;
            // hex that does not decode gives -1.
            string str = "";
            HexToASCII(ref hexString, out str);
            if (str != "")
            {
                return int.Parse(str);//精确到int型
            }
            return -1;

        }

        /// <summary>
        /// 
        ///计算异或校验和
        /// </summary>
        /// <param name="checkNum"></param>
        /// <param name="check"></param>
        public static void GetCheckNum(string checkNum, out string check)
        {
            check = "";
            try
            {
                string strAscii = "";//计算累差和
                // The body hex is decoded to characters and XORed together. HexToASCII drops NUL
                // characters, which leave an XOR unchanged. Each character comes from one byte, so
                // iSum stays within 0–255.
                HexToASCII(ref checkNum, out strAscii);
                int iSum = 0;

                for (int i = 0; i < strAscii.Length; i++)
                {
                    char tmp_Char = strAscii[i];
                    iSum ^= tmp_Char;
                }

                string strCheck = "";
                // IntToHex reparses the decimal text, so the leading "0" does not matter. For
                // example, iSum 58 gives "58" -> "3A" -> check "3341"; the result is four hex
                // characters.
                if (iSum < 10)
                {
                    strCheck = "0" + iSum;
                }
                else
                {
                    strCheck = iSum + "";
                }

                string strHex = IntToHex(strCheck, 2);
                ASCITOHex(strHex, out check);
            }
            catch (Exception)
            {
                check = "";
            }
        }


        /// <summary>
        /// 
        /// 16进制转acii码
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ASCII"></param>
        public static void HexToASCII(ref string str, out string ASCII)
        {


            try
            {
                string strAscii = "";
                // Each pair of hex digits becomes one character, e.g. "3031" -> "01". An odd
                // length or a non-hex pair throws, and the result is "".
                for (int k = 0; k < str.Length; k = k + 2)
                {
                    string strHex = str.Substring(k, 2);
                    string data = ((char)int.Parse(strHex, System.Globalization.NumberStyles.HexNumber)).ToString();
                    strAscii = strAscii + data;
                }
                ASCII = strAscii.Replace("\0", "");
            }

            catch (Exception)
            {
                ASCII = "";
            }


        }

        /// <summary>
        /// int转ASCII字符
        /// </summary>
        /// <param name="value"></param>
        /// <param name="str"></param>
        public static void Int2ASCII(int value, out string str)
        {
            // A plain cast, e.g. 65 -> "A".
            str = "";
            char a = (char)value;
            str = a.ToString();
        }

        //字符串转16进制字节数组
        public static byte[] strToHexByte(string hexString)
        {

            // Upper- and lowercase digits both parse; a pair that is not hex makes Convert.ToByte
            // throw.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0) hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;

        }

        /// <summary>
        /// 二进制转为16进制
        /// </summary>
        /// <param name="BinaryString"></param>
        /// <param name="HexString"></param>
        public static void Binary2HexString(string BinaryString, out string HexString)
        {
            HexString = "";
            // Lowercase and unpadded, e.g. "1010" -> "a"; for the same text, Binary2Int gives 10.
            HexString = string.Format("{0:x}", System.Convert.ToInt32(BinaryString, 2));
        }

        //二进制转int型

        /// <summary>
        /// 二进制转10进制
        /// </summary>
        /// <param name="BinaryString"></param>
        /// <param name="intValue"></param>
        public static void Binary2Int(string BinaryString, out int intValue)
        {
            intValue = -1;
            intValue = System.Convert.ToInt32(BinaryString, 2);

        }

        /// <summary>
        /// 
        /// string转ASCII码
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ASCII"></param>
        public static void String2ASCII(string str, out string ASCII)
        {
            ASCII = "";
            string AsciiCode = "";
            string AsciiResult = "";
            for (int i = 0; i < str.Length; i++)
            {
                ASCITOHex(str[i].ToString(), out AsciiCode);
                AsciiResult += AsciiCode;
            }
            // Pads on the left with "30" ('0') up to eight hex characters, e.g. "12" -> "3132" ->
            // "30303132". Longer results are left as they are.
            int lenNum = (8 - AsciiResult.Length) / 2;
            for (int i = 0; i < lenNum; i++)
            {
                AsciiResult = "30" + AsciiResult;
            }
            ASCII = AsciiResult;

        }
    }
}

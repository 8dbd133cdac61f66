/*
 * Text conversions used to build and read protocol frames. They cover decimal text to hex digits,
 * characters to the hex of their bytes and back, and the XOR checksum that every frame carries.
 */
using System;
using System.Linq;
using System.Text;

namespace 数字电源控制系统_Dll_space
{
    class UtilConverter
    {
        //整型转16进制(10-16,8位)
        public static string IntToHex(string value, int length)
        {
            // Parses value as decimal and writes it in uppercase hex, left-padded with zeros to
            // length and never cut. ("10",4) gives "000A" and ("300",2) gives "12C". Null text
            // counts as 0; text that is non-numeric or out of int range returns "error".
            try
            {
                int Rtn = Convert.ToInt32(value);
                string strRtn = string.Format("{0:X}", Rtn);
                int len = strRtn.Length;
                if (strRtn.Length < length)
                {
                    for (int i = 0; i < (length - len); i++)
                    {
                        strRtn = "0" + strRtn;
                    }
                }
                return strRtn;
            }
            catch (Exception )
            {
                return "error";
            }
        }

        //ASCII码转换为Hex   
        public static void ASCITOHex(string valueASC, out string HexString)
        {
            // Each byte of valueASC in Encoding.Default becomes two lowercase hex digits, e.g.
            // "A5" gives "4135". Any exception, such as a null string, leaves the result empty.
            HexString = "";
            try
            {
                System.Text.Encoding enc = System.Text.Encoding.Default;
                byte[] byteArray = enc.GetBytes(valueASC);
                var hexString = new StringBuilder();
                foreach (var b in byteArray)
                {
                    hexString.Append(b.ToString("x2"));
                }
                HexString = hexString.ToString().Trim();
            }
            catch (Exception)
            {
            }

        }

        /*ASCII转16进制数*/
        public static void ASCII2Int(string ASCIIStr, out int intValue)
        {
            // Encodes the text and then decodes it back, so the net effect is a decimal parse:
            // "12" gives 12. Empty text gives -1, and non-numeric text makes Int32.Parse throw to
            // the caller.
            intValue = -1;
            string HexStr = "";
            UtilConverter.ASCITOHex(ASCIIStr, out HexStr);
            if (HexStr != "")
            {
                intValue = UtilConverter.HexStringToInt(HexStr);
            }
        }

        public static string DivisonStr(string strData, int start, int end)
        {
            // The second argument is a length, not an end index: ("ABCDEF", 2, 3) gives "CDE".
            string strDiv = strData.Substring(start, end);
            return strDiv;
        }

        //十六进制字符串转换为10进制
        public static int HexStringToInt(string hexString)
        {
            // Decodes the pairs as characters and parses those as decimal, so "3235" gives 25, not
            // 0x3235. Empty decoded text gives -1.
            string RtnString = "";
            HexToASCII(ref hexString, out RtnString);
            if (RtnString != "")
            {
                int intValue = Int32.Parse(RtnString);
                return intValue;
            }
            return -1;
        }

        //校验位计算计算,要将十六进制校验字符串转换为ASCII码，然后异或，
        //然后10进制转换为16进制，再将16进制转换为ASCII
        public static void GetCheckNum(string checkNum, out string check)
        {
            // For the heartbeat, "303235353535" decodes to "025555". XOR
            // 0x30^0x32^0x35^0x35^0x35^0x35 gives 2, which becomes "02", hex "02", sent as 3032. A
            // result of 65 would become hex "41" and be sent as 3431.
            check = "";
            try
            {
                string strTemp = "";
                HexToASCII(ref checkNum, out strTemp);
                int chaResult = 0;
                foreach (char ch in strTemp)
                {
                    chaResult ^= ch; //异或校验
                }
                string strCheck = "";
                if (chaResult < 10)
                {
                    strCheck = "0" + chaResult;
                }
                else
                {
                    strCheck = "" + chaResult;
                }
                string strHex = UtilConverter.IntToHex(strCheck, 2);
                
                UtilConverter.ASCITOHex(strHex, out check);
            }
            catch (Exception)
            {
                check = "";
            }
        }
        //十六机转Ascil
        public static void HexToASCII(ref string str, out string ASCII)
        {
            // Each pair of hex digits becomes one character, and NUL characters are removed. An
            // odd length or a pair that is not hex gives an empty result; str itself is not
            // changed.
            try
            {
                string temp = "";
                for (int i = 0; i < str.Length; i += 2)
                {
                    string strHex = str.Substring(i, 2);
                    string strASCII = ((char)int.Parse(strHex, System.Globalization.NumberStyles.HexNumber)).ToString();
                    temp += strASCII;
                }
                ASCII = temp.Replace("\0", "");
            }
            catch (Exception)
            {
                ASCII = "";
            }
        }
        //int转换为ASCII码
        public static void Int2ASCII(int value, out string str)
        {
            str = "";
            // For example, 65 gives "A".
            char _ch = (char)(value);
            str =  _ch + "";
        }
        //因为是从ComboBox中返回的字符串，所以HexString格式为：07 c0 
        public static byte[] strToHexByte(string hexString)
        {
            // Spaces are removed first, so "07 c0" gives {0x07, 0xC0}.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
        //二进制转换为16进制
        public static void Binary2HexString(string BinaryString, out string HexString)
        {
            HexString = "";
            // For example, "1010" gives "a"; text that is not binary throws.
            HexString = string.Format("{0:x}", Convert.ToInt32(BinaryString, 2));
        }
        //二进制转换为int
        public static void Binary2Int(string BinaryString, out int intValue)
        {
            intValue = -1;
            // For example, "1010" gives 10.
            intValue = Convert.ToInt32(BinaryString, 2);
        }

        public static void String2ASCII(string str, out string ASCII)
        {
            ASCII = "";
            string strTemp;
            string val = "";
            // Each character is encoded as the hex of its bytes. Then "30", the code of '0', is
            // prepended until there are at least eight digits: "12" gives "3132" and then
            // "30303132".
            for (int i = 0; i < str.Length; i++)
            {
                char _ch = str[i];
                UtilConverter.ASCITOHex("" + _ch, out strTemp);
                val += strTemp;
            }
            int padCount = (8 - val.Length) / 2;
            for (int i=0;i<padCount;i++)
            {
                val = "30" + val;
            }
            ASCII = val;
        }

    }
}

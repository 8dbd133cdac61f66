/*
 * Builds command frames for the power unit as hex text, two hex digits per byte. Each method that
 * builds a frame hex-encodes its ASCII fields with UtilConverter.ASCITOHex and lays them out in
 * this order: '$' (24), the body, '*' (2a), a two-character XOR checksum of the body from
 * UtilConverter.GetCheckNum, and CR LF (0D0A). The instance builders read channel settings from
 * the public fields, so callers set CHNum, Bright and the others before building. The static
 * ToOrderRead takes its channel as a parameter instead. The results are in the form that
 * PowerTcpClient.sendData and SerialPortUtils.SendData turn into bytes.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using DigltalPower_Dll_space;

namespace DigltalPower_Dll_space
{
    class DataSource
    {
        /// <summary>
        /// Decimal text that ToOrderString sends as four hex digits in ASCII, e.g. "100" -&gt;
        /// "0064" -&gt; "30303634".
        /// </summary>
        public string LightTime = "100";
        /// <summary>
        /// Selects the two-character mode code in ToOrderString; with the default EXT_MODE, "5A" is
        /// sent.
        /// </summary>
        public BX_struct_space.eTriggerMode wordMode = BX_struct_space.eTriggerMode.EXT_MODE;
        /// <summary>
        /// ToOrderString sends "AA" when this is true and "55" when it is false.
        /// </summary>
        public bool eleCurrentMode = false;
        /// <summary>
        /// Decimal text: ToOrderString sends it as four hex digits and ToOrderString_light as only
        /// two, e.g. "10" -&gt; "0A" -&gt; "3041".
        /// </summary>
        public string Bright = "10";
        public string lightDelay = "10";
        public string TwinkleTimes = "1";
        public string synchroDelay = "10";
        /// <summary>
        /// Channel number, sent as its two ASCII characters ("01" -&gt; "3031"); it is part of the
        /// checksummed body in every builder that sends it.
        /// </summary>
        public string CHNum = "01";
        /// <summary>
        /// ToOrderString sends 'A' (41) when this is true and '5' (35) when it is false.
        /// </summary>
        public bool chanleIsEnable = true;
        public bool SendFlag = false;
        /// <summary>
        /// ToOrderString_TimerValue sends this as eight hex digits, most significant first.
        /// </summary>
        public UInt32 TimerValue = 1000;
        /// <summary>
        /// The frame body is only the command code cmdIn followed by CHNum, so the checksum covers
        /// just those two fields.
        /// </summary>
        internal string ToOrderString_softwareTrigger(string cmdIn)
        {
            string start = "";
            string disNum = "";
            string label = "";
            string operatEnable = "";
            string end = "";
            string checkStr = "3041";
            string CR = "0D0A";
            UtilConverter.ASCITOHex("$", out start);
            UtilConverter.ASCITOHex("*", out end);
            UtilConverter.ASCITOHex(cmdIn, out label);
            UtilConverter.ASCITOHex(CHNum, out disNum);
            if (chanleIsEnable)
            {
                UtilConverter.ASCITOHex("A", out operatEnable);
            }
            else
            {
                UtilConverter.ASCITOHex("5", out operatEnable);
            }

            // For cmdIn "02" and CHNum "01", the body "0201" XORs to '2'^'1' = 0x03, which gives
            // checkStr "3033".
            string strCheckSum = label + disNum;
            UtilConverter.GetCheckNum(strCheckSum, out checkStr);
            string sendstring = start + label + disNum + end + checkStr + CR;
            return sendstring;
        }
        /// <summary>
        /// 封装指令
        /// </summary>
        /// <returns>封装的指令</returns>
        public string ToOrderString()
        {
            string start = "";
            string disNum = "";
            string end = "";
            string checkStr = "3041";
            string CR = "0D0A";
            string label = "";
            string operatEnable = "";
            string mode = "";
            string currentMode = "";
            string brightStr = "";
            string lightTimeStr = "";
            string lightDelayStr = "";
            string twinkleTimesStr = "";
            string synchroDelayStr = "";
            UtilConverter.ASCITOHex("$", out start);
            UtilConverter.ASCITOHex("*", out end);
            // The command code is fixed at "00" (3030) for this full-settings frame.
            UtilConverter.ASCITOHex("00", out label);
            UtilConverter.ASCITOHex(CHNum, out disNum);
            if (chanleIsEnable)
            {
                UtilConverter.ASCITOHex("A", out operatEnable);
            }
            else
            {
                UtilConverter.ASCITOHex("5", out operatEnable);
            }

            // Each mode maps to a two-character code sent as two ASCII bytes, e.g. EXT_MODE "5A"
            // -> "3541". A mode with no case leaves mode empty, so the frame is two bytes shorter
            // and every later field moves forward.
            switch (wordMode)
            {
                case BX_struct_space.eTriggerMode.EXT_MODE:
                    mode = "5A";
                    UtilConverter.ASCITOHex("5A", out mode);
                    break;
                case BX_struct_space.eTriggerMode.FREQ_MODE_2:
                    mode = "AA";
                    UtilConverter.ASCITOHex("AA", out mode);
                    break;
                case BX_struct_space.eTriggerMode.SOFTWARE_MODE:
                    mode = "A5";
                    UtilConverter.ASCITOHex("A5", out mode);
                    break;
                case BX_struct_space.eTriggerMode.EXT_MODE_2:
                    mode = "A0";
                    UtilConverter.ASCITOHex("A0", out mode);
                    break;
                case BX_struct_space.eTriggerMode.EXT_LIMIT_MODE:
                    mode = "AF";
                    UtilConverter.ASCITOHex("AF", out mode);
                    break;
                case BX_struct_space.eTriggerMode.EXT_OVER_MODE:
                    mode = "AB";
                    UtilConverter.ASCITOHex("AB", out mode);
                    break;
                case BX_struct_space.eTriggerMode.RS485_MODE:
                    mode = "AC";
                    UtilConverter.ASCITOHex("AC", out mode);
                    break;
                case BX_struct_space.eTriggerMode.INNER_MODE:
                    mode = "AE";
                    UtilConverter.ASCITOHex("AE", out mode);
                    break;
                case BX_struct_space.eTriggerMode.INNER_MODE_2:
                    mode = "AD";
                    UtilConverter.ASCITOHex("AD", out mode);
                    break;
                case BX_struct_space.eTriggerMode.TIMER_MODE:
                    mode = "5D";
                    UtilConverter.ASCITOHex("5D", out mode);
                    break;
                default:
                    break;
            }
            if (eleCurrentMode)
            {
                UtilConverter.ASCITOHex("AA", out currentMode);
            }
            else
            {
                UtilConverter.ASCITOHex("55", out currentMode);
            }

            // Each numeric field becomes four uppercase hex digits and then ASCII, eight hex
            // characters in all. Text that is not a number makes IntToHex return "error", and
            // those five letters are what gets sent. A value above 65535 yields more than four
            // digits.
            string strBright = UtilConverter.IntToHex(Bright, 4);
            UtilConverter.ASCITOHex(strBright, out brightStr);
            string strLightTime = UtilConverter.IntToHex(LightTime, 4);
            UtilConverter.ASCITOHex(strLightTime, out lightTimeStr);
            string strlightDelay = UtilConverter.IntToHex(lightDelay, 4);
            UtilConverter.ASCITOHex(strlightDelay, out lightDelayStr);
            string strtwinkleTimes = UtilConverter.IntToHex(TwinkleTimes, 4);
            UtilConverter.ASCITOHex(strtwinkleTimes, out twinkleTimesStr);
            string strsynchroDelay = UtilConverter.IntToHex(synchroDelay, 4);
            UtilConverter.ASCITOHex(strsynchroDelay, out synchroDelayStr);
            // The field order here fixes the frame layout. The checksum string on the next line is
            // the same body without '$' and '*'.
            string sendstring = start + label + disNum + operatEnable + mode + currentMode + brightStr + lightTimeStr + lightDelayStr + twinkleTimesStr + synchroDelayStr + end;
            string strCheckSum = label + disNum + operatEnable + mode + currentMode + brightStr + lightTimeStr + lightDelayStr + twinkleTimesStr + synchroDelayStr;
            UtilConverter.GetCheckNum(strCheckSum, out checkStr);
            sendstring = sendstring + checkStr + CR;
            return sendstring;
        }

        public static bool isRead = false;

        /// <summary>
        /// 封装数据读取指令
        /// </summary>
        /// <param name="ChanleNum"></param>
        /// <param name="Datapack"></param>
        public static void ToOrderRead(ref string ChanleNum, out string Datapack)
        {
            try
            {
                string start, funcFlag, end;
                string CR = "0D0A";
                string disNum;
                // Worked example: ChanleNum "01" gives funcFlag "3031" and disNum "3031". The body
                // checksum is '0'^'1'^'0'^'1' = 0 -> "3030", so Datapack is
                // "24303130312a30300D0A".
                UtilConverter.ASCITOHex(ChanleNum, out disNum);
                UtilConverter.ASCITOHex("$", out start);
                UtilConverter.ASCITOHex("*", out end);
                UtilConverter.ASCITOHex("01", out funcFlag);
                Datapack = start + funcFlag + disNum + end; string checkStr; string strCheckSum = funcFlag + disNum;
                UtilConverter.GetCheckNum(strCheckSum, out checkStr);
                Datapack = Datapack + checkStr + CR;
            }
            catch (Exception)
            {
                // Any exception leaves Datapack empty, and callers can test for that before
                // sending.
                Datapack = "";
            }

        }

        public static void setSuperFlow()
        {
        }

        public static void ReadSuperFlow()
        {
            string start;
            UtilConverter.ASCITOHex("$", out start);
            string label;
            UtilConverter.ASCITOHex("04", out label);
            string status;
            string end;
            UtilConverter.ASCITOHex("*", out end);
            UtilConverter.ASCITOHex("AA", out status);


            // Checksum of the body "04" "AA": '0'^'4' = 0x04 and 'A'^'A' = 0, so checkStr is
            // "3034".
            string strCheckSum = label + status;
            string checkStr;
            UtilConverter.GetCheckNum(strCheckSum, out checkStr);
            string result = start + label + status + end + checkStr + "0D0A";
        }

        //电源开关支令
        /// <summary>
        /// 电源开关指令
        /// </summary>
        /// <param name="cmdIn"></param>
        /// <param name="bopenswitch"></param>
        /// <returns></returns>
        public string ToOrderString_switch(string cmdIn, bool bopenswitch)
        {
            string start = "";
            string disNum = "";
            string label = "";
            string operatEnable = "";
            string end = "";
            string checkStr = "3041";
            string CR = "0D0A";
            UtilConverter.ASCITOHex("$", out start);
            UtilConverter.ASCITOHex("*", out end);
            UtilConverter.ASCITOHex(cmdIn, out label);
            UtilConverter.ASCITOHex(CHNum, out disNum);
            // bopenswitch true sends 'A' (41) and false sends '5' (35); unlike ToOrderString, this
            // frame does not read chanleIsEnable.
            if (bopenswitch)
            {
                UtilConverter.ASCITOHex("A", out operatEnable);
            }
            else
            {
                UtilConverter.ASCITOHex("5", out operatEnable);
            }

            // The checksum body is cmdIn, CHNum and the switch byte, which are the same fields
            // that sit between '$' and '*'.
            string strCheckSum = label + disNum + operatEnable;
            UtilConverter.GetCheckNum(strCheckSum, out checkStr);
            string sendstring = start + label + disNum + operatEnable + end + checkStr + CR;
            return sendstring;
        }

        //设置亮度值支令
        internal string ToOrderString_light(string cmdIn)
        {
            string start = "";
            string disNum = "";
            string label = "";
            string brightStr = "";
            string end = "";
            string checkStr = "3041";
            string CR = "0D0A";
            UtilConverter.ASCITOHex("$", out start);
            UtilConverter.ASCITOHex("*", out end);
            UtilConverter.ASCITOHex(cmdIn, out label);
            UtilConverter.ASCITOHex(CHNum, out disNum);
            // Brightness is only two hex digits here, so values 0–255 fit the field; a larger
            // value adds digits and lengthens the frame.
            string strBright = UtilConverter.IntToHex(Bright, 2);
            UtilConverter.ASCITOHex(strBright, out brightStr);

            string strCheckSum = label + disNum + brightStr;
            UtilConverter.GetCheckNum(strCheckSum, out checkStr);
            string sendstring = start + label + disNum + brightStr + end + checkStr + CR;
            return sendstring;
        }

        //设置定时
        internal string ToOrderString_TimerValue(string cmdIn)
        {
            string start = "";
            string disNum = "";
            string label = "";
            string timerStr = "";
            string end = "";
            string checkStr = "3041";
            string CR = "0D0A";
            UtilConverter.ASCITOHex("$", out start);
            UtilConverter.ASCITOHex("*", out end);
            UtilConverter.ASCITOHex(cmdIn, out label);
            UtilConverter.ASCITOHex(CHNum, out disNum);

            // BitConverter.GetBytes uses the machine's byte order; on a little-endian machine,
            // 1000 gives "E8030000".
            string strHex = BitConverter.ToString(BitConverter.GetBytes(TimerValue)).Replace("-", "");
            string strHexNew = "";
            // Reverses the two-digit pairs ("E8030000" -> "000003E8") so the value goes out most
            // significant byte first. Each digit then becomes an ASCII byte: "3030303030334538".
            for (int i = 0; i < strHex.Length; i += 2)
            {
                strHexNew += strHex.Substring(strHex.Length - i - 2, 2);
            }
            UtilConverter.ASCITOHex(strHexNew, out timerStr);

            string strCheckSum = label + disNum + timerStr;
            UtilConverter.GetCheckNum(strCheckSum, out checkStr);
            string sendstring = start + label + disNum + timerStr + end + checkStr + CR;
            return sendstring;
        }

        //设置组脉冲 开关以及亮度
        internal string ToOrderString_getSwitchBrightData(string cmdIn, bool[] bSwitch, int[] nBrights)
        {
            string start = "";
            string label = "";
            string end = "";
            string checkStr = "3041";
            string CR = "0D0A";
            UtilConverter.ASCITOHex("$", out start);
            UtilConverter.ASCITOHex("*", out end);
            UtilConverter.ASCITOHex(cmdIn, out label);
            // The body starts with the command code and has no channel field. Each array entry
            // then adds a switch byte and four brightness digits, in array order.
            string neiyong = label;
            // nBrights needs at least as many entries as bSwitch, or indexing throws. Example:
            // {true,false} with {10,0} adds "41"+"30303041" and then "35"+"30303030".
            for (int i = 0; i < bSwitch.Count(); i++)
            {
                string strSwitch = "";
                string strBright = "";
                if (bSwitch[i])
                {
                    UtilConverter.ASCITOHex("A", out strSwitch);
                }
                else
                {
                    UtilConverter.ASCITOHex("5", out strSwitch);
                }

                string strHex = UtilConverter.IntToHex(nBrights[i].ToString(), 4);
                UtilConverter.ASCITOHex(strHex, out strBright);
                neiyong += strSwitch;
                neiyong += strBright;

            }
            UtilConverter.GetCheckNum(neiyong, out checkStr);
            string sendstring = start + neiyong + end + checkStr + CR;
            return sendstring;
        }

        /// <summary>
        /// 0206、0207/0208 设置滤波
        /// </summary>
        /// <param name="cmdIn"></param>
        /// <param name="nFilter"></param>
        /// <returns></returns>
        internal string ToOrderString_Filter(string cmdIn, int nFilter)
        {
            string start = "";
            string label = "";
            string end = "";
            string checkStr = "3041";
            string CR = "0D0A";
            UtilConverter.ASCITOHex("$", out start);
            UtilConverter.ASCITOHex("*", out end);
            UtilConverter.ASCITOHex(cmdIn, out label);
            string neiyong = label;
            // nFilter goes out as four hex digits, e.g. 5 -> "0005" -> "30303035"; the checksum
            // covers the command code and this value.
            string strHex = UtilConverter.IntToHex(nFilter.ToString(), 4);
            string strFilter;
            UtilConverter.ASCITOHex(strHex, out strFilter);
            neiyong += strFilter;
            UtilConverter.GetCheckNum(neiyong, out checkStr);
            string sendstring = start + neiyong + end + checkStr + CR;
            return sendstring;
        }

        //滤波读取指令
        internal string ToOrderString_readFilter(string cmdIn)
        {
            string start = "";
            string label = "";
            string end = "";
            string checkStr = "3041";
            string CR = "0D0A";
            UtilConverter.ASCITOHex("$", out start);
            UtilConverter.ASCITOHex("*", out end);
            UtilConverter.ASCITOHex(cmdIn, out label);
            // The body is the command code alone, so the checksum is the XOR of its two
            // characters.
            string neiyong = label;
            UtilConverter.GetCheckNum(neiyong, out checkStr);
            string sendstring = start + neiyong + end + checkStr + CR;
            return sendstring;
        }
    }
}

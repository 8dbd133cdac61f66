/*
 * Holds one channel's light settings and builds command frames for the controller from them. In
 * every frame, each protocol character is written as the hex of its ASCII code. A frame is "$", a
 * command, the channel, an optional payload, "*", a two-character checksum from
 * UtilConverter.GetCheckNum, and a raw CR LF. Except in ToOrderString_softwareTrigger and
 * ToOrderRead, the checksum covers everything from the command up to the payload's end. The
 * returned strings are in the form that BX_TCPIP.sendData and SerialPortUtils.SendData turn into
 * bytes.
 */
using System;
using System.Text;
using BX_struct_space;
using System.Windows.Forms;

namespace 数字电源控制系统_Dll_space
{
    class DataSource
    {
        /// <summary>
        /// Numeric settings stay as decimal text and are turned into hex only when a frame is
        /// built. The defaults give, for example, brightness 10 and light time 100.
        /// </summary>
        public string LightTime="100";
        public string Bright="10";
        /// <summary>
        /// Chooses the status word that ToOrderString sends.
        /// </summary>
        public eTriggerMode wordMode;
        public string lightDelay="10";
        public string TwinkleTimes="1";
        public string synchroDelay="10";
        public bool eleCurrentMode;
        /// <summary>
        /// Two-character channel number; "01" is encoded as 3031.
        /// </summary>
        public string CHNum="01";
        public bool chanleIsEnable=true;
        public bool SendFlag;
        /// <summary>
        /// Sent by ToOrderString_TimerValue as four bytes, most significant first.
        /// </summary>
        public UInt32 TimerValue = 1000;//定时时间
        public static bool isRead = false;
        /// <summary>
        /// Carries only a command and the channel: "$" + cmdIn + CHNum + "*", then a checksum over
        /// cmdIn and CHNum, then CR LF.
        /// </summary>
        internal string ToOrderString_softwareTrigger(string cmdIn)
        {
            string HEAD = "";
            string CMD = "", CHNO = "", STATUS = "", SUMCheck = "", ENDSTR;
            string STX = "";

            CHNO = ""; STATUS = "";
            ENDSTR = "0D0A";
            UtilConverter.ASCITOHex("$", out HEAD);
            UtilConverter.ASCITOHex("*", out STX);
            UtilConverter.ASCITOHex(cmdIn, out CMD);
            UtilConverter.ASCITOHex(CHNum, out CHNO);
            if (chanleIsEnable)
            {
                UtilConverter.ASCITOHex("A", out STATUS);
            }
            else
                UtilConverter.ASCITOHex("5", out STATUS);
            string sendstring = HEAD + CMD + CHNO + STX;
            string getqString = CMD + CHNO;
            UtilConverter.GetCheckNum(getqString, out SUMCheck);
            sendstring = sendstring + SUMCheck + ENDSTR;
            return sendstring;
        }

        /// <summary>
        /// Full parameter frame with command "00". It holds channel, enable status, mode word and
        /// current mode, then brightness, light time, light delay, flash count and synchro delay,
        /// four hex digits each.
        /// </summary>
        public string ToOrderString()
        {
            string HEAD = "";
            string CMD = "", CHNO = "", STATUS = "", STATUSWORD="",STATUSLIGHT="",BRIGHT="",LIGHTTIME="",LIGHTDELAY="";
            string TWINKLETIMES = "", SYNCHRODELAY = ""; ;
            string SUMCheck = "", ENDSTR = "0D0A";
            string STX = "";
            string BRIGHTASC="",LIGHTTIMEASC="",LIGHTDELAYASC="",TWINKLETIMESASC="",SYNCHRODELAYASC="";
            UtilConverter.ASCITOHex("$", out HEAD);
            UtilConverter.ASCITOHex("*", out STX);
            UtilConverter.ASCITOHex("00", out CMD);
            UtilConverter.ASCITOHex(CHNum, out CHNO);//根据具体情况选择通道
            // An enabled channel sends "A" (41); a disabled one sends "5" (35).
            if (chanleIsEnable)
            {
                UtilConverter.ASCITOHex("A", out STATUS);//strobe模式下为"A",port模式下为"5"
            }
            else
                UtilConverter.ASCITOHex("5", out STATUS);
            // Each mode maps to a two-character code sent as ASCII, e.g. hardTrigger's "5A"
            // becomes 3541. A mode not listed leaves the word empty, so the frame has no status
            // word.
            switch (this.wordMode)
            {
                case eTriggerMode.hardTrigger:
                    STATUSWORD = "5A";
                    UtilConverter.ASCITOHex("5A", out STATUSWORD);
                    break;
                case eTriggerMode.softTriggerAuto:
                    STATUSWORD = "AA";
                    UtilConverter.ASCITOHex("AA", out STATUSWORD);
                    break;
                case eTriggerMode.softTriggerAdjustment:
                    STATUSWORD = "A5";
                    UtilConverter.ASCITOHex("A5", out STATUSWORD);
                    break;
                case eTriggerMode.softTriggerSingleMode:
                    STATUSWORD = "A0";
                    UtilConverter.ASCITOHex("A0", out STATUSWORD);
                    break;
                case eTriggerMode.softTriggerMultiMode:
                    STATUSWORD = "AF";
                    UtilConverter.ASCITOHex("AF", out STATUSWORD);
                    break;
                case eTriggerMode.flashModeSingle:
                    STATUSWORD = "AB";
                    UtilConverter.ASCITOHex("AB", out STATUSWORD);
                    break;
                case eTriggerMode.flashModeMulti:
                    STATUSWORD = "AC";
                    UtilConverter.ASCITOHex("AC", out STATUSWORD);
                    break;
                case eTriggerMode.flashModeInsert:
                    STATUSWORD = "AE";
                    UtilConverter.ASCITOHex("AE", out STATUSWORD);
                    break;
                case eTriggerMode.softTriggerSigle2:
                    STATUSWORD = "AD";
                    UtilConverter.ASCITOHex("AD", out STATUSWORD);
                    break;
                case eTriggerMode.hardTriggerOneGear:
                    STATUSWORD = "5D";
                    UtilConverter.ASCITOHex("5D", out STATUSWORD);
                    break;
                default:
                    break;
            }		
            // True sends "AA" (4141); false sends "55" (3535).
            if (eleCurrentMode)
            {
                UtilConverter.ASCITOHex("AA", out STATUSLIGHT);
            }
            else
                UtilConverter.ASCITOHex("55", out STATUSLIGHT);



            // IntToHex pads to four digits but never shortens. So "10" gives 000A and then
            // 30303041, while 70000 gives 11170 and a longer frame. Non-numeric text yields
            // "error", and those letters are encoded instead.
            BRIGHT = UtilConverter.IntToHex(Bright, 4);
            UtilConverter.ASCITOHex(BRIGHT, out BRIGHTASC);
            
            LIGHTTIME = UtilConverter.IntToHex(LightTime, 4);
            UtilConverter.ASCITOHex(LIGHTTIME, out LIGHTTIMEASC);

            LIGHTDELAY = UtilConverter.IntToHex(lightDelay, 4);
            UtilConverter.ASCITOHex(LIGHTDELAY, out LIGHTDELAYASC);
            
            TWINKLETIMES = UtilConverter.IntToHex(TwinkleTimes, 4);
            UtilConverter.ASCITOHex(TWINKLETIMES, out TWINKLETIMESASC);
            
            SYNCHRODELAY = UtilConverter.IntToHex(synchroDelay, 4);
            UtilConverter.ASCITOHex(SYNCHRODELAY, out SYNCHRODELAYASC);
            string sendstring = HEAD + CMD + CHNO + STATUS + STATUSWORD+STATUSLIGHT + BRIGHTASC + LIGHTTIMEASC + LIGHTDELAYASC + TWINKLETIMESASC + SYNCHRODELAYASC + STX;
            // The checksum covers everything between "$" and "*".
            string getqString = CMD + CHNO + STATUS + STATUSWORD + STATUSLIGHT + BRIGHTASC + LIGHTTIMEASC + LIGHTDELAYASC + TWINKLETIMESASC + SYNCHRODELAYASC;
            UtilConverter.GetCheckNum(getqString, out SUMCheck);
            sendstring = sendstring + SUMCheck + ENDSTR;
            return sendstring;      
        }

        /// <summary>
        /// Builds the read request for a channel with command "01"; ChanleNum is only read. Any
        /// exception leaves Datapack empty.
        /// </summary>
        public static void ToOrderRead(ref string ChanleNum, out string Datapack)
        {
            try
            {
                string HEAD = "", CMD = "", STATUS = "";
                string ENDSTR = "0D0A"; string CHNO = "";
                string STX = "";
                UtilConverter.ASCITOHex(ChanleNum, out CHNO);
                UtilConverter.ASCITOHex("$", out HEAD);
                UtilConverter.ASCITOHex("*", out STX);
                UtilConverter.ASCITOHex("01", out CMD);
                Datapack = HEAD + CMD + CHNO + STX;
                string SUMCHeck;
                string getqString = CMD + CHNO;
                UtilConverter.GetCheckNum(getqString, out SUMCHeck);
                Datapack = Datapack + SUMCHeck + ENDSTR;
            }
            catch (Exception)
            {
                Datapack = "";
            }
     

        }
        public static void setSuperFlow()
        {

        }

        public static void ReadSuperFlow()
        {
            string HEAD = "";
            string CMD = "", STATUS = "", SUMCheck = "", ENDSTR;
            string  STX="";
            UtilConverter.ASCITOHex("$", out HEAD);
            UtilConverter.ASCITOHex("04", out CMD);
            UtilConverter.ASCITOHex("*", out STX);
            UtilConverter.ASCITOHex("AA", out STATUS);
            string sendstring = HEAD + CMD + STATUS;
            string getqString = CMD + STATUS;
            UtilConverter.GetCheckNum(getqString, out SUMCheck);
            ENDSTR = "0D0A";
            sendstring = sendstring + STX + SUMCheck + ENDSTR;
        }

        /// <summary>
        /// One-character status: "A" (41) when bopenswitch is true, otherwise "5" (35).
        /// </summary>
        public string ToOrderString_switch(string cmdIn, bool bopenswitch)
        {
            string HEAD = "";
            string CMD = "", CHNO = "", STATUS = "", SUMCheck = "", ENDSTR;
            string STX = "";

            CHNO = ""; STATUS = "";
            ENDSTR = "0D0A";
            UtilConverter.ASCITOHex("$", out HEAD);
            UtilConverter.ASCITOHex("*", out STX);
            UtilConverter.ASCITOHex(cmdIn, out CMD);//开关机
            UtilConverter.ASCITOHex(CHNum, out CHNO);

            if (bopenswitch)
            {
                //STATUS
                UtilConverter.ASCITOHex("A", out STATUS);
            }
            else
            {
                UtilConverter.ASCITOHex("5", out STATUS);
            }
            string sendstring = HEAD + CMD + CHNO + STATUS + STX;
            string getqString = CMD + CHNO + STATUS;
            UtilConverter.GetCheckNum(getqString, out SUMCheck);
            sendstring = sendstring + SUMCheck + ENDSTR;
            return sendstring;
        }
        /// <summary>
        /// Brightness is sent as two hex digits, e.g. Bright "10" gives 0A and then 3041. Values
        /// above 255 give more digits.
        /// </summary>
        internal string ToOrderString_light(string cmdIn)
        {
            string HEAD = "";
            string CMD = "", CHNO = "", STATUS = "", SUMCheck = "", ENDSTR;
            string STX = "";

            CHNO = ""; STATUS = "";
            ENDSTR = "0D0A";
            UtilConverter.ASCITOHex("$", out HEAD);
            UtilConverter.ASCITOHex("*", out STX);
            UtilConverter.ASCITOHex(cmdIn, out CMD);//亮度
            UtilConverter.ASCITOHex(CHNum, out CHNO);
            //STATUS
            string OrgString = UtilConverter.IntToHex(Bright, 2);
            UtilConverter.ASCITOHex(OrgString, out STATUS);

            string sendstring = HEAD + CMD + CHNO + STATUS+STX;
            string getqString = CMD + CHNO + STATUS;
            UtilConverter.GetCheckNum(getqString, out SUMCheck);
            sendstring = sendstring + SUMCheck + ENDSTR;
            return sendstring;
        }
        internal string ToOrderString_TimerValue(string cmdIn)
        {
            string HEAD = "";
            string CMD = "", CHNO = "", STATUS = "", SUMCheck = "", ENDSTR;
            string STX = "";

            CHNO = ""; STATUS = "";
            ENDSTR = "0D0A";
            UtilConverter.ASCITOHex("$", out HEAD);
            UtilConverter.ASCITOHex("*", out STX);
            UtilConverter.ASCITOHex(cmdIn, out CMD);//定时
            UtilConverter.ASCITOHex(CHNum, out CHNO);
            //STATUS
            //默认转换为小端 所以要进行转换高低位
            string OrgString = System.BitConverter.ToString(System.BitConverter.GetBytes(TimerValue)).Replace("-", "");
            string TempOrgString = "";
            // BitConverter gives the bytes in machine order. The loop takes the two-digit groups
            // from the end: 1000 gives E8030000, reversed to 000003E8, then sent as
            // 3030303030334538.
            for (int i = 0; i < OrgString.Length; i += 2)
            {
                TempOrgString += OrgString.Substring(OrgString.Length - i - 2, 2);
            }
            UtilConverter.ASCITOHex(TempOrgString, out STATUS);

            string sendstring = HEAD + CMD + CHNO + STATUS+STX;
            string getqString = CMD + CHNO + STATUS;
            UtilConverter.GetCheckNum(getqString, out SUMCheck);
            sendstring = sendstring + SUMCheck + ENDSTR;
            return sendstring;
        }
    }
}

/*
 * Builds the command strings a multi-channel light power controller accepts, sends them over a
 * serial port or a TCP connection, and decodes the controller's replies. openSerialPort and
 * connectTCPIP set two flags, and SendData writes to the serial port when one is open, falling
 * back to TCP only when none is. The channel in strCh and the settings fields are state that the
 * command builders read; the DataSource-based builders set the static DataSource.isRead flag to
 * false, while getReadData and the parsers that extract values set it to true. The parsers treat a
 * reply as hex text: they slice fields at fixed offsets with UtilConverter.DivisonStr, compare a
 * checksum from UtilConverter.GetCheckNum with the one in the frame, and decode fields with
 * HexToASCII only once the two match. Device version, serial number and IP work is passed on to
 * SNDevice_DLL and ValraVo.
 */
using CysaTec;
using BX_struct_space;
using SNDevice_DLL_Space;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DigltalPower_Dll_space
{
    /// <summary>
    /// Each instance keeps its own channel, settings, flags and TCP client. Serial port calls,
    /// however, go through static SerialPortUtils members.
    /// </summary>
    public class DigltalPower_Dll
    {
        //*******************View operate************************
        public void UpdateSerialPort(ref List<string> list)
        {
            SerialPortUtils.UpdateSerialPort(ref list);
        }

        /// <summary>
        /// Set by openSerialPort and cleared by closeSerialPort. SendData checks it before
        /// bconnectTCP, so an open port takes priority over a TCP connection.
        /// </summary>
        bool bopenPort = false;
        /// <summary>
        /// Holds the result of the last connectTCP call and is cleared by UnconnectTCP. SendData
        /// uses it only while no serial port is marked open.
        /// </summary>
        bool bconnectTCP = false;
        /// <summary>
        /// Created with the instance and recreated by connectTCPIP only if it is null. RegistEvent1
        /// sets the receive callback on this object, so a replacement client would not have that
        /// callback.
        /// </summary>
        PowerTcpClient tcpIP = new PowerTcpClient();
        public bool openSerialPort(string name, string bauValue, string stopBit, string checkBit, string dataBit)
        {
            // TransferData converts the four text settings into SerialPortSource.BauValue,
            // DataBit, CheckBit and StopBit, which the next call reads. It runs even when the name
            // is empty.
            SerialPortSource.TransferData(ref bauValue, ref stopBit, ref checkBit, ref dataBit);
            // With a null or empty name, no open is tried and the previous flag is returned, so a
            // port opened earlier still reports true.
            if (name != null && name != "")
            {
                bopenPort = SerialPortUtils.InitialSerialPort(name, SerialPortSource.BauValue, SerialPortSource.DataBit, SerialPortSource.CheckBit, SerialPortSource.StopBit);
            }
            // Returns the stored flag, which a failed open here clears.
            return bopenPort;
        }

        public bool closeSerialPort()
        {
            bool bClose = SerialPortUtils.CloseSerialPort();
            // The flag is cleared only when the close succeeds. After a failed close, SendData
            // keeps using the serial path.
            if (bClose)
            {
                bopenPort = false;
            }
            return bClose;
        }

        public bool connectTCPIP(string strIP, int nport)
        {
            // tcpIP starts out non-null, so this branch matters only if it is ever set to null. A
            // new client made here would lack the callback set by RegistEvent1.
            if (tcpIP == null)
            {
                tcpIP = new PowerTcpClient();
            }
            // The port number is passed as decimal text. The flag takes connectTCP's result, so a
            // failed reconnect turns off TCP sending.
            bconnectTCP = tcpIP.connectTCP(strIP, nport.ToString());
            return bconnectTCP;
        }
        /// <summary>
        /// Same as the public overload, but it also passes a local client IP and port, both as
        /// text, to connectTCP.
        /// </summary>
        bool connectTCPIP(string strIP, int nPort, string strClientIP, int nClientPort)
        {
            if (tcpIP == null)
            {
                tcpIP = new PowerTcpClient();
            }
            bconnectTCP = tcpIP.connectTCP(strIP, nPort.ToString(), strClientIP, nClientPort.ToString());
            return bconnectTCP;
        }
        public bool UnconnectTCP()
        {
            // Clears the flag and reports true whatever UnConnect did.
            tcpIP.UnConnect();
            bconnectTCP = false;
            return true;
        }

        /// <summary>
        /// Channel code as text, default "01". Every channel-based builder copies it into
        /// DataSource.CHNum, and getReadData passes it by ref, so ToOrderRead can rewrite this
        /// field.
        /// </summary>
        string strCh = "01";
        public void setCH(string strCHNo)
        {
            strCh = strCHNo;
        }

        /// <summary>
        /// The settings fields from here down feed the private getData. The public
        /// getData(_stuChParm) overwrites all of them, so these defaults only last until the first
        /// such call.
        /// </summary>
        bool chanleIsEnable = true;
        /// <summary>
        /// These setters only store values; nothing is sent until a builder such as the private
        /// getData reads the fields.
        /// </summary>
        void setCHswitch(bool bon)
        {
            chanleIsEnable = bon;
        }

        eTriggerMode wordMode = eTriggerMode._8bit;
        /// <summary>
        /// Only setMode2 changes this field, and the public getData path resets it to false.
        /// </summary>
        bool eleCurrentMode = false;
        void setMode(eTriggerMode eMode)
        {
            wordMode = eMode;
        }
        void setMode2(bool bMode)
        {
            eleCurrentMode = bMode;
        }

        int Bright = 10;
        void setBright(int nBright)
        {
            Bright = nBright;
        }

        int TwinkleTimes = 1;
        void setTwinkle(int ntwinkle)
        {
            TwinkleTimes = ntwinkle;
        }

        int synchroDelay = 10;
        void setSynchroDelay(int nSyschrodalay)
        {
            synchroDelay = nSyschrodalay;
        }

        int LightTime = 20;
        void setLightTime(int nlightTime)
        {
            LightTime = nlightTime;
        }

        int lightDelay = 10;
        void setLightDelay(int nlightDelay)
        {
            lightDelay = nlightDelay;
        }

        public string getsoftTriggerData()
        {
            // isRead is static on DataSource, so all instances share it. Each DataSource-based
            // builder here sets it to false, while getReadData and the value-decoding parsers set
            // it to true.
            DataSource.isRead = false;
            DataSource dataSource = new DataSource();
            dataSource.CHNum = strCh;
            // Command code "03". In getstatus, a valid reply whose decoded address is "03" is
            // reported as success.
            string strCmd = "03";
            string strData = dataSource.ToOrderString_softwareTrigger(strCmd);
            return strData;
        }
        /// <summary>
        /// Copies every field of stuParm into this object's settings. Later calls without
        /// arguments, such as getReadData, getsoftTriggerData and getSwitchData, then use
        /// stuParm.strCh as their channel.
        /// </summary>
        public string getData(_stuChParm stuParm)
        {

            this.strCh = stuParm.strCh;
            this.chanleIsEnable = stuParm.bOpen;
            this.wordMode = stuParm.eMode;
            // Forced to false; no field of stuParm is read for it.
            this.eleCurrentMode = false;
            this.Bright = stuParm.nBright;
            this.TwinkleTimes = stuParm.nTwinkleTimes;
            this.synchroDelay = stuParm.nsynchroDelay;
            this.LightTime = stuParm.nLightTime;
            this.lightDelay = stuParm.nLightDelay;
            return getData();
        }
        /// <summary>
        /// Builds the full channel configuration command from the current fields. Numbers reach
        /// DataSource as decimal text, so Bright 10 becomes "10", and ToOrderString produces the
        /// final string.
        /// </summary>
        string getData()
        {
            DataSource.isRead = false;
            DataSource dataSource = new DataSource();
            dataSource.CHNum = strCh;
            dataSource.chanleIsEnable = chanleIsEnable;
            dataSource.Bright = Bright.ToString();
            dataSource.LightTime = LightTime.ToString();
            dataSource.lightDelay = lightDelay.ToString();
            dataSource.TwinkleTimes = TwinkleTimes.ToString();
            dataSource.synchroDelay = synchroDelay.ToString();
            dataSource.wordMode = wordMode;
            dataSource.eleCurrentMode = eleCurrentMode;
            string strData = dataSource.ToOrderString();
            return strData;
        }

        /// <summary>
        /// Exceptions are swallowed, so the caller gets whatever strData holds: "" if ToOrderRead
        /// never assigned it.
        /// </summary>
        public string getReadData()
        {
            string strData = "";
            try
            {
                // Set before the call so that ToOrderRead runs with the read flag on. The by-ref
                // strCh lets it change this object's channel.
                DataSource.isRead = true;

                DataSource.ToOrderRead(ref strCh, out strData);
            }
            catch (Exception ex)
            {


            }
            return strData;
        }

        /// <summary>
        /// Parses a read-parameters reply into the ref outputs. Returns true only when the checksum
        /// matches and the channel decodes to non-empty text. Outputs are written in place as
        /// decoding proceeds, so an exception part-way through, such as a non-hex number, returns
        /// false with some outputs already changed.
        /// </summary>
        public bool getreadInfo(string str, ref int Chanle, ref bool bopen, ref eTriggerMode Mode1, ref bool bMode2, ref int intbright, ref int intlightTime, ref int intlightdelay, ref int intteinkleTimes, ref int intsynchroDelay)
        {
            try
            {
                //15020C DD0100 01 05 AA55 01A4 00-05 00-04 00-00004410 00000020 00000010 00000005 0000000A BFDD240D0A
                //000000CC3D
                string AddrComm = UtilConverter.DivisonStr(str, 2, 4);
                // Fields are fixed-width slices of the hex text: 4 wide at 2, channel 4 wide at 6,
                // switch 2 wide at 10, two 4-wide mode fields at 12 and 16, five 8-wide numbers
                // from 20 to 59, and a 4-wide checksum at 62.
                string strChanle = UtilConverter.DivisonStr(str, 6, 4);
                string strOpen = UtilConverter.DivisonStr(str, 10, 2);
                string strMode = UtilConverter.DivisonStr(str, 12, 4);
                string strMode2 = UtilConverter.DivisonStr(str, 16, 4);
                string strBright = UtilConverter.DivisonStr(str, 20, 8);
                string strLightTime = UtilConverter.DivisonStr(str, 28, 8);
                string strLightDelay = UtilConverter.DivisonStr(str, 36, 8);
                string strTwinkleTimes = UtilConverter.DivisonStr(str, 44, 8);
                string strSynchroDelay = UtilConverter.DivisonStr(str, 52, 8);
                string strCheckCode = UtilConverter.DivisonStr(str, 62, 4);

                // The checksum is computed over the slices concatenated in this order and compared
                // as text with the field at 62. Nothing is decoded until the two match.
                string strSource = AddrComm + strChanle + strOpen + strMode + strBright + strLightTime + strLightDelay + strTwinkleTimes + strSynchroDelay;
                string strCheckNum;
                UtilConverter.GetCheckNum(strSource, out strCheckNum);
                if (strCheckNum.Equals(strCheckCode))
                {
                    string strChanleValue = "";
                    UtilConverter.HexToASCII(ref strChanle, out strChanleValue);
                    // Channel text "01" to "04" sets Chanle to 1 to 4. Any other non-empty text
                    // passes this check but leaves Chanle as passed in.
                    if (strChanleValue != "")
                    {
                        string strOpenValue;
                        string strModeValue;
                        string strMode2Value;
                        string strBrightValue;
                        string strLightTimeValue;
                        string strLightDelayValue;
                        string strTwinkleTimesValue;
                        string strSynchroDelayValue;
                        switch (strChanleValue)
                        {
                            case "01":
                                Chanle = 1;
                                break;
                            case "02":
                                Chanle = 2;
                                break;
                            case "03":
                                Chanle = 3;
                                break;
                            case "04":
                                Chanle = 4;
                                break;
                        }
                        UtilConverter.HexToASCII(ref strOpen, out strOpenValue);
                        // Decoded "A" means on and "5" means off; anything else leaves bopen as
                        // passed in.
                        if (strOpenValue.Equals("A"))
                        {
                            bopen = true;
                        }
                        else if (strOpenValue.Equals("5"))
                        {
                            bopen = false;
                        }
                        UtilConverter.HexToASCII(ref strMode, out strModeValue);
                        // Only "5A" and "55" set bMode2 here. The second mode field, decoded next,
                        // overwrites it when that field reads "AA" or "55". Unmatched text leaves
                        // Mode1 unchanged.
                        switch (strModeValue)
                        {
                            case "5A":
                                Mode1 = eTriggerMode._8bit;
                                bMode2 = true;
                                break;
                            case "55":
                                Mode1 = eTriggerMode._8bit;
                                bMode2 = false;
                                break;
                            case "AA":
                                Mode1 = eTriggerMode._expandA1;
                                break;
                            case "A5":
                                Mode1 = eTriggerMode._expandB1;
                                break;
                            case "A0":
                                Mode1 = eTriggerMode._expand01;
                                break;
                            case "AF":
                                Mode1 = eTriggerMode._expand0F;
                                break;
                            case "AC":
                                Mode1 = eTriggerMode._expand0C;
                                break;
                            case "AE":
                                Mode1 = eTriggerMode._expand0E;
                                break;
                            case "AB":
                                Mode1 = eTriggerMode._expand0B;
                                break;
                            case "AD":
                                Mode1 = eTriggerMode._expand0D;
                                break;
                            case "5D":
                                Mode1 = eTriggerMode._8bitoff;
                                break;

                        }
                        UtilConverter.HexToASCII(ref strMode2, out strMode2Value);
                        if (strMode2Value == "AA")
                        {
                            bMode2 = true;
                        }
                        else if (strMode2Value == "55")
                        {
                            bMode2 = false;
                        }
                        strBrightValue = "";
                        UtilConverter.HexToASCII(ref strBright, out strBrightValue);
                        // The decoded text is read as base 16, so "000A" gives 10. A non-hex
                        // character throws, and the catch returns false.
                        intbright = Convert.ToInt32(strBrightValue, 16);
                        strLightTimeValue = "";
                        UtilConverter.HexToASCII(ref strLightTime, out strLightTimeValue);
                        intlightTime = Convert.ToInt32(strLightTimeValue, 16);
                        strLightDelayValue = "";
                        UtilConverter.HexToASCII(ref strLightDelay, out strLightDelayValue);
                        intlightdelay = Convert.ToInt32(strLightDelayValue, 16);
                        strTwinkleTimesValue = "";
                        UtilConverter.HexToASCII(ref strTwinkleTimes, out strTwinkleTimesValue);
                        intteinkleTimes = Convert.ToInt32(strTwinkleTimesValue, 16);
                        strSynchroDelayValue = "";
                        UtilConverter.HexToASCII(ref strSynchroDelay, out strSynchroDelayValue);
                        intsynchroDelay = Convert.ToInt32(strSynchroDelayValue, 16);

                        // Reached only after every field has decoded without error.
                        DataSource.isRead = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// Builds the heartbeat frame: "$", address "02" and command "5555", each turned into hex,
        /// then "*", then the checksum over address plus command, then "0D0A", the hex for CR LF. A
        /// reply with a matching checksum and decoded address "02" makes getstatus return "heatOK".
        /// </summary>
        public string HeartOrder()
        {
            string strBegin;
            UtilConverter.ASCITOHex("$", out strBegin);
            string strAddr;
            UtilConverter.ASCITOHex("02", out strAddr);
            string strCommand;
            UtilConverter.ASCITOHex("5555", out strCommand);
            string strEnd;
            UtilConverter.ASCITOHex("*", out strEnd);
            string totalstr = strAddr + strCommand;
            string strCheckNum;
            UtilConverter.GetCheckNum(totalstr, out strCheckNum);
            string strReturn = strBegin + strAddr + strCommand + strEnd + strCheckNum + "0D0A";

            return strReturn;
        }
        public void SendData(string Data)
        {
            // Serial wins when both transports are marked open. When neither is, the data is
            // dropped without any error.
            if (bopenPort)
            {
                SerialPortUtils.SendData(Data);
            }
            else if (bconnectTCP)
            {
                tcpIP.sendData(Data);
            }
        }

       
        /// <summary>
        /// Stores the same handler on both transports, so replies from either arrive through one
        /// callback.
        /// </summary>
        public void RegistEvent1(ref delegateRecvInfo1 recv1)
        {
            SerialPortUtils._recv1 = recv1;
            tcpIP._recv1 = recv1;
        }

        /// <summary>
        /// Decodes a short status reply from the raw str; the decoded str1 is not read. The 4-wide
        /// field at offset 2, once decoded, picks the branch. Its values match the command codes
        /// the builders send: "00" maps the status field to a message, "02" is the heartbeat, "03"
        /// to "05" report success, and "06" is the timer.
        /// </summary>
        public string getstatus(string str)
        {
            string strReturn = "";
            string str1;
            UtilConverter.HexToASCII(ref str, out str1);
            //15020C 0003 5555 0100 01 5555500D
            // 01$02$ff00f2*
            string strAddr = UtilConverter.DivisonStr(str, 2, 4);
            string strCommand = UtilConverter.DivisonStr(str, 6, 4);
            string strStatus = UtilConverter.DivisonStr(str, 10, 4);
            string strCheckCode = UtilConverter.DivisonStr(str, 16, 4);

            // The checksum covers the raw address, command and status, and the address is decoded
            // only after that. The result is compared as text with the 4-wide field at offset 16.
            string strSource = strAddr + strCommand + strStatus;
            string strCheckNum;
            UtilConverter.GetCheckNum(strSource, out strCheckNum);
            UtilConverter.HexToASCII(ref strAddr, out strAddr);
            if (strCheckNum.Equals(strCheckCode) && strAddr.Equals("00"))
            {
                string strStatusValue;
                UtilConverter.HexToASCII(ref strStatus, out strStatusValue);
                // Status codes with no case leave "" as the result.
                switch (strStatusValue)
                {
                    case "00":
                        strReturn = "配置成功";
                        break;
                    case "01":
                        strReturn = "命令不完整";
                        break;
                    case "02":
                        strReturn = "校验和失败";
                        break;
                    case "03":
                        strReturn = "通道号不对，大于";
                        break;
                    case "04":
                        strReturn = "通道开关不是5或A";
                        break;
                    case "05":
                        strReturn = "工作模式错误";
                        break;
                    case "06":
                        strReturn = "亮度控制有误";
                        break;
                    case "07":
                        strReturn = "PWM周期有误，小于20";
                        break;
                    case "08":
                        strReturn = "PWM脉宽小于周期";
                        break;
                }
            }
            else if (strCheckNum.Equals(strCheckCode) && strAddr.Equals("02"))
            {
                strReturn = "heatOK";

            }
            else if (strCheckNum.Equals(strCheckCode) && strAddr.Equals("03"))
            {
                strReturn = "配置成功";

            }
            else if (strCheckNum.Equals(strCheckCode) && strAddr.Equals("04"))
            {
                strReturn = "配置成功";

            }
            else if (strCheckNum.Equals(strCheckCode) && strAddr.Equals("05"))
            {
                strReturn = "配置成功";

            }
            else if (strCheckNum.Equals(strCheckCode) && strAddr.Equals("06"))
            {
                strReturn = "OK-Timer";

            }


            else
            {
                // Reached on a checksum mismatch, and also on a matching checksum whose address is
                // none of those above.
                strReturn = "校验码错误";
            }
            return strReturn;

        }



        private byte[] getByteFromIPstring(string ipstring)
        {
            byte[] ipByte = new byte[4];
            string[] temp = new string[4];
            int count = 0;
            int i = 0;
            while (ipstring.Length > 0)
            {
                count++;
                // Exits when the scan passes the end of the remaining text. A trailing dot empties
                // ipstring and ends the loop through its condition instead.
                if (count >= ipstring.Length)
                {
                    break;
                }
                if (ipstring[count] == '.')
                {
                    temp[i] = ipstring.Substring(0, count);
                    ipstring = ipstring.Substring(count + 1, ipstring.Length - count - 1);
                    i++;
                    count = 0;
                }
            }

            // The text after the last dot is the final part. Once four dots have been seen, i is 4
            // and this index throws.
            temp[i] = ipstring;
            count = 0;
            while (count < 4)
            {
                ipByte[count] = Convert.ToByte(temp[count]);
                count++;
            }
            return ipByte;
        }


        /// <summary>
        /// Turns a decimal port into big-endian bytes: 502 gives hex "1F6", padded to "01F6", then
        /// {0x01, 0xF6}. Ports above 0xFFFF give five or more hex digits, which are not trimmed.
        /// getHexData reads them in pairs and drops an odd last digit.
        /// </summary>
        private byte[] getByteFromPortstring(string port)
        {
            int nPort = int.Parse(port);
            string strHex = c10_c16(nPort);
            StringBuilder sb = new StringBuilder();
            if (strHex.Length < 4)
            {
                for (int i = 0; i < 4 - strHex.Length; i++)
                {
                    sb.Append("0");
                }
                sb.Append(strHex);
                strHex = sb.ToString();

            }
            return getHexData(strHex);
        }

        /// <summary>
        /// Builds upper-case hex digits from the lowest up, prepending each one, so 502 yields "6",
        /// then "F6", then "1F6". For 0 or a negative num the loop never runs and "" is returned.
        /// For num at or above 16^7, the next multiply overflows int, so the call throws instead of
        /// returning.
        /// </summary>
        private string c10_c16(int num)
        {
            string str = "";
            for (int i = 1; i <= num; i *= 16)
            {
                int n = num / i % 16;
                string s = "";
                switch (n)
                {
                    case 10:
                        s = "A";
                        break;
                    case 11:
                        s = "B";
                        break;
                    case 12:
                        s = "C";
                        break;
                    case 13:
                        s = "D";
                        break;
                    case 14:
                        s = "E";
                        break;
                    case 15:
                        s = "F";
                        break;
                    default:
                        s = "" + n;
                        break;
                }
                str = s + str;
            }
            return str;
        }
        /// <summary>
        /// Converts hex text to bytes two digits at a time after spaces are removed. An odd last
        /// digit is dropped, and a pair that fails to parse becomes 0. The work goes through the
        /// static Program.TempStr and Program.TempByte, and the returned array is the one left in
        /// Program.TempByte, so the next call replaces what that field holds.
        /// </summary>
        private byte[] getHexData(string strData)
        {


            Program.TempStr = strData;
            Program.TempStr = Program.TempStr.Replace(" ", "");
            string strTemp = string.Empty;
            Program.TempByte = new byte[Program.TempStr.Length / 2];
            for (int i = 0; i < Program.TempStr.Length / 2; i++)
            {
                strTemp = Program.TempStr.Substring(i * 2, 2);
                byte.TryParse(strTemp, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[i]);
            }
            return Program.TempByte;
        }

        /// <summary>
        /// Command code "04" switches the current channel; bOpen is passed to ToOrderString_switch
        /// as given.
        /// </summary>
        public string getSwitchData(bool bOpen)
        {
            DataSource.isRead = false;
            DataSource dataSource = new DataSource();

            dataSource.CHNum = strCh;
            string strCmd = "04";
            string strData = dataSource.ToOrderString_switch(strCmd, bOpen);
            return strData;
        }
        /// <summary>
        /// Command "05". Only the channel and brightness are set, and the argument is not stored in
        /// the Bright field.
        /// </summary>
        public string getBrightData(int nbright)
        {
            DataSource.isRead = false;
            DataSource dataSource = new DataSource();
            string strCmd = "05";
            dataSource.CHNum = strCh;
            dataSource.Bright = nbright.ToString();
            string strData = dataSource.ToOrderString_light(strCmd);
            return strData;
        }


        /// <summary>
        /// The strCh parameter hides the field, so the channel given here is used and the stored
        /// channel is left alone. Command "06" is the one that getstatus answers with "OK-Timer".
        /// </summary>
        string getTimerData(string strCh, uint dTimerValue)
        {

            DataSource.isRead = false;
            DataSource dataSource = new DataSource();
            string strCmd = "06";
            dataSource.CHNum = strCh;
            dataSource.TimerValue = dTimerValue;
            string strData = dataSource.ToOrderString_TimerValue(strCmd);
            return strData;
        }

        /// <summary>
        /// Command "23" carries per-channel values in the two arrays. Unlike the other builders, it
        /// sets no CHNum.
        /// </summary>
        public string getSwitchBrightData(bool[] bSwitch, int[] nBrights)
        {
            DataSource.isRead = false;
            DataSource dataSource = new DataSource();
            string strCmd = "23";
            string strData = dataSource.ToOrderString_getSwitchBrightData(strCmd, bSwitch, nBrights);
            return strData;
        }

        /// <summary>
        /// Parses the reply to command "23": four 2-wide switch fields alternate with four 8-wide
        /// brightness fields from offset 6, a 4-wide status sits at 46, and the checksum at 52. The
        /// arrays are filled at indexes 0 to 3, so shorter arrays throw and the method returns
        /// false with earlier entries already written.
        /// </summary>
        public bool getSwitchBrightReturn(string str, ref bool[] bSwitch, ref int[] nBright, ref string strErrorInfo)
        {
            try
            {
                //15020D 00C9 5A 000003E8 AA
                //            000003E8 55
                //            000003E8 AA
                //            000003E8 55
                //            00 00004B4D
                string AddrComm = UtilConverter.DivisonStr(str, 2, 4);
                string strSwitch1 = UtilConverter.DivisonStr(str, 6, 2);
                string strBright1 = UtilConverter.DivisonStr(str, 8, 8);
                string strSwitch2 = UtilConverter.DivisonStr(str, 16, 2);
                string strBright2 = UtilConverter.DivisonStr(str, 18, 8);
                string strSwitch3 = UtilConverter.DivisonStr(str, 26, 2);
                string strBright3 = UtilConverter.DivisonStr(str, 28, 8);
                string strSwitch4 = UtilConverter.DivisonStr(str, 36, 2);
                string strBright4 = UtilConverter.DivisonStr(str, 38, 8);
                string strRead = UtilConverter.DivisonStr(str, 46, 4);
                string strCheckCode = UtilConverter.DivisonStr(str, 52, 4);

                // The checksum covers the raw text from offset 2 through 49, which is every field
                // from the address up to the status. A string shorter than 50 characters throws
                // here, and the method returns false.
                string strSource = str.Substring(2, 48);
                string strCheckNum;
                UtilConverter.GetCheckNum(strSource, out strCheckNum);
                if (strCheckNum.Equals(strCheckCode))
                {

                    string strSwitchValue;
                    UtilConverter.HexToASCII(ref strSwitch1, out strSwitchValue);
                    if (strSwitchValue.Equals("A"))
                    {
                        bSwitch[0] = true;
                    }
                    else if (strSwitchValue.Equals("5"))
                    {
                        bSwitch[0] = false;
                    }
                    UtilConverter.HexToASCII(ref strSwitch2, out strSwitchValue);
                    if (strSwitchValue.Equals("A"))
                    {
                        bSwitch[1] = true;
                    }
                    else if (strSwitchValue.Equals("5"))
                    {
                        bSwitch[1] = false;
                    }
                    UtilConverter.HexToASCII(ref strSwitch3, out strSwitchValue);
                    if (strSwitchValue.Equals("A"))
                    {
                        bSwitch[2] = true;
                    }
                    else if (strSwitchValue.Equals("5"))
                    {
                        bSwitch[2] = false;
                    }
                    UtilConverter.HexToASCII(ref strSwitch4, out strSwitchValue);
                    if (strSwitchValue.Equals("A"))
                    {
                        bSwitch[3] = true;
                    }
                    else if (strSwitchValue.Equals("5"))
                    {
                        bSwitch[3] = false;
                    }
                    string strBrightValue = "";
                    UtilConverter.HexToASCII(ref strBright1, out strBrightValue);
                    nBright[0] = Convert.ToInt32(strBrightValue, 16);
                    UtilConverter.HexToASCII(ref strBright2, out strBrightValue);
                    nBright[1] = Convert.ToInt32(strBrightValue, 16);
                    UtilConverter.HexToASCII(ref strBright3, out strBrightValue);
                    nBright[2] = Convert.ToInt32(strBrightValue, 16);
                    UtilConverter.HexToASCII(ref strBright4, out strBrightValue);
                    nBright[3] = Convert.ToInt32(strBrightValue, 16);
                    DataSource.isRead = true;
                }
                else
                {
                    return false;

                }
                // The status is read only after a valid checksum. Codes other than "00" to "03"
                // leave strErrorInfo as passed in, and the method still returns true.
                string strValue;
                UtilConverter.HexToASCII(ref strRead, out strValue);
                switch (strValue)
                {
                    case "00":
                        strErrorInfo = "配置成功";
                        break;
                    case "01":
                        strErrorInfo = "命令不完整";
                        break;
                    case "02":
                        strErrorInfo = "校验和失败";
                        break;
                    case "03":
                        strErrorInfo = "通道号不对";
                        break;
                }
            }
            catch (Exception ex)
            {
                return false;

            }
            return true;

        }

        /// <summary>
        /// Command "24" sets the filter. getfilterstatus expects a decoded address of "24" in the
        /// answer.
        /// </summary>
        public string getFilterData(int nFilter)
        {
            DataSource.isRead = false;
            DataSource dataSource = new DataSource();
            dataSource.CHNum = strCh;
            string strCmd = "24";
            string strData = dataSource.ToOrderString_Filter(strCmd, nFilter);
            return strData;
        }
        /// <summary>
        /// Command "25" asks for the current filter value, and getfilter decodes the reply.
        /// </summary>
        public string readFilterData()
        {
            DataSource.isRead = false;
            DataSource dataSource = new DataSource();
            dataSource.CHNum = strCh;
            string strCmd = "25";
            string strData = dataSource.ToOrderString_readFilter(strCmd);
            return strData;
        }
        /// <summary>
        /// The checksum is taken over the fields at offsets 2 and 6 and compared with the field at
        /// 12. The decoded field at 6 is the result code, with "00" meaning success. A bad checksum
        /// or an address other than "24" returns "".
        /// </summary>
        public string getfilterstatus(string str)
        {
            string strReturn = "";
            string str1;
            UtilConverter.HexToASCII(ref str, out str1);
            string strAddr = UtilConverter.DivisonStr(str, 2, 4);
            string strCommand = UtilConverter.DivisonStr(str, 6, 4);
            string strStatus = UtilConverter.DivisonStr(str, 12, 4);

            string strSource = strAddr + strCommand;
            string strCheckNum;
            UtilConverter.GetCheckNum(strSource, out strCheckNum);
            UtilConverter.HexToASCII(ref strAddr, out strAddr);
            if (strCheckNum.Equals(strStatus) && strAddr.Equals("24"))
            {
                string strCommandValue;
                UtilConverter.HexToASCII(ref strCommand, out strCommandValue);
                if (strCommandValue == "00")
                {
                    strReturn = "配置成功";
                }
                else
                {
                    strReturn = "配置失败";
                }

            }
            return strReturn;
        }

        /// <summary>
        /// Reads an 8-wide value at offset 6, checks it together with the address against the
        /// 4-wide checksum at 20, then decodes it and reads it as base 16. On any failure, nfilter
        /// keeps its incoming value.
        /// </summary>
        public bool getfilter(string str, ref int nfilter)
        {

            try
            {
                //15 02 25 FF00000001 FF
                string strAddr = UtilConverter.DivisonStr(str, 2, 4);
                string strget = UtilConverter.DivisonStr(str, 6, 8);
                string strCheckCode = UtilConverter.DivisonStr(str, 20, 4);

                string strSource = strAddr + strget;
                string strCheckNum;
                UtilConverter.GetCheckNum(strSource, out strCheckNum);
                if (strCheckNum.Equals(strCheckCode))
                {
                    string strFilterValue = "";
                    UtilConverter.HexToASCII(ref strget, out strFilterValue);
                    nfilter = Convert.ToInt32(strFilterValue, 16);
                    DataSource.isRead = true;
                }
                else
                {
                    return false;

                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;

        }
        //ff为该地址下的所有设备
        private string StartComm()
        {
            //1# 05 02 03 00 FF E0
            return "05020300ffe0DF";
        }
        /// ch为相机号，但 02 ff也可以
        private string read(int nch)
        {
            // Channels outside 1 to 4 return "".
            string str = "";
            switch (nch)
            {
                case 1:
                    str = "05020400ffe100e0";
                    break;
                case 2:
                    str = "05020400ffe101e1";
                    break;
                case 3:
                    str = "05020400ffe102e2";
                    break;
                case 4:
                    str = "05020400ffe103e3";
                    break;


            }
            return str;
        }


        /// <summary>
        /// Extracts a channel number and a run of 32-bit values from a long reply. The marker may
        /// appear anywhere, but the channel and data are taken at fixed offsets from the start of
        /// the string. With no marker, or fewer than 2048 characters, it returns false and leaves
        /// the outputs untouched.
        /// </summary>
        private bool getRead(string strrecvData, ref int nCh, ref List<int> list_nn)
        {
            int n = strrecvData.ToUpper().IndexOf("06020508FFE1");
            if (n == -1 || strrecvData.Count() < 2048)
            {
                return false;
            }
            string str2 = strrecvData.Substring(12, 2);
            // int.Parse reads the two characters as decimal, so "0A" would throw, and nothing here
            // catches it.
            nCh = int.Parse(str2);
            // Drops the first 14 and last 4 characters. The remainder must be a multiple of 8
            // long, or the Substring calls below throw.
            string s = strrecvData.Substring(14, strrecvData.Length - 18);
            for (int i = 0; i < s.Length; i += 8)
            {
                string s2 = s.Substring(i, 2);
                string s3 = s.Substring(i + 2, 2);
                string s4 = s.Substring(i + 4, 2);
                string s5 = s.Substring(i + 6, 2);
                // Reverses the byte order of each 8-digit group, so "10270000" becomes "00002710",
                // which gives 10000. Base-16 conversion is two's complement, so "FFFFFFFF" yields
                // -1. Values are appended to list_nn, which is not cleared first.
                string ss = s5 + s4 + s3 + s2;
                int result = Convert.ToInt32(ss, 16);
                list_nn.Add(result);
            }
            return true;

        }



       

        //获得SDK版本，日期
        SNDevice_DLL dll_SNDevice = new SNDevice_DLL();
        /// <summary>
        /// Only forwards to SNDevice_DLL; the reply is read by the overload below.
        /// </summary>
        public string getDeviceVersion()
        {
            return dll_SNDevice.getDeviceVersion();
        }
        /// <summary>
        /// Decodes the reply with getRecvInfo and accepts it only when the result is a device
        /// version, taking the first content item as the string. Any other result returns false and
        /// leaves strDeviceVersion unchanged.
        /// </summary>
        public bool getDeviceVersion(string strrecvData, ref string strDeviceVersion)
        {
            _stuReturnRes stuReturn = new _stuReturnRes(0);
            dll_SNDevice.getRecvInfo(ref strrecvData, ref stuReturn);
            if (stuReturn.eRead == eRead_DeviceSN._DeviceVersion)
            {
                strDeviceVersion = (string)stuReturn.list_oContent[0];
                return true;
            }
            else
                return false;
        }

        public string getSN()
        {
            return dll_SNDevice.getSN();
        }
        /// <summary>
        /// Same pattern as the version parser: returns true only for an _AllSN result, whose first
        /// content item is cast to string.
        /// </summary>
        public bool getSNRecv(string strrecvData, ref string strSN)
        {
            _stuReturnRes stuReturn = new _stuReturnRes(0);
            dll_SNDevice.getRecvInfo(ref strrecvData, ref stuReturn);
            if (stuReturn.eRead == eRead_DeviceSN._AllSN)
            {
                strSN = (string)stuReturn.list_oContent[0];
                return true;
            }
            else
                return false;
        }

        //设置IP
        ValraVo dll_setIP = new ValraVo();
        public void setIPParm()
        {
            dll_setIP.setIPParm();
        }

        /// <summary>
        /// Returns dll_setIP's result code unchanged and passes strResult through by ref.
        /// </summary>
        public int getRealIP(string strIP, ref string strResult)
        {
            return dll_setIP.getRealIP(strIP, ref strResult);
        }
    }

    /// <summary>
    /// Receive callback type. RegistEvent1 installs one handler of this type on both the serial and
    /// the TCP path.
    /// </summary>
    public delegate void delegateRecvInfo1(object o, int nlength);
    public delegate void delegateRecvInfo2(object o, int nlength);

}

/*
 * Builds and sends command frames for a lighting power controller, and decodes its replies. The
 * class caches one channel's settings through setters, copies them into a new DataSource to build
 * a hex-encoded frame, and sends frames over a serial port or a TCP link. Callers open a
 * transport, set the channel and values, call one of the get builders, and pass the returned
 * string to SendData. Replies reach the delegate given to RegistEvent1; getstatus decodes
 * acknowledgements and getreadInfo decodes a read-back frame after checking its checksum.
 * DataSource.isRead is a static flag that each builder sets before it builds, so every instance
 * shares it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net.Sockets;
using System.IO.Ports;
using System.Timers;
using BX_struct_space;

namespace 数字电源控制系统_Dll_space
{
    /// <summary>
    /// Callback shape for received data: the object carries what arrived and the int carries its
    /// length. RegistEvent1 gives one instance of this type to both the serial and the TCP
    /// receivers.
    /// </summary>
    public delegate void delegateRecvInfo1(object o, int nlength);

    public delegate void delegateRecvInfo2(object o, int nlength);
    

    public class 数字电源控制系统_Dll
    {
        /// <summary>
        /// TCP transport. It is created here and created again by connectTCPIP if it has become
        /// null.
        /// </summary>
        private BX_TCPIP tcpIP = new BX_TCPIP();
        /// <summary>
        /// Connection flags that SendData reads to choose a transport. bopenPort is checked first,
        /// so an open serial port wins even when TCP is also connected.
        /// </summary>
        private bool bopenPort = false;
        private bool bconnectTCP = false;

        /// <summary>
        /// The cached settings below start at these defaults. Only the setters and
        /// getData(_stuChParm) change them, and each builder copies them into a new DataSource on
        /// every call.
        /// </summary>
        private string strCh = "01";//通道号
        private bool chanleIsEnable = true;//通道开关
        private eTriggerMode wordMode = eTriggerMode.真有效;//工作模式
        private bool eleCurrentMode = false;//手动模式
        private int Bright = 10;//亮度值
        private int TwinkleTimes = 1;//PWM周期,也为闪烁次数
        private int synchroDelay = 10;//同步信号延时
        private int LightTime = 20;//同步信号宽度
        private int lightDelay = 10;//延时时间

        #region 串口任务
        /// <summary>
        /// 更新串口名列表
        /// </summary>
        public void UpdateSerialPort(ref List<string> list)
        {
            SerialPortUtils.UpdateSerialPort(ref list);
        }       
        /// <summary>
        /// 打开串口 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="bauValue"></param>
        /// <param name="stopBit"></param>
        /// <param name="checkBit"></param>
        /// <param name="dataBit"></param>
        public bool openSerialPort(string name, string bauValue,
            string stopBit, string checkBit, string dataBit)
        {
            // Converts the four text settings in place through ref and stores the parsed values in
            // SerialPortSource. The port initialiser then receives those properties.
            SerialPortSource.TransferData(ref bauValue, ref stopBit, ref checkBit, ref dataBit);//传送波特率、数据位、奇偶校验位、停止位

            // With a null or empty name nothing is opened and the old bopenPort value is returned,
            // so a port opened earlier still reports true.
            if (!(string.IsNullOrEmpty(name)))
                bopenPort = SerialPortUtils.InitialSerialPort(name, SerialPortSource.BauValue, SerialPortSource.DataBit,
             SerialPortSource.CheckBit, SerialPortSource.StopBit);
            return bopenPort;
        }
        /// <summary>
        /// 关闭串口
        /// </summary>
        public bool closeSerialPort()
        {
            bool bRet = SerialPortUtils.CloseSerialPort();
            // The flag is cleared only when the close succeeds; after a failed close SendData
            // still routes to the serial port.
            if(bRet)
            {
                bopenPort = false;
            }
            return bRet;
        }
        #endregion

        #region TCP
        /// <summary>
        /// 连接TCPIP
        /// </summary>
        /// <param name="strIP">IP地址</param>
        /// <param name="nport">端口号</param>
        public bool connectTCPIP(string strIP, int nport)
        {
            // Creates the transport again if it is null, then stores the result so SendData knows
            // whether TCP can be used. The port is passed as text.
            if (tcpIP == null)
                tcpIP = new BX_TCPIP();
            bconnectTCP = tcpIP.connectTCP(strIP, nport.ToString());

            return bconnectTCP;
        }

        public bool connectTCPIP(string strIP, int nPort,string strClientIP,int nClientPort)
        {
            if (tcpIP == null)
                tcpIP = new BX_TCPIP();
            // Works like the two-argument overload but also passes a client IP and a client port,
            // both as strings.
            bconnectTCP = tcpIP.connectTCP(strIP, nPort.ToString(), strClientIP, nClientPort.ToString());

            return bconnectTCP;
        }
        /// <summary>
        /// 断开TCP连接
        /// </summary>
        public bool UnconnectTCP()
        {
            // The flag is cleared and true is returned whatever UnConnect does, so SendData stops
            // using TCP either way.
            tcpIP.UnConnect();
            bconnectTCP = false;
            return true;
        }
        #endregion
        /// <summary>
        /// 设置通道
        /// </summary>
        public void setCH(string strCHNo)
        {
            // The setters only cache values; nothing reaches the device until a builder makes a
            // frame and SendData sends it. getreadInfo decodes channel texts "01" to "04", which
            // is this same two-digit form.
            strCh = strCHNo;
        }
        /// <summary>
        /// 设置通道开关
        /// </summary>
        public void setCHswitch(bool bon)
        {
            chanleIsEnable=bon;
        }
        /// <summary>
        /// 设置曝光模式
        /// </summary>
        public void setMode(eTriggerMode eMode)
        {
            wordMode = eMode;
        }
        /// <summary>
        /// 设置电流模式
        /// </summary>
        public void setMode2(bool bMode)
        {
            eleCurrentMode = bMode;
        }
        /// <summary>
        /// 设置亮度值
        /// </summary>
        public void setBright(int nBright)
        {
            Bright = nBright;
        }
        /// <summary>
        /// 设置频闪时间---也是周期时间
        /// </summary>
        public void setTwinkle(int ntwinkle)
        {
            TwinkleTimes = ntwinkle;
        }
        /// <summary>
        /// 设置同步延时时间
        /// </summary>
        public void setSynchroDelay(int nSyschrodalay)
        {
            synchroDelay = nSyschrodalay;
        }
        /// <summary>
        /// Caches the value that getData writes into DataSource.LightTime.
        /// </summary>
        public void setLightTime(int nlightTime)
        {
            LightTime = nlightTime;
        }
        /// <summary>
        /// 设置脉冲延时时间
        /// </summary>
        public void setLightDelay(int nlightDelay)
        {
            lightDelay = nlightDelay;
        }
        public string getsoftTriggerData()
        {
            // Only the cached channel goes into this frame. getstatus reports replies with order
            // code "03" as success.
            DataSource.isRead = false;//设置模块
            DataSource dataSou = new DataSource();
            dataSou.CHNum = strCh;
            string strOrder = "03";
            string strData = dataSou.ToOrderString_softwareTrigger(strOrder);

            return strData;
        }
        /// <summary>
        /// 重载整合数据串
        /// </summary>
        public string getData(_stuChParm stuParm)
        {
            // Overwrites every cached setting from the struct, so later calls to getData(),
            // getlightData and the other builders also use these values. The current mode is set
            // to false whatever the struct holds.
            this.strCh = stuParm.strCh;
            this.chanleIsEnable = stuParm.bOpen;
            this.wordMode = stuParm.eMode;
            this.eleCurrentMode = false;
            this.Bright = stuParm.nBright;
            this.TwinkleTimes = stuParm.nTwinkleTimes;
            this.synchroDelay = stuParm.nsynchroDelay;
            this.LightTime = stuParm.nLightTime;
            this.lightDelay = stuParm.nLightDelay;
            return getData();
        }
        public string getData()
        {
            // Each call builds a new DataSource from the cached fields, turning the numbers into
            // decimal text. ToOrderString then turns these values into the wire format.
            DataSource.isRead = false;//设置模块
            DataSource dataSou = new DataSource();
            dataSou.CHNum = strCh;
            dataSou.chanleIsEnable = chanleIsEnable;
            dataSou.Bright = Bright.ToString();
            dataSou.LightTime = LightTime.ToString();
            dataSou.lightDelay = lightDelay.ToString();
            dataSou.TwinkleTimes = TwinkleTimes.ToString();
            dataSou.synchroDelay = synchroDelay.ToString();
            dataSou.wordMode = wordMode;
            dataSou.eleCurrentMode = eleCurrentMode;

            string strData = dataSou.ToOrderString();

            return strData;
        }
        public string getReadData()
        {
            // Starts empty, so the caller gets "" if ToOrderRead throws before it writes the
            // frame. Exceptions are swallowed.
            string strData="";
            try
            {
                //读取模式
                DataSource.isRead = true;

                // The channel is passed by ref, so ToOrderRead may change the cached strCh.
                DataSource.ToOrderRead(ref strCh, out strData);
            }
            catch
            { }
            return strData;
        }
        /// <summary>
        /// Decodes one read-back frame into the ref outputs. It returns true only when the checksum
        /// matches, the channel field decodes to non-empty text and every numeric field parses. On
        /// false, some outputs may already have been written.
        /// </summary>
        public bool getreadInfo(string str, ref int Chanle,ref bool bopen, ref eTriggerMode Mode1, ref bool bMode2,ref int intbright,ref int intlightTime,ref int intlightdelay,ref int intteinkleTimes,ref int intsynchroDelay)
        {
            try
            {
                // Positions and widths count hex characters. Starting at 2 skips the first encoded
                // character, where HeartOrder's frames put the "$" marker. The fields then run one
                // after another from 2 to 60 with widths 4,4,2,4,4,8,8,8,8,8, and the checksum
                // sits at 62, after a two-character gap.
                string strOrder = UtilConverter.DivisonStr(str, 2, 4);
                string strChanl = UtilConverter.DivisonStr(str, 6, 4);//通道号
                string strOpen = UtilConverter.DivisonStr(str, 10, 2);//开关打开
                string strMode = UtilConverter.DivisonStr(str, 12, 4);//工作模式
                string strMode2 = UtilConverter.DivisonStr(str, 16, 4);//自动模式
                string strbright = UtilConverter.DivisonStr(str, 20, 8);//亮度
                string strlightTime = UtilConverter.DivisonStr(str, 28, 8);//光时
                string strlightdelay = UtilConverter.DivisonStr(str, 36, 8);//光延时
                string strTeinkleTimes = UtilConverter.DivisonStr(str, 44, 8);//闪烁次数
                string strsynchroDelay = UtilConverter.DivisonStr(str, 52, 8);//同步延时
                string strCheckNum = UtilConverter.DivisonStr(str, 62, 4);//校验码

                string checknum = "";
                // The checksum covers the fields in frame order except the automatic-mode field at
                // position 16, which is left out of this string.
                string strSourceValue = strOrder + strChanl + strOpen
                                     + strMode + strbright + strlightTime
                                     + strlightdelay + strTeinkleTimes
                                     + strsynchroDelay;

                //计算校验码
                UtilConverter.GetCheckNum(strSourceValue, out checknum);

                if (checknum.Equals(strCheckNum))
                {
                    string strChanlValue = "";
                    string strOpenValue = "";
                    string strModeValue = "";
                    string strMode2Value = "";
                    string strValue = "";
                    UtilConverter.HexToASCII(ref strChanl, out strChanlValue);
                    // A channel text other than "01" to "04" leaves Chanle unchanged, but decoding
                    // goes on.
                    if (strChanlValue != "")
                    {
                        switch (strChanlValue)
                        {
                            case "01": Chanle = 1; break;
                            case "02": Chanle = 2; break;
                            case "03": Chanle = 3; break;
                            case "04": Chanle = 4; break;
                        }

                        UtilConverter.HexToASCII(ref strOpen, out strOpenValue);
                        // Any value other than "A" or "5" leaves bopen as the caller passed it.
                        if (strOpenValue.Equals("A"))//开
                            bopen = true;
                        else if(strOpenValue.Equals("5"))
                            bopen = false;
                        UtilConverter.HexToASCII(ref strMode, out strModeValue);
                        // An unknown mode text leaves Mode1 unchanged.
                        switch(strModeValue)
                        {
                            // Only mode "5A" and "55" set bMode2 here; the separate current-mode field
                            // below may overwrite it again.
                            case "5A": Mode1 = eTriggerMode.真有效;bMode2 = true;break;
                            case "55": Mode1 = eTriggerMode.真有效; bMode2 = false; break;
                            case "AA": Mode1 = eTriggerMode.电位有效; break;
                            case "A5": Mode1 = eTriggerMode.假有效; break;
                            case "A0": Mode1 = eTriggerMode.频闪; break;
                            case "AF": Mode1 = eTriggerMode.同步触发; break;
                            case "AC": Mode1 = eTriggerMode.软件触发; break;
                            case "AE": Mode1 = eTriggerMode.外部守望; break;
                            case "AB": Mode1 = eTriggerMode.脉冲; break;
                            case "AD": Mode1 = eTriggerMode.常亮; break;
                            case "5D": Mode1 = eTriggerMode.关闭; break;
                        }
                        // Only "AA" and "55" change bMode2 here; any other text keeps what the
                        // mode switch left.
                        UtilConverter.HexToASCII(ref strMode2, out strMode2Value);//自动判断
                        if (strMode2Value == "AA") bMode2 = true; else if (strMode2Value == "55") bMode2 = false;
                        // After ASCII decoding, each numeric field is hex text parsed with base
                        // 16; for example, "0064" becomes 100. Text that is not hex throws, and
                        // the catch turns that into false.
                        strValue = ""; UtilConverter.HexToASCII(ref strbright, out strValue); intbright = Convert.ToInt32(strValue, 16);//亮度
                        strValue = ""; UtilConverter.HexToASCII(ref strlightTime, out strValue); intlightTime = Convert.ToInt32(strValue, 16);//光照时间
                        strValue = ""; UtilConverter.HexToASCII(ref strlightdelay, out strValue); intlightdelay = Convert.ToInt32(strValue, 16);//延时时间
                        strValue = ""; UtilConverter.HexToASCII(ref strTeinkleTimes, out strValue); intteinkleTimes = Convert.ToInt32(strValue, 16);//频闪频率
                        strValue = ""; UtilConverter.HexToASCII(ref strsynchroDelay, out strValue); intsynchroDelay = Convert.ToInt32(strValue, 16);//同步延时时间
                        // After a successful decode the static flag is left in read mode.
                        DataSource.isRead = true;
                    }
                    else return false;

                }
                else return false;
                
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 心跳命令
        /// </summary>
        public string HeartOrder()
        {
            string strHeart = "";
            string strTemp1 = "";//$
            string strTemp2 = "";//设置码
            string strTemp3 = "";//数据码
            string strTemp5 = "";//执行码

            UtilConverter.ASCITOHex("$", out strTemp1);//开始吗
            UtilConverter.ASCITOHex("02", out strTemp2);//设置码 
            UtilConverter.ASCITOHex("5555", out strTemp3);//设置固定码 
            UtilConverter.ASCITOHex("*", out strTemp5);//执行运行码

            // The checksum covers only the setting code and the fixed data, not the "$" and "*"
            // markers. The frame is start marker, code, data, "*", checksum, then carriage return
            // and line feed as "0D0A".
            string strSource = strTemp2 + strTemp3;
            string strCheckNum = "";
            UtilConverter.GetCheckNum(strSource, out strCheckNum);//计算校验码
            //总数据
            strHeart = strTemp1 + strTemp2 + strTemp3 + strTemp5 + strCheckNum + @"0D0A";
            return strHeart;
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="Data"></param>
        public void SendData(string Data)
        {
            // Serial has priority. When neither flag is set, the data is dropped and no error is
            // raised.
            if (bopenPort)
                SerialPortUtils.SendData(Data);
            else if(bconnectTCP)
                tcpIP.sendData(Data);
            
        }
        #region 事件1
        /// <summary>
        /// 将回调接收到的数据传给一个委托
        /// </summary>
        /// <param name="recv1"></param>
        public void RegistEvent1(ref delegateRecvInfo1 recv1)
        {
            // The same delegate goes to both transports and replaces any earlier registration, so
            // one handler sees replies from whichever link is active.
            SerialPortUtils._recv1 = recv1;
            tcpIP._recv1 = recv1;
        }
        #endregion
        /// <summary>
        /// Checks an acknowledgement frame and turns it into a message. The order field is at 2,
        /// the data at 6 and the result at 10, each four hex characters, and the checksum is at 16
        /// after a two-character gap. The checksum is computed over the hex fields before the order
        /// is decoded to text.
        /// </summary>
        public string getstatus(string str)
        {
            string strResult = "";
            string strHex = "";
            UtilConverter.HexToASCII(ref str, out strHex);
            string strOrder = UtilConverter.DivisonStr(str, 2, 4);//命令码
            string strData = UtilConverter.DivisonStr(str, 6, 4);
            string strResultState = UtilConverter.DivisonStr(str, 10, 4);
            string strCheckResult = UtilConverter.DivisonStr(str, 16, 4);
            string strSource = strOrder + strData + strResultState;
            string strsNum = "";
            UtilConverter.GetCheckNum(strSource, out strsNum);//计算校验码
            UtilConverter.HexToASCII(ref strOrder, out strOrder);
            // Replies with order "00" carry a result code. A code outside "00" to "08" gives an
            // empty string.
            if(strsNum.Equals(strCheckResult)&&strOrder.Equals("00"))
            {
                UtilConverter.HexToASCII(ref strResultState, out strsNum);
                switch(strsNum)
                {
                    case "00":
                        strResult = "配置成功"; break;
                    case "01" :
                        strResult = "命令不完整"; break;
                    case "02" :
                        strResult = "校验和失败" ; break;
                    case "03":
                        strResult = "通道号不对，大于" ; break;
                    case "04" :
                        strResult = "通道开关不是5或A"; break;
                    case "05" :
                        strResult = "工作模式错误"; break;
                    case "06" :
                        strResult = "亮度控制有误"; break;
                    case "07" :
                        strResult = "PWM周期有误，小于20"; break;
                    case "08" :
                        strResult = "PWM脉宽小于周期"; break;
                    default: break;
                }
               
            }
           else if (strsNum.Equals(strCheckResult) && strOrder.Equals("02"))
            {
                // "02" is the setting code HeartOrder sends, so this branch covers the heartbeat
                // reply.
                strResult = "heatOK";
            }
            else if (strsNum.Equals(strCheckResult) && strOrder.Equals("03"))
            {
                strResult = "配置成功";
            }
            else if (strsNum.Equals(strCheckResult) && strOrder.Equals("04"))
            {
                strResult = "配置成功";
            }
            else if(strsNum.Equals(strCheckResult)&&strOrder.Equals("05"))
            {
                strResult = "配置成功";
            }
            else if (strsNum.Equals(strCheckResult) && strOrder.Equals("06"))
            {
                strResult = "OK-Timer";
            }
            else strResult = "校验码错误";
           
            // A frame whose checksum is valid but whose order code none of the branches above
            // handle also gets the checksum-error text.
            return strResult;
        }
        /// <summary>
        /// 把IP地址转化为Ip
        /// </summary>
        /// <param name="ipstring"></param>
        private byte[] getByteFromIPstring(string ipstring)
        {
            byte[] result = new byte[4];
            string[] tempstr = new string[4];
            int i = 0;
            int j = 0;

            while (ipstring.Length > 0)
            {
                // The index moves before each test, so position 0 of each remaining part is never
                // checked for a dot.
                i++;
                if (i >= ipstring.Length)
                    break;
                if (ipstring[i] == '.')
                {
                    tempstr[j] = ipstring.Substring(0, i);
                    ipstring = ipstring.Substring(i + 1, ipstring.Length - (i + 1));
                    j++;
                    i = 0;
                }
            }
            tempstr[j] = ipstring;

            i = 0;
            for (i = 0; i < 4; i++)
                result[i] = Convert.ToByte(tempstr[i]);

            return result;        
        }
        /// <summary>
        /// 把端口转化为 8位，HEX
        /// </summary>
        /// <param name="port"></param>
        private byte[] getByteFromPortstring(string port)
        {
           
            // int.Parse throws on text that is not a number. Port 502 becomes "1F6", is padded to
            // "01F6" and returns {0x01, 0xF6}. Port 0 gives "" and is padded to "0000". A value
            // that needs more than four hex digits is neither padded nor cut.
            int num = int.Parse(port);

            string strhex = c10_c16(num);
            StringBuilder strBuilder = new StringBuilder();

           if (strhex.Length < 4)
            {
                int i = 0;
                for (i = 0; i < 4 - strhex.Length; i++)
                {
                    strBuilder.Append("0");
                }
                strBuilder.Append(strhex);

                strhex = strBuilder.ToString();
            }


            return getHexData(strhex);
        }

        private string c10_c16(int num)
        {
            string result = "";
            // Takes one hex digit per power of 16. For 502: seed 1 gives 6, seed 16 gives 31 % 16
            // = 15 (F), seed 256 gives 1, and seed 4096 ends the loop, so the result is "1F6".
            // Zero or negative input returns an empty string.
            int seed = 1;
            while (seed <= num)
            {
                int temp = (num / seed) % 16;
                string p = "";
                switch (temp)
                {
                    case 10: p = "A"; break;
                    case 11: p = "B"; break;
                    case 12: p = "C"; break;
                    case 13: p = "D"; break;
                    case 14: p = "E"; break;
                    case 15: p = "F"; break;

                    default: p = temp.ToString(); break;
                }
                result = p + result;
                seed = seed * 16;

            }
            return result;
        }

        /// <summary>
        /// 把16进制字符串转化为字节数组
        /// </summary>
        /// <param name="strData">要转化的字符串</param>
        /// <returns>返回字节数组</returns>
        private byte[] getHexData(string strData)
        {
            // Works through the static Program.TempStr and Program.TempByte, so it shares them
            // with any other code that uses them. Each call allocates a new array before filling
            // it.
            Program.TempStr = strData;
            Program.TempStr = Program.TempStr.Replace(" ", ""); //去掉空格
            string strTemp = string.Empty;
            Program.TempByte = new byte[Program.TempStr.Length / 2];
            for (int i = 0; i < Program.TempStr.Length / 2; i++)
            {
                strTemp = Program.TempStr.Substring(i * 2, 2);
                // A pair that fails to parse leaves its byte at 0. With an odd length, the integer
                // division drops the last digit.
                byte.TryParse(strTemp, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[i]);
            }

            return Program.TempByte;
        }

        /// <summary>
        /// 通道开和关
        /// </summary>
        /// <param name="bOpen">true:表示开 flase:表示关</param>
        public string getSwitchData(bool bOpen)
        {
            DataSource.isRead = false;//设置模块
            DataSource dataSou = new DataSource();
            dataSou.CHNum = strCh;
            // Only the cached channel and the on/off flag go into this frame, under order code
            // "04".
            string strOrder = "04";
            string strData = dataSou.ToOrderString_switch(strOrder, bOpen);

            return strData;
        }
        public string getlightData()
        {
            DataSource.isRead = false;//设置模块
            DataSource dataSou = new DataSource();
            // A brightness-only frame under order code "05", built from the cached channel and
            // brightness.
            string strOrder = "05";
            dataSou.CHNum = strCh;
            dataSou.Bright =Bright.ToString();            
      
            string strData = dataSou.ToOrderString_light(strOrder);

            return strData;
        }
        /// <summary>
        /// 获取设定外触发守护变灯时间数据串
        /// </summary>
        public string getTimerData(string strCh,uint dTimerValue)
        { 
            DataSource.isRead = false;//设置模块
            DataSource dataSou = new DataSource();
            string strOrder = "06";
            // Uses the channel passed in, which hides the cached strCh field, so setCH has no
            // effect on this frame. getstatus answers order "06" with "OK-Timer".
            dataSou.CHNum = strCh;
            dataSou.TimerValue = dTimerValue;
            string strData;

            strData = dataSou.ToOrderString_TimerValue(strOrder);

            return strData;
        }
    }
}

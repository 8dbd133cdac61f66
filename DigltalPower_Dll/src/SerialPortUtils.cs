/*
 * Manages a single static SerialPort for the whole process. InitialSerialPort replaces the port,
 * opens it with the given settings and attaches comm_DataReceived. SendData turns a hex string
 * into bytes and writes it. comm_DataReceived gathers incoming bytes in buffer until they end with
 * CR LF, then passes them to _recv1 as uppercase hex text. numTotal and buffer are shared between
 * SendData and the receive event, which SerialPort raises on a secondary thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Linq;
using DigltalPower_Dll_space;
namespace DigltalPower_Dll_space
{
    class SerialPortUtils
    {
        /// <summary>
        /// Called from the DataReceived event with the frame as uppercase hex text and its
        /// character count. It must be set before the port receives data.
        /// </summary>
        internal static delegateRecvInfo1 _recv1;//初始化的时候等于自定义的函数//把接收的数据回显到窗口上
        //添加接收数据的变量
        public static int numTotal = 0;
        /// <summary>
        /// Collects one frame of at most 1024 bytes; numTotal is how many bytes are filled.
        /// </summary>
        public static byte[] buffer = new byte[1024];
        /// <summary>
        /// Read space for a single event, so each event takes at most 1024 bytes.
        /// </summary>
        public static byte[] tempBuffer = new byte[1024];
        /// <summary>
        /// Replaced after every callback, so each frame's text starts empty.
        /// </summary>
        private static StringBuilder strData = new StringBuilder();

        private static bool flag = false;
        /// <summary>
        /// RecvInfo1
        /// </summary>
        /// <param name="strrecv"></param>
        public delegate void DelegateRecvInfo1(string strrecv);
        /// <summary>
        /// delegate
        /// </summary>
        public static DelegateRecvInfo1 delegateRecvInfo1;//接收串口数据
        /// <summary>
        /// delegate
        /// </summary>
        /// <param name="strrecv"></param>
        public delegate void DelegateRecvInfo2(string strrecv);//send Data to SerialPort 
        /// <summary>
        /// delegate
        /// </summary>
        public static DelegateRecvInfo2 delegateRecvInfo2;//发送串口数据

        /// <summary>
        /// Static, so the process has one port at a time; InitialSerialPort replaces it.
        /// </summary>
        private static SerialPort sp;
        /// <summary>
        /// PortName and BaudRate only store values on the instance; the static methods open the
        /// port from their own parameters.
        /// </summary>
        private string portName;        
        private int baudRate;    //保存波特率
        //设置串口值域
        private static int BaurateValue;   //波特率
        /// <summary>
        /// Saved by the four-argument OpenSerialPort for the no-argument overload to use.
        /// </summary>
        private static int DataBitValue;   //数据位
        private static Parity CheckValue;  //校验
        private static StopBits StopBitValue; //停止位

        /// <summary>
        /// 可用的串口号
        /// </summary>
        public static string[] portsValue;
        //属性保护类变量
        public string PortName
        {
            get { return this.portName; }
            set { this.portName = value; }
        }

        public int BaudRate
        {
            get { return this.baudRate; }
            set { this.baudRate = value; }
        }

        /// <summary>
        /// 传入串口的各个参数并打开串口
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="baudRate"></param>
        /// <param name="DataBit"></param>
        /// <param name="check"></param>
        /// <param name="stopBit"></param>
        /// <returns>true 成功, false 失败</returns>
        public static bool InitialSerialPort(string portName, int baudRate, int DataBit, Parity check, StopBits stopBit)
        {
            //当不等于空的时候，关闭这个串口
            if (sp != null && sp.IsOpen)
            {
                // The old port is closed only if it is open, before a new SerialPort replaces it.
                sp.Close();
            }
            sp = new SerialPort(portName, baudRate);
            // The new port is still closed, so OpenSerialPort opens it and applies the settings.
            return OpenSerialPort(baudRate,DataBit,check,stopBit);
        }

        /// <summary>
        /// 按保存的参数打开串口
        /// </summary>
        /// <returns></returns>
        private static bool OpenSerialPort()
        {
            // If the port is already open, this returns true without applying the saved settings.
            // An exception from Open or from any setting returns false.
            if (sp != null && !sp.IsOpen)
            {
                try
                {
                    sp.Open();
                    sp.BaudRate = BaurateValue;//设置波特率
                    sp.DataBits = DataBitValue;//设置数据位
                    sp.StopBits = StopBitValue;//设置停止位
                    sp.Parity = CheckValue;//设置校验位
                    sp.ReceivedBytesThreshold = 1;//接受字节的阈值
                    sp.DtrEnable = true;//data terminal ready
                    sp.RtsEnable = true;//request to send 允许可被请求发送
                    sp.ReadTimeout = -1;//读取超时为-1//永不过期
                    //事件处理
                    sp.DataReceived += comm_DataReceived;//binding event
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;

        }


        private static bool OpenSerialPort(int baudRate, int DataBit, Parity check, StopBits stopBit)
        {
            // The values are saved before opening, even if the open then fails.
            BaurateValue = baudRate;
            DataBitValue = DataBit;
            CheckValue =check;
            StopBitValue =stopBit;

            // The handler is attached only after Open and every setting succeed, and a fresh
            // SerialPort from InitialSerialPort starts with no handler.
            if (sp != null && !sp.IsOpen)
            {
                try
                {
                    sp.Open();
                    sp.BaudRate = baudRate;//设置波特率
                    sp.DataBits = DataBit;//设置数据位
                    sp.StopBits = stopBit;//设置停止位
                    sp.Parity = check;//设置校验位
                    sp.ReceivedBytesThreshold = 1;//接受字节的阈值
                    sp.DtrEnable = true;//data terminal ready
                    sp.RtsEnable = true;//request to send 允许可被请求发送
                    sp.ReadTimeout = -1;//读取超时为-1//永不过期
                    //事件处理
                    sp.DataReceived += comm_DataReceived;//binding event
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;

        }
        #region serialPortDataReceivedEvent
        //收到串口的数据的时候
        private static void comm_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            //结算当前数据实际接受数据字节数为nrecv
            int nrecv = Math.Min(sp.BytesToRead, tempBuffer.Length);
            //从串口中读取数据
            sp.Read(tempBuffer, 0, nrecv);
            // numTotal is reset by SendData, after each reply and when the bytes would no longer
            // fit in the 1024-byte buffer.
            if (numTotal + nrecv > buffer.Length)
            {
                // Setting numTotal to 0 discards the partial frame; e.g. 1020 bytes held plus 10
                // new ones start over with just the new 10.
                numTotal = 0;
            }
            //将临时读取的值追加到 buffer中
            Array.Copy(tempBuffer, 0, buffer, numTotal, nrecv);
            //收到帧尾时再进行回调
            sp.DiscardOutBuffer();
            numTotal = numTotal + nrecv;
            // Callback fires once the bytes collected end with the frame's CR LF.
            if (numTotal >= 2 && buffer[numTotal - 2] == 0x0D && buffer[numTotal - 1] == 0x0A)//帧尾
            {
                // Each byte value goes through IntToHex as decimal text and comes out as two
                // uppercase hex digits, e.g. 13 -> "0D".
                for (int i = 0; i < numTotal; i++)
                {
                    string str = UtilConverter.IntToHex(buffer[i].ToString(), 2);

                    if (!str.Equals("error"))
                    {
                        strData.Append(str);
                    }
                }
                // The length passed is in hex characters, twice the byte count: a 12-byte frame
                // gives 24.
                _recv1(strData.ToString(), (numTotal * 2));
                //回调之后清空字符串缓存
                strData = new StringBuilder();
                numTotal = 0;
            }

        }
        #endregion
        private static void ErrorEvent(object sender, SerialErrorReceivedEventArgs e)
        {
        }

        public static bool SendData(string data)
        {

            try
            {
                // Resetting the count here means the reply is collected from the start of buffer.
                numTotal = 0;
                Program.TempStr = data;
                Program.TempStr = Program.TempStr.Replace(" ", "");//去掉空格
                string Temp = string.Empty;
                Program.TempByte = new byte[Program.TempStr.Length / 2];//两个字符代表一个16进制
                for (int i = 0; i < Program.TempStr.Length / 2; i++)
                {
                    Temp = Program.TempStr.Substring(i * 2, 2);
                    byte.TryParse(Temp, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[i]);//将字符串转换为字节类型
                }
                if (sp != null && sp.IsOpen)
                {
                    // Unread received bytes are dropped before writing, so they are not taken as
                    // the start of the reply.
                    sp.DiscardInBuffer();
                    sp.Write(Program.TempByte, 0, Program.TempByte.Length);
                    return true;
                }
                else
                {
                    // A port that is null or closed returns false without writing anything.
                    return false;
                }
            }
            catch (Exception)
            {

            }
            return false;
        }

        #region 关闭串口
        /// <summary>
        /// 刷新可用串口列表
        /// </summary>
        /// <param name="listPort"></param>
        public static void UpdateSerialPort(ref List<string> listPort)
        {
            string[] ports = SerialPort.GetPortNames();
            portsValue = new string[ports.Count()];
            // portsValue becomes the same array as ports, so the in-place sort below also sorts
            // portsValue.
            portsValue = ports;
            int i = 0;
            foreach (var item in ports)
            {
                portsValue[i] = item;
                i++;
            }
            Array.Sort(ports);
            foreach (string sPort in ports)
            {
                // Names are appended to the caller's list, which is not cleared here, so a second
                // call adds them again.
                listPort.Add(sPort);
            }
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns></returns>
        internal static bool CloseSerialPort()
        {

            try
            {
                // sp is kept after closing; only a failing Close returns false.
                if (sp != null && sp.IsOpen)
                {
                    sp.Close();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}

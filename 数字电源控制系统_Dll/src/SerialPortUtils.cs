/*
 * Drives one static SerialPort shared by the whole library. InitialSerialPort closes an open port,
 * creates a new one and opens it through OpenSerialPort. OpenSerialPort stores and applies the
 * settings and subscribes comm_DataReceived. That handler gathers bytes until a CR LF ends a
 * reply, then passes the reply to _recv1 as uppercase hex. SendData resets the gathered count
 * before writing, so the next reply builds up from the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;

namespace 数字电源控制系统_Dll_space
{
    /// <summary>
    /// Static wrapper for a single shared serial port. Received bytes build up in buffer until a
    /// reply's closing CR LF is reached.
    /// </summary>
    class SerialPortUtils
    {
        /// <summary>
        /// Number of valid bytes at the start of buffer for the reply being gathered.
        /// </summary>
        public static int numTotal = 0;
        public static byte[] buffer = new byte[1024];
        public static byte[] tempBuffer = new byte[1024];
        private static StringBuilder strData = new StringBuilder();
        private static bool flag = false;
        /// <summary>
        /// Called with each complete reply as hex text and its length in characters. It runs on the
        /// thread that raises DataReceived, not the UI thread.
        /// </summary>
        internal static delegateRecvInfo1 _recv1;//这里须要进行定义


        //远程---推送
        public delegate void DelegateRecvInfo1(string strrecv);
        public delegate void DelegateRecvInfo2(string strrecv);
        public static DelegateRecvInfo1 delegateRecvInfo1;
        public static DelegateRecvInfo2 delegateRecvInfo2;
        private static System.IO.Ports.SerialPort sp;
        private string portName;
        private int baudRate;
        private static int BaurateValue;
        private static int DataBitValue;
        private static Parity CheckValue;
        private static StopBits StopBitValue;

        public static string[] portsValue;

        public string PortName { get => portName; set => portName = value; }
        public int BaudRate { get => baudRate; set => baudRate = value; }
        /// <summary>
        /// The settings are kept so the parameterless OpenSerialPort can reopen with them. Returns
        /// false only if opening or applying a setting throws.
        /// </summary>
        public static bool InitialSerialPort(string portName, int baudRate, int DataBit, Parity check, StopBits stopBit)
        {
            if (sp != null && sp.IsOpen)
            {
                sp.Close();
            }
            sp = new System.IO.Ports.SerialPort(portName, baudRate);
            return OpenSerialPort(baudRate, DataBit, check, stopBit);
        }
        /// <summary>
        /// Reopens the existing port object with the settings stored by the last InitialSerialPort.
        /// Returns true without doing anything when there is no port or it is already open.
        /// </summary>
        private static bool OpenSerialPort()
        {
            if (sp != null && !sp.IsOpen)
            {
                try
                {                    
                    sp.Open();//打开端口 
                    sp.BaudRate = BaurateValue;//波特率
                    sp.DataBits = DataBitValue;//数据位
                    sp.StopBits = StopBitValue;//停止位
                    sp.Parity = CheckValue;//校验位
                    sp.ReceivedBytesThreshold = 1;//端口最小字节数
                    sp.DtrEnable = true;
                    sp.RtsEnable = true;                   
                    sp.ReadTimeout = -1;
                    //添加事件注册
                    sp.DataReceived += comm_DataReceived;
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
            BaurateValue = baudRate;
            DataBitValue = DataBit;
            CheckValue = check;
            StopBitValue = stopBit;
            if (sp != null && !sp.IsOpen)
            {
                try
                {                    
                    sp.Open();//打开端口 
                    sp.BaudRate = baudRate;//波特率
                    sp.DataBits = DataBit;//数据位
                    sp.StopBits = stopBit;//停止位
                    sp.Parity = check;//校验位
                    // A threshold of 1 raises DataReceived for each byte that arrives, and a
                    // ReadTimeout of -1 lets reads wait without limit.
                    sp.ReceivedBytesThreshold = 1;//端口最小字节数
                    sp.DtrEnable = true;
                    sp.RtsEnable = true;                   
                    sp.ReadTimeout = -1;
                    //添加事件注册
                    sp.DataReceived += comm_DataReceived;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }
        private static void comm_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Reads the count seen now, at most one temp buffer, so bytes that arrive mid-handler
            // are left for the next event.
            int n = Math.Min(sp.BytesToRead, tempBuffer.Length);//先记录下来，避免某种原因，人为的原因，操作几次之间时间长，缓存不一致
            sp.Read(tempBuffer, 0, n);
            // Appends at numTotal. The count is reset by SendData, after each reply and when the
            // bytes would no longer fit, so each reply builds up from the start of buffer.
            if (numTotal + n > buffer.Length)
            {
                numTotal = 0;
            }
            Array.Copy(tempBuffer, 0, buffer, numTotal, n);
            sp.DiscardOutBuffer();
            numTotal += n;

            // A reply is passed on when the bytes collected end with the frame's CR LF.
            if (numTotal >= 2 && buffer[numTotal - 2] == 0x0D && buffer[numTotal - 1] == 0x0A)
            {
                for (int i = 0; i < numTotal; i++)
                {
                    // Each byte becomes two uppercase hex digits, e.g. 13 gives "0D". A byte's
                    // decimal text always parses, so the "error" check drops nothing.
                    string str = UtilConverter.IntToHex(buffer[i].ToString(), 2);
                    if (!str.Equals("error"))
                    {
                        strData.Append(str);
                    }
                }
                // The length is twice the byte count, e.g. a 12-byte reply is passed with 24.
                _recv1(strData.ToString(), numTotal * 2);
                strData = new StringBuilder();
                numTotal = 0;
            }
        }
        private static void ErrorEvent(object sender, SerialErrorReceivedEventArgs e)
        {
        }
        /// <summary>
        /// Returns false when the port is missing or closed, or when a step throws. Pairs that are
        /// not hex are sent as 0.
        /// </summary>
        public static bool SendData(string data)
        {
            try
            {
                numTotal = 0;//清空接收计数
                Program.TempStr = data;
                Program.TempStr = Program.TempStr.Replace(" ", "");
                string strTemp = string.Empty;
                Program.TempByte = new byte[Program.TempStr.Length / 2];
                for (int i = 0; i < Program.TempStr.Length / 2; i++)
                {
                    strTemp = Program.TempStr.Substring(i * 2, 2);
                    byte.TryParse(strTemp, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[i]);
                }
                if (sp != null && sp.IsOpen)
                {
                    sp.DiscardInBuffer();//清空接受数据缓冲区  
                    sp.Write(Program.TempByte, 0, Program.TempByte.Length);
                    return true;
                }
                return false;
            }
            catch(Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// portsValue ends up as the same array as ports, so the in-place sort orders it too. Names
        /// are appended to listPort without clearing it first.
        /// </summary>
        public static void UpdateSerialPort(ref List<string>listPort)
        {
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
            portsValue = new string[ports.Count()];
            portsValue = ports;
            int i = 0;
            foreach (string s in ports)
            {
                portsValue[i] = s;
                i++;
            }
            System.Array.Sort(ports);//    排下序  
            foreach (string port in ports)
            {
                listPort.Add(port);
            }


        }
        //关闭串口
        internal static bool CloseSerialPort()
        {
            // Returns true when there is no port or it is already closed, and false only if Close
            // throws.
            try
            {
                if (sp != null)
                {
                    if (sp.IsOpen)
                    {
                        sp.Close();
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}

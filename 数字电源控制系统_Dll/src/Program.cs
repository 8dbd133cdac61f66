/*
 * Static fields shared by the library's classes.
 */
using BX_struct_space;

namespace 数字电源控制系统_Dll_space
{
    class Program
    {
        public static string IpPlc = string.Empty;
        public static string Port = string.Empty;
        public static string Header = string.Empty;
        public static string Data = string.Empty;
        public static string CheckMode = string.Empty;
        public static int CheckNum = 0;
        public static string EndByte;
        public static int EndByteSg = 0;
        public static byte[] imbuffer = new byte[300];
        public static byte[] ombuffer = new byte[300];
        public static string Send;
        public static int count = 0;
        /// <summary>
        /// Replaced, together with TempStr, by BX_TCPIP.getHexData and SerialPortUtils.SendData
        /// with a new array sized to each frame.
        /// </summary>
        public static byte[] TempByte = new byte[300];
        public static bool IsReg = false;
        public static bool Runable = false;
        public static string OutDate = "2013-12-31";
        public static string TempStr;
        public static string Mac;
        public static string Licenses;
    }

}

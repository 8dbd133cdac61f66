/*
 * Holds static fields shared across the library. TempStr and TempByte are the scratch space that
 * PowerTcpClient.getHexData and SerialPortUtils.SendData both use for hex-to-byte conversion, so
 * each of those calls overwrites the other's values.
 */
using System.Net.Sockets;
using System.IO.Ports;
using DigltalPower_Dll_space;

namespace DigltalPower_Dll_space
{
    class Program
    {
        public static int CheckNum = 0;
        public static string EndByte;
        public static int EndByteSg = 0;
        public static string Send;
        public static int count = 0;
        public static string IpPlc = string.Empty;
        public static string Port = string.Empty;
        public static string Header = string.Empty;
        public static string Data = string.Empty;
        public static string CheckMode = string.Empty;
        public static byte[] imbuffer = new byte[300];
        public static byte[] ombuffer = new byte[300];
        /// <summary>
        /// A new array replaces this on each conversion, so the 300-byte size does not limit frame
        /// length.
        /// </summary>
        public static byte[] TempByte = new byte[300];

        public static bool IsReg = false;
        public static bool Runable = false;
        public static string OutDate = "2013-12-31";
        public static string TempStr;//供计算缓存数据使用
        public static string Mac;
        public static string Licenses;
    }
}

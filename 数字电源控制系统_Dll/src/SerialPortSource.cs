/*
 * Turns serial settings given as text into static fields for opening a port.
 */
using System.IO.Ports;
using System.Windows.Forms;

namespace 数字电源控制系统_Dll_space
{
    class SerialPortSource
    {
        public static int BauValue = 0;
        public static int DataBit;
        public static StopBits StopBit;
        public static Parity CheckBit = Parity.None;

        /// <summary>
        /// Baud rate and data bits must be decimal text. int.Parse throws on anything else, and the
        /// exception is not caught here. The ref parameters are only read.
        /// </summary>
        public static bool TransferData(ref string bauValue, ref string stopBitValue, ref string checkBit, ref string dataBit)
        {
            bool bResult = false;
            if (bauValue != null && bauValue != "")//波特率
            {
                BauValue = int.Parse(bauValue);
                bResult = true;
            }
            else
            {
                bResult = false;
            }
            if (stopBitValue != null && stopBitValue != "")//停止位
            {
                // Text other than the four listed cases leaves StopBit at its previous value,
                // which starts as StopBits.None.
                switch (stopBitValue)
                {
                    case "None":
                        StopBit = StopBits.None;
                        break;
                    case "1":
                        StopBit = StopBits.One;
                        break;
                    case "1.5":
                        StopBit = StopBits.OnePointFive;
                        break;
                    case "2":
                        StopBit = StopBits.Two;
                        break;
                }
                bResult = true;
            }
            else
            {
                bResult = false;
            }
            if (checkBit != null && checkBit != "")//校验位
            {
                // Unrecognised text keeps the previous parity.
                switch (checkBit)
                {
                    case "None":
                        CheckBit = Parity.None;
                        break;
                    case "Even":
                        CheckBit = Parity.Even;
                        break;
                    case "Odd":
                        CheckBit = Parity.Odd;
                        break;
                    case "Mark":
                        CheckBit = Parity.Mark;
                        break;
                    case "Space":
                        CheckBit = Parity.Space;
                        break;
                }
            }
            else
            {
                bResult = false;
            }
            if (dataBit != null && dataBit != "")//数据位 8位
            {
                DataBit = int.Parse(dataBit);
            }
            else
            {
                bResult = false;
            }
            return bResult;
        }
    }
}

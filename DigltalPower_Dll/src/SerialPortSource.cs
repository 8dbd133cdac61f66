/*
 * Turns serial settings given as text into the static fields BauValue, StopBit, CheckBit and
 * DataBit. TransferData returns true only when all four strings are non-empty. Baud rate and data
 * bits go through Int32.Parse, so non-numeric text throws to the caller.
 */
using System;
using System.IO.Ports;
using DigltalPower_Dll_space;

namespace DigltalPower_Dll_space
{
    internal class SerialPortSource
    {
        public static int BauValue;
        public static int DataBit;
        public static StopBits StopBit;
        public static Parity CheckBit;


        /// <summary>
        /// 传输数据
        /// </summary>
        /// <param name="bauValue"></param>
        /// <param name="stopBitValue"></param>
        /// <param name="checkBit"></param>
        /// <param name="dataBit"></param>
        /// <returns></returns>
        public static bool TransferData(ref string bauValue, ref string stopBitValue, ref string checkBit, ref string dataBit)
        {
            bool bflag = false;
            if (bauValue != null && bauValue != "")
            {
                // Only a non-empty baud rate sets the flag to true. Each later empty field clears
                // it, so any single empty field makes the result false.
                BauValue = Int32.Parse(bauValue);//转换数据类型
                bflag = true;
            }
            else
            {
                bflag = false;
            }
            if (stopBitValue != null && stopBitValue != "")//转换数据类型
            {
                // Text other than these cases leaves StopBit at its previous value and does not
                // clear the flag; the parity switch below behaves the same way.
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
            }
            else
            {
                bflag = false;
            }


            if (checkBit != null && checkBit != "")//校验位转换
            {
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
                bflag = false;
            }

            if (dataBit != null && dataBit != "")//数据位转换
            {
                // Data bits are stored as parsed, with no range check.
                DataBit = Int32.Parse(dataBit);

            }
            else
            {
                bflag = false;
            }

            return bflag;

        }
    }
}

// Example for DigltalPower_Dll (004), the library the WPF program drives: connects to a
// controller (or the stand-in in stubs/) as the program's 连接 does, prints the firmware version
// and serial number, sends one channel's parameters, reads them back and prints the result.
//   Example004 [address] [port]
using System;
using System.Collections.Concurrent;
using BX_struct_space;
using DigltalPower_Dll_space;

namespace Example004
{
    static class Program
    {
        static readonly BlockingCollection<string> replies = new BlockingCollection<string>();

        static string Exchange(DigltalPower_Dll dll, string frame)
        {
            dll.SendData(frame);
            string reply;
            return replies.TryTake(out reply, 5000) ? reply : "";
        }

        static int Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 5000;

            var dll = new DigltalPower_Dll();
            // The callback adds each reply as a string for Exchange to take; any other object type
            // would make the cast throw.
            delegateRecvInfo1 recv = (o, n) => replies.Add((string)o);
            dll.RegistEvent1(ref recv);
            string message = "";
            // A connection is tried only when getRealIP returns 0, because || skips connectTCPIP
            // otherwise. message is printed with the failure either way.
            if (dll.getRealIP(address, ref message) != 0 || !dll.connectTCPIP(address, port))
            {
                Console.WriteLine("连接失败 " + address + ":" + port + " " + message);
                return 1;
            }

            string version = "", sn = "";
            // Each name is called twice: without arguments it builds the request, and with the
            // reply and a ref string it reads the answer into that string.
            dll.getDeviceVersion(Exchange(dll, dll.getDeviceVersion()), ref version);
            dll.getSNRecv(Exchange(dll, dll.getSN()), ref sn);
            Console.WriteLine("固件版本：" + version);
            Console.WriteLine("序列号：" + sn);

            var parm = new _stuChParm
            {
                strCh = "02", bOpen = true, eMode = eTriggerMode.CHANNEL_OPENMODE_ELECTRICLEVEL_H, nBright = 200,
                nLightTime = 1000, nLightDelay = 5, nTwinkleTimes = 2, nsynchroDelay = 50,
            };
            Console.WriteLine("发送: 通道{0} 开={1} 模式={2:X2} 亮度={3} 发光时间={4} 发光延时={5} 闪烁次数={6} 同步时间={7}",
                parm.strCh, parm.bOpen, (int)parm.eMode, parm.nBright, parm.nLightTime, parm.nLightDelay, parm.nTwinkleTimes, parm.nsynchroDelay);
            // CHANNEL_OPENMODE_ELECTRICLEVEL_H is 0x5A, the same byte as hardTrigger, so 模式 prints
            // 5A. The reply to the parameter frame goes to getstatus.
            Console.WriteLine("getstatus: " + dll.getstatus(Exchange(dll, dll.getData(parm))));

            dll.setCH(parm.strCh);
            int ch = 0, bright = 0, time = 0, delay = 0, twinkle = 0, synchro = 0;
            bool open = false, mode2 = false;
            eTriggerMode mode = eTriggerMode.CHANNEL_OPENMODE_Info;
            bool ok = dll.getreadInfo(Exchange(dll, dll.getReadData()), ref ch, ref open, ref mode, ref mode2,
                ref bright, ref time, ref delay, ref twinkle, ref synchro);
            Console.WriteLine("getreadInfo: {0} 通道{1} 开={2} 模式={3:X2} 亮度={4} 发光时间={5} 发光延时={6} 闪烁次数={7} 同步时间={8}",
                ok, ch, open, (int)mode, bright, time, delay, twinkle, synchro);

            dll.UnconnectTCP();
            // Exit code 0 only when getreadInfo reports success; a failed connection returns 1
            // earlier.
            return ok ? 0 : 1;
        }
    }
}

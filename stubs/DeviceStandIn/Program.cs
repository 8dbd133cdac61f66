// STAND-IN, not the real device. The digital power / light-source controller and its network
// module are hardware; this small program plays them so that the libraries can be run here.
// It is written from the frame layouts that the libraries' parsers read, not from their code.
//   DeviceStandIn --tcp 127.0.0.1:5000 [--udp 10.200.0.2] [--version V1.0] [--sn SN0001]
// --tcp: the controller's frame protocol on TCP; --udp: the network module's JSON protocol on
// UDP port 5002 at that address. It runs until it is stopped.
using System;
using System.Net;
using System.Threading;

namespace DeviceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string tcp = null, udp = null, version = "V1.0.0", sn = "SN00000001";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--tcp": tcp = args[i + 1]; break;
                    case "--udp": udp = args[i + 1]; break;
                    case "--version": version = args[i + 1]; break;
                    case "--sn": sn = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            if (tcp == null && udp == null)
            {
                Console.Error.WriteLine("usage: DeviceStandIn --tcp ADDRESS:PORT [--udp ADDRESS] [--version TEXT] [--sn TEXT]");
                return 2;
            }
            if (tcp != null)
            {
                int colon = tcp.LastIndexOf(':');
                var controller = new ControllerServer(version, sn);
                controller.Start(IPAddress.Parse(tcp.Substring(0, colon)), int.Parse(tcp.Substring(colon + 1)));
                Console.WriteLine("controller on tcp " + controller.EndPoint);
            }
            if (udp != null)
            {
                var module = new ModuleServer(IPAddress.Parse(udp), ModuleServer.DefaultPort);
                module.Start();
                Console.WriteLine("network module on udp " + udp + ":" + ModuleServer.DefaultPort);
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}

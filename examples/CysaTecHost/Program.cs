// Example host for CysaTec's dialogs (003): opens Form_MJ, and Form2 through ValraVo.setIPParm
// when asked. It plays the part that the WPF program plays on Windows: it runs the WPF
// dispatcher loop (CysaTec's DispatcherTimers tick there) and pumps WinForms from it.
//   CysaTecHost [form2]
// Closing Form_MJ ends it.
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using CysaTec;

namespace CysaTecHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var form = new Form_MJ();
            form.FormClosed += (s, e) => Environment.Exit(0);
            form.Show();
            if (args.Contains("form2"))
            {
                new ValraVo().setIPParm();
            }

            var pump = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(20) };
            pump.Tick += (s, e) => Application.DoEvents();
            pump.Start();
            Dispatcher.Run();
        }
    }
}

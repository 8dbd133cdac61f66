/*
 * At startup, creates MainWindow, makes it the application's main window and shows it.
 */
using System.Windows;

namespace 数字电源控制系统
{
    /// <summary>
    /// App.xaml 的交互逻辑：启动后打开 MainWindow。
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindow = new MainWindow();
            MainWindow.Show();
        }
    }
}

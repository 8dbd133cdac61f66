/*
 * Serial-port settings dialog. InitPort fills the four combo boxes with current values, and OK
 * hands their texts to MainWindow.setPortParam, then closes.
 */
using System.Windows;

namespace 数字电源控制系统
{
    /// <summary>
    /// 串口参数窗口：波特率、停止位、校验位、数据位，确定后交给主窗口保存并打开串口。
    /// </summary>
    public partial class WndPort : Window
    {
        public WndPort()
        {
            InitializeComponent();
        }

        public void InitPort(string bauValue, string stopBit, string checkBit, string dataBit)
        {
            comboBox_Baud.Text = bauValue;
            comboBox_StopBit.Text = stopBit;
            comboBox_CheckBit.Text = checkBit;
            comboBox_DataBit.Text = dataBit;
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
            // Assumes the application's main window is a MainWindow, since the cast throws
            // otherwise. The click's sender and args are passed on unchanged.
            mainWindow.setPortParam(comboBox_Baud.Text, comboBox_StopBit.Text, comboBox_CheckBit.Text, comboBox_DataBit.Text, sender, e);
            Close();
        }
    }
}

/*
 * Builds device command strings from the window's inputs with DigltalPower_Dll, sends them over a
 * serial port or a TCP link, and parses the replies back into the controls. Each command handler
 * first picks a channel code with setCH and then asks the DLL for the matching frame, so the
 * channel has to be set before the frame is built. Replies come back through the callback
 * registered in Window_Loaded. That callback picks a parser by pending-request flags and then by
 * reply length, and it reaches every control through Dispatcher.Invoke. A single 5-second
 * DispatcherTimer sends heartbeats for whichever link is open. The heartbeat indicator turns red
 * when a heartbeat is sent and green when a reply comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using DigltalPower_Dll_space;
using BX_struct_space;

namespace 数字电源控制系统
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
       

        /// <summary>
        /// Callback passed by ref to RegistEvent1; keeping it in a field keeps the registered
        /// delegate instance referenced for as long as the window lives.
        /// </summary>
        public delegateRecvInfo1 Recv1;
        /// <summary>
        /// Set only by the serial open and close handlers; btn_TCPConnect_Click reads it to refuse
        /// a TCP connection while the serial port is open.
        /// </summary>
        private bool bPortconnect = false;
        private bool bTCPIPconnect = false;
        /// <summary>
        /// Not started, given a Tick handler or used anywhere in this class.
        /// </summary>
        private DispatcherTimer dTimer = new DispatcherTimer();

        /// <summary>
        /// Heartbeat timer shared by the serial and TCP links; it is started on a successful open
        /// or connect and stopped on close or disconnect.
        /// </summary>
        private DispatcherTimer heartOrder_TCPIP = new DispatcherTimer();

        /// <summary>
        /// Mirrors the selected channel's on/off state as last sent, read back or toggled;
        /// btn_chswitch_Click flips it, and the button caption is kept in step with it.
        /// </summary>
        private bool bopenswitch = false;

        DigltalPower_Dll digitalDll = new DigltalPower_Dll();

        /// <summary>
        /// One-shot flags set just before the version and serial-number requests; the next received
        /// packet of any length is treated as that reply and clears the flag.
        /// </summary>
        private bool bDeviceVersion = false;
        private bool bReadSN = false;

        //串口参数
        private string bauValue = "115200";
        private string stopBit = "1";
        private string checkBit = "None";
        private string dataBit = "8";




        /// <summary>
        /// The heartbeat interval is set here, but the timer only starts once a link opens; the
        /// software-trigger button stays disabled until that trigger mode is chosen.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            heartOrder_TCPIP.Tick += new EventHandler(this.HeartOrder_TCPIP_Statue);
            heartOrder_TCPIP.Interval = new TimeSpan(0, 0, 5);
            btn_software.IsEnabled = false;
        }
        /// <summary>
        /// Sets default radio selections, fills the port list from the DLL's port scan and
        /// registers the receive callback last. No reply can therefore reach delegateRecvInfo1
        /// before the controls are ready.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            radioButton_continue.IsChecked = true;
            radioButton_Ch1.IsChecked = true;
            CH_Open.IsChecked = true;

            btn_chswitch.Content = "通道关";

            List<string> strTemp = new List<string>();
            // UpdateSerialPort fills strTemp by ref; an empty list leaves portValueList empty.
            digitalDll.UpdateSerialPort(ref strTemp);
            portValueList.Items.Clear();

            for (int i = 0; i < strTemp.Count; i++)
            {
                this.portValueList.Items.Add(strTemp[i]);
            }

            Recv1 = delegateRecvInfo1;
            digitalDll.RegistEvent1(ref Recv1);
        }

     


        //数据接收
        private void delegateRecvInfo1(Object o, int nlengthIn)
        {
            // Every UI access below goes through Dispatcher.Invoke, so this handler can run on a
            // thread other than the UI thread.
            string strrecvData = (string)o;
            bool bRead = false;
           // The pending-request flags are checked before any length test, so a version or
           // serial-number reply is parsed as such whatever its length. For example, a
           // 70-character packet that arrives while bReadSN is true goes to getSNRecv and not to
           // UpdateUIInfor.
           if (bDeviceVersion)
           {
               // The flag is cleared before parsing, so only one packet is ever taken as the
               // version reply.
               bDeviceVersion = false;
               string strInfoOut = "";
               // The version text is shown even when bRead is false, unlike the serial-number
               // branch, which shows nothing on a failed parse.
               bRead = digitalDll.getDeviceVersion(strrecvData, ref strInfoOut);

               string strShow = string.Format("固件版本：{0}\r\n ", strInfoOut);
               textBox_data.Dispatcher.Invoke(new Action(()=> {
                   textBox_data.Text += strShow;
               }));
           }
           else if (bReadSN)
           {
               bReadSN = false;
               string strInfoOut = "";
               // On a failed parse nothing is shown and the flag is already cleared, so a later
               // reply is handled by the length branches.
               bRead = digitalDll.getSNRecv(strrecvData, ref strInfoOut);
               if (bRead)
               {
                   string strShow = string.Format("序列号：{0}\r\n ", strInfoOut);
                   textBox_data.Dispatcher.Invoke(new Action(() => {
                       textBox_data.Text += strShow;
                   }));
               }
           
           
           
           }
           else if (strrecvData.Length == 70)
            {
                UpdateUIInfor(strrecvData);
                string strText = "";
                // The current log text is copied out in one dispatcher call and written back with
                // the new line in a second one.
                textBox_data.Dispatcher.Invoke(new Action(() => { strText = textBox_data.Text; }));
             
                StringBuilder strB = new StringBuilder();
                strB.Append(strText);
                strB.Append("\r\n");
                strB.Append(strrecvData);
                textBox_data.Dispatcher.Invoke(new Action(() => { textBox_data.Text = strB.ToString(); }));

                return;
            }
            else if (strrecvData.Length == 60)
            {
                bool[] onoff = new bool[4];
                int[] bright = new int[4];
                string strErrorInfo = "";
                digitalDll.getSwitchBrightReturn(strrecvData, ref onoff, ref bright, ref strErrorInfo);

                textBox_data.Dispatcher.Invoke(new Action(() => {
                    textBox_data.Text += "\r\n" + strrecvData;
                    this.label_status.Content = strErrorInfo;
                }));
            }
            else if (nlengthIn == 24)
            {
                getstatus(strrecvData);
            }
            else if (nlengthIn == 20)
            {
                // getfilterstatus returns text that is shown as-is in the status label.
                string strJudgeIn = digitalDll.getfilterstatus(strrecvData);
                textBox_data.Dispatcher.Invoke(new Action(() => {
                    textBox_data.Text += "\r\n" + strrecvData;
                    this.label_status.Content = strJudgeIn;
                }));
                return;
            }
            else if (nlengthIn == 28)
            {
                // nfilter keeps 0 if getfilter does not set it, so CH_Filter would then show 0.
                int nfilter = 0;
                digitalDll.getfilter(strrecvData, ref nfilter);
                textBox_data.Dispatcher.Invoke(new Action(() => {
                    textBox_data.Text += "\r\n" + strrecvData;
                    this.CH_Filter.Text = nfilter.ToString();
                }));

                return;
            }
        }
        //状态数据
        private void getstatus(string strrecvData)
        {
            string strJudgeIn = digitalDll.getstatus(strrecvData);
            if (strJudgeIn == "heatOK")
            {
                UpdateStateFill();
                return;
            }
            else
            {
                label_status.Dispatcher.Invoke(new Action(() => {
                    this.label_status.Content = strJudgeIn;
                }));
            }
        }

        /// <summary>
        /// Public and dispatcher-wrapped, so it can be called from any thread.
        /// </summary>
        public void UpdateStateFill()
        {
            heartStatute.Dispatcher.Invoke(new Action(() => {
                heartStatute.Fill = Brushes.Green;
            }));
        }


        //每五秒请求一次连接状态
        private void HeartOrder_TCPIP_Statue(Object sender, EventArgs e)
        {
            heartStatute.Fill = Brushes.Red;
            string sdata = digitalDll.HeartOrder();
            digitalDll.SendData(sdata);
        }

        /// <summary>
        /// This and the other trigger-mode handlers below (except software trigger) disable the
        /// software-trigger button and the all-channels choice. That keeps the "FF" channel code
        /// reachable only in software-trigger mode.
        /// </summary>
        private void CH1_High_Checked(object sender, RoutedEventArgs e)
        {
            btn_software.IsEnabled = false;
            radioButton_All.IsEnabled = false;
        }

        private void CH1_Low_Checked(object sender, RoutedEventArgs e)
        {
            btn_software.IsEnabled = false;
            radioButton_All.IsEnabled = false;
        }

        private void CH_LowLevel_Checked(object sender, RoutedEventArgs e)
        {
            btn_software.IsEnabled = false;
            radioButton_All.IsEnabled = false;
        }

        private void CH_HightLevel_Checked(object sender, RoutedEventArgs e)
        {
            btn_software.IsEnabled = false;
            radioButton_All.IsEnabled = false;
        }
        private void CH_LianDong_Checked(object sender, RoutedEventArgs e)
        {
            btn_software.IsEnabled = false;
            radioButton_All.IsEnabled = false;
        }
        private void CH_LianDong4_Checked(object sender, RoutedEventArgs e)
        {
            btn_software.IsEnabled = false;
            radioButton_All.IsEnabled = false;
        }
        /// <summary>
        /// Software-trigger mode is the only mode that enables the manual trigger button and the
        /// all-channels radio button.
        /// </summary>
        private void radioButton_SoftwareTrigger_Checked(object sender, RoutedEventArgs e)
        {
            btn_software.IsEnabled = true;
            radioButton_All.IsEnabled = true;
        }

        /// <summary>
        /// The port name is whatever text portValueList shows; nothing changes if openSerialPort
        /// returns false.
        /// </summary>
        private void OpenSerial_Click(object sender, RoutedEventArgs e)
        {
            string strCom = this.portValueList.Text;
            if(digitalDll.openSerialPort(strCom, bauValue, stopBit, checkBit, dataBit))
            {
                this.lblError2.Content = "打开串口成功";
                bPortconnect = true;
                CloseSerial.IsEnabled = true;
                OpenSerial.IsEnabled = false;
               
                // The timer starts first, and one heartbeat is sent at once so the link is probed
                // without waiting 5 seconds.
                heartOrder_TCPIP.Start();

                string sdata = digitalDll.HeartOrder();
                digitalDll.SendData(sdata);
                // Green is set optimistically; the next timer tick sets red again until a reply
                // arrives.
                heartStatute.Fill = Brushes.Green;
            }
            
        }


        /// <summary>
        /// The heartbeat timer is stopped with the port, so no heartbeats go to the closed port.
        /// </summary>
        private void CloseSerial_Click(object sender, RoutedEventArgs e)
        {
            if (digitalDll.closeSerialPort())
            {
                heartOrder_TCPIP.Stop();
                this.lblError2.Content = "";
                bPortconnect = false;
                CloseSerial.IsEnabled = false;
                OpenSerial.IsEnabled = true;
                heartStatute.Fill = Brushes.Red;
            }
        }

        /// <summary>
        /// 软件触发按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_software_Click(object sender, RoutedEventArgs e)
        {
           
            this.label_status.Content = "";
            btn_software_Click();
        }

        /// <summary>
        /// Shared by the button click and timer_test_Tick. With no channel radio button checked,
        /// strCh1 stays empty when passed to setCH.
        /// </summary>
        private void btn_software_Click()
        {
            string strCh1 = "";
            if (radioButton_Ch1.IsChecked == true)
            {
                strCh1 = "01";
            }
            else if (radioButton_Ch2.IsChecked == true)
            {
                strCh1 = "02";
            }
            else if (radioButton_Ch3.IsChecked == true)
            {
                strCh1 = "03";
            }
            else if (radioButton_Ch4.IsChecked == true)
            {
                strCh1 = "04";
            }
            else if (radioButton_All.IsChecked == true)
            {
                // "FF" addresses all channels and can only be chosen while radioButton_All is
                // enabled, which only happens in software-trigger mode.
                strCh1 = "FF";
            }

            digitalDll.setCH(strCh1);

            // getsoftTriggerData builds its frame for the channel set by setCH just above, so the
            // order of these two calls matters.
            string sdata = digitalDll.getsoftTriggerData();
            digitalDll.SendData(sdata);
            // The sent frame replaces the log text, so earlier received lines are cleared.
            this.textBox_data.Text = sdata;
        }


        //发送数据
        private void CH1_Send_Click(object sender, RoutedEventArgs e)
        {
            // Collects one channel's full settings into _stuChParm, checks every numeric field and
            // sends one frame. Any exception is swallowed by the catch below, so a failure leaves
            // only whatever status text was set before it.
            label_status.Content = "";
            _stuChParm chParm;
            try
            {
                chParm = new _stuChParm();

                if (radioButton_Ch1.IsChecked == true)
                {
                    chParm.strCh = "01";
                    // nChNo is zero-based while strCh is the two-digit one-based code, for example
                    // channel 3 gives "03" and 2.
                    chParm.nChNo = 0;
                }
                else if (radioButton_Ch2.IsChecked == true)
                {
                    chParm.strCh = "02";
                    chParm.nChNo = 1;
                }
                else if (radioButton_Ch3.IsChecked == true)
                {
                    chParm.strCh = "03";
                    chParm.nChNo = 2;
                }
                else if (radioButton_Ch4.IsChecked == true)
                {
                    chParm.strCh = "04";
                    chParm.nChNo = 3;
                }


                if (CH_Open.IsChecked == true)
                {
                    chParm.bOpen = true;
                }
                else
                {

                    chParm.bOpen = false;
                }

                //检查参数
                if (!int.TryParse(CH1_Bright.Text, out chParm.nBright))
                {
                    label_status.Content = "亮度输入有误";
                    return;
                }
                else
                {
                    // Brightness must fit in 0–255; the time, delay, flash-count and sync fields
                    // below allow 0–65535.
                    if (chParm.nBright < 0 || chParm.nBright > 255)
                    {
                        label_status.Content = "亮度输入有误";
                        return;
                    }
                }



                if (!int.TryParse(textBox_lightTime.Text, out chParm.nLightTime))
                {
                    label_status.Content = "发光时间输入有误";
                    return;
                }
                else
                {
                    if (chParm.nLightTime < 0 || chParm.nLightTime > 65535)
                    {
                        label_status.Content = "发光时间输入有误";
                        return;
                    }
                }

                if (!int.TryParse(CH_SendDelay.Text, out chParm.nLightDelay))
                {
                    label_status.Content = "发光延时输入有误";
                    return;
                }
                else
                {
                    if (chParm.nLightDelay < 0 || chParm.nLightDelay > 65535)
                    {
                        label_status.Content = "发光延时输入有误";
                        return;
                    }
                }



                if (!int.TryParse(this.textBox_twinkleTimes.Text, out chParm.nTwinkleTimes))
                {
                    label_status.Content = "闪烁次数输入有误";
                    return;
                }
                else
                {
                    if (chParm.nTwinkleTimes < 0 || chParm.nTwinkleTimes > 65535)
                    {
                        label_status.Content = "闪烁次数输入有误";
                        return;
                    }
                }

                if (!int.TryParse(this.textBox_synchroDelay.Text, out chParm.nsynchroDelay))
                {
                    label_status.Content = "同步时间输入有误";
                    return;
                }
                else
                {
                    if (chParm.nsynchroDelay < 0 || chParm.nsynchroDelay > 65535)
                    {
                        label_status.Content = "同步时间输入有误";
                        return;
                    }
                }


                // The sync time must be strictly less than the light time. For example, light time
                // 100 with sync 100 is rejected, and sync 99 is accepted.
                if (!(chParm.nsynchroDelay < chParm.nLightTime))
                {
                    label_status.Content = "同步时间 必须小于 发光时间";
                    return;
                }



                // Continuous mode takes priority; otherwise the first checked trigger radio button
                // in this order decides the mode.
                if (radioButton_continue.IsChecked == true)
                {
                    chParm.eMode = eTriggerMode.CHANNEL_OPENMODE_CONTIOUS;
                }
                else
                {
                    if (CH_HighEdge.IsChecked == true)
                    {
                        chParm.eMode = eTriggerMode.CHANNEL_OPENMODE_ELECTRICLEVEL_H;
                    }
                    else if (CH_LowEdge.IsChecked == true)
                    {
                        chParm.eMode = eTriggerMode.CHANNEL_OPENMODE_ELECTRICLEVEL_L;
                    }
                    else if (CH_LowLevel.IsChecked == true)
                    {
                        chParm.eMode = eTriggerMode.CHANNEL_OPENMODE_CLOSE_BY_LEVEL;
                    }
                    else if (CH_HightLevel.IsChecked == true)
                    {
                        chParm.eMode = eTriggerMode.CHANNEL_OPENMODE_OPEN_BY_LEVEL;
                    }
                    else if (CH_LianDong.IsChecked == true)
                    {
                        chParm.eMode = eTriggerMode.CHANNEL_OPENMODE_LIANDONG;
                    }
                    else if (CH_LianDong4.IsChecked == true)
                    {
                        chParm.eMode = eTriggerMode.CHANNEL_OPENMODE_LIANDONG4;
                    }
                    else if (radioButton_SoftwareTrigger.IsChecked == true)
                    {
                        chParm.eMode = eTriggerMode.CHANNEL_OPENMODE_SOFTWARE;
                    }
                    else if (radioBtn_PWMUp.IsChecked == true)
                    {
                        chParm.eMode = eTriggerMode.CHANNEL_OPENMODE_PWMUP;
                    }
                    else if (radioBtn_PWMDown.IsChecked == true)
                    {
                        chParm.eMode = eTriggerMode.CHANNEL_OPENMODE_PWMDOWN;
                    }

                }

                // getData turns the whole parameter set into the frame text, which is sent and
                // then shown in the log.
                String zhiling = digitalDll.getData(chParm);
                digitalDll.SendData(zhiling);

                this.textBox_data.Text = zhiling;
                // The manual trigger button is enabled only after a frame in software-trigger mode
                // has been sent.
                if (radioButton_SoftwareTrigger.IsChecked == true)
                {
                    btn_software.IsEnabled = true;
                }
                else
                {
                    btn_software.IsEnabled = false;
                }

                // bopenswitch is synced with what was just sent, so the toggle button's next click
                // flips from the state the device was given.
                bopenswitch = chParm.bOpen;
                if (bopenswitch)
                {
                    btn_chswitch.Content = "通道关";
                }
                else
                {
                    btn_chswitch.Content = "通道开";
                }

            }
            catch (Exception)
            {
            }


        }

        //读取数据
        private void CH1_Read_Click(object sender, RoutedEventArgs e)
        {
            // Sends a read request for the selected channel. The full-settings reply is handled in
            // delegateRecvInfo1's 70-character branch, which calls UpdateUIInfor.
            this.label_status.Content = "";
            try
            {

                string strCh1 = "";
                if (radioButton_Ch1.IsChecked == true)
                {
                    strCh1 = "01";
                }
                else if (radioButton_Ch2.IsChecked == true)
                {
                    strCh1 = "02";
                }
                else if (radioButton_Ch3.IsChecked == true)
                {
                    strCh1 = "03";
                }
                else if (radioButton_Ch4.IsChecked == true)
                {
                    strCh1 = "04";
                }
                // With no channel selected, an empty code reaches setCH; the all-channels choice
                // has no branch here.
                digitalDll.setCH(strCh1);
                string sdata = digitalDll.getReadData();
                digitalDll.SendData(sdata);
                this.textBox_data.Text = sdata;
            }
            catch (Exception)
            {

            }

        }


        /// <summary>
        /// Called from the receive callback, so every control update is marshalled through a
        /// dispatcher. getreadInfo fills all the locals by ref, and values it does not set keep the
        /// defaults above.
        /// </summary>
        public void UpdateUIInfor(string str)
        {
            int nChanle = 0;
            bool bopen = false;
            BX_struct_space.eTriggerMode eTriggerMode = BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_CONTIOUS;
            bool bMode2 = false;
            int intbright = 0;
            int intlightTime = 0;
            int intlightdelay = 0;
            int intteinkleTimes = 0;
            int intsynchroDelay = 0;
            digitalDll.getreadInfo(str, ref nChanle, ref bopen, ref eTriggerMode, ref bMode2, ref intbright, ref intlightTime, ref intlightdelay, ref intteinkleTimes, ref intsynchroDelay);


            #region 界面更新
            // nChanle is one-based here. A value outside 1–4 leaves the current channel selection
            // unchanged.
            switch (nChanle)
            {
                case 1:
                    this.radioButton_Ch1.Dispatcher.Invoke(new Action(() => {
                        this.radioButton_Ch1.IsChecked = true;
                    }));
                    break;
                case 2:
                    this.radioButton_Ch2.Dispatcher.Invoke(new Action(() => {
                        this.radioButton_Ch2.IsChecked = true;
                    }));
                    break;
                case 3:
                    this.radioButton_Ch3.Dispatcher.Invoke(new Action(() => {
                        this.radioButton_Ch3.IsChecked = true;
                    }));
                    break;
                case 4:
                    this.radioButton_Ch4.Dispatcher.Invoke(new Action(() => {
                        this.radioButton_Ch4.IsChecked = true;
                    }));
                    break;
            }


            // Keeps the toggle state matched to the device, so the next btn_chswitch click sends
            // the opposite of the state just read.
            this.bopenswitch = bopen;
            this.Dispatcher.Invoke(new Action(() => {
                if (bopen)
                {
                    this.CH_Open.IsChecked = true;
                    this.btn_chswitch.Content = "通道关";
                }
                else
                {
                    this.CH_Close.IsChecked = true;
                    this.btn_chswitch.Content = "通道开";
                }

            }));


            switch (eTriggerMode)
            {
                case BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_CONTIOUS:
                    this.radioButton_continue.Dispatcher.Invoke(new Action(() => {
                        this.radioButton_continue.IsChecked = true;
                    }));
                    break;
                // CHANNEL_OPENMODE_Info is shown with the continuous radio button selected, the
                // same as CHANNEL_OPENMODE_CONTIOUS.
                case BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_Info:
                    this.radioButton_continue.Dispatcher.Invoke(new Action(() => {
                        this.radioButton_continue.IsChecked = true;
                    }));
                    break;
                case BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_ELECTRICLEVEL_H:
                    this.CH_HighEdge.Dispatcher.Invoke(new Action(() => {
                        this.CH_HighEdge.IsChecked = true;
                    }));
                    break;
                case BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_ELECTRICLEVEL_L:
                    this.CH_LowEdge.Dispatcher.Invoke(new Action(() => {
                        this.CH_LowEdge.IsChecked = true;
                    }));
                    break;
                case BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_CLOSE_BY_LEVEL:
                    this.CH_LowLevel.Dispatcher.Invoke(new Action(() => {
                        this.CH_LowLevel.IsChecked = true;
                    }));
                    break;
                case BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_OPEN_BY_LEVEL:
                    this.CH_HightLevel.Dispatcher.Invoke(new Action(() => {
                        this.CH_HightLevel.IsChecked = true;
                    }));
                    break;
                case BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_LIANDONG:
                    this.CH_LianDong.Dispatcher.Invoke(new Action(() => {
                        this.CH_LianDong.IsChecked = true;
                    }));
                    break;
                case BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_LIANDONG4:
                    this.CH_LianDong4.Dispatcher.Invoke(new Action(() => {
                        this.CH_LianDong4.IsChecked = true;
                    }));
                    break;
                case BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_SOFTWARE:
                    this.radioButton_SoftwareTrigger.Dispatcher.Invoke(new Action(() => {
                        this.radioButton_SoftwareTrigger.IsChecked = true;
                    }));
                    break;
                case BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_PWMUP:
                    this.radioBtn_PWMUp.Dispatcher.Invoke(new Action(() => {
                        this.radioBtn_PWMUp.IsChecked = true;
                    }));
                    break;
                case BX_struct_space.eTriggerMode.CHANNEL_OPENMODE_PWMDOWN:
                    this.radioBtn_PWMDown.Dispatcher.Invoke(new Action(() => {
                        this.radioBtn_PWMDown.IsChecked = true;
                    }));
                    break;

            }



            // The numeric fields are written back as plain integers, so the next CH1_Send_Click
            // checks these device values again against the same ranges.
            this.CH1_Bright.Dispatcher.Invoke(new Action(() => {
                this.CH1_Bright.Text = intbright.ToString();
            }));
            this.textBox_lightTime.Dispatcher.Invoke(new Action(() => {
                this.textBox_lightTime.Text = intlightTime.ToString();
            }));
            this.CH_SendDelay.Dispatcher.Invoke(new Action(() => {
                this.CH_SendDelay.Text = intlightdelay.ToString();
            }));
            this.textBox_twinkleTimes.Dispatcher.Invoke(new Action(() => {
                this.textBox_twinkleTimes.Text = intteinkleTimes.ToString();
            }));
            this.textBox_synchroDelay.Dispatcher.Invoke(new Action(() => {
                this.textBox_synchroDelay.Text = intsynchroDelay.ToString();
            }));

            #endregion
        }



        /// <summary>
        /// Stores the four serial settings and then opens the port with them through
        /// OpenSerial_Click, so the new values are used right away.
        /// </summary>
        internal void setPortParam(string bauValueIn, string  stopBitIn, string checkBitIn,string dataBitIn,object sender, RoutedEventArgs e)
        {
            bauValue = bauValueIn;
            stopBit = stopBitIn;
            checkBit = checkBitIn;
            dataBit = dataBitIn;
            OpenSerial_Click(sender,  e);
        }
        /// <summary>
        /// 串口参数设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItem_setPortParam_Click(object sender, RoutedEventArgs e)
        {
            // The current settings are handed to WndPort to show. The window is opened modeless
            // with Show, so this handler returns at once.
            WndPort wndPort = new WndPort();
            wndPort.InitPort(bauValue, stopBit, checkBit, dataBit);
            wndPort.Show();
        }


        /// <summary>
        /// IP settings are handled entirely inside the DLL's setIPParm.
        /// </summary>
        private void menuItem_setIPParam_Click(object sender, RoutedEventArgs e)
        {
            digitalDll.setIPParm();
        }

        private void menuItem_About_Click(object sender, RoutedEventArgs e)
        {
            AboutBox1 wnd_About = new AboutBox1();
            wnd_About.Show();
        }



        /// <summary>
        /// 网口连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_TCPConnect_Click(object sender, RoutedEventArgs e)
        {

            // TCP is refused while the serial port is open.
            if(bPortconnect == true)
            {
                this.label_status.Content = "串口连接中，请先断开串口连接";
                return;
            }

            this.textBox_data.Text = "";

            String strAddress = this.tbxIP.Text;
            string strOut = "";
            // A non-zero result from getRealIP means the address was rejected; the DLL's message
            // in strOut is shown and nothing connects.
            if( digitalDll.getRealIP(strAddress, ref strOut) != 0)
            {
                MessageBox.Show(strOut);

                return;
            }
            // A port that is not a number is refused here, like a rejected address above.
            int inPort;
            if (!int.TryParse(this.tbxPort.Text, out inPort))
            {
                MessageBox.Show("端口输入有误");

                return;
            }
            bTCPIPconnect = digitalDll.connectTCPIP(strAddress, inPort);
            if (bTCPIPconnect)
            {
                this.lblError.Content = "网口连接成功";
                this.btn_TCPConnect.IsEnabled = false;
                this.btn_TCPClose.IsEnabled = true;

                // Each flag is set before its request is sent, so the reply is claimed by the
                // matching branch in delegateRecvInfo1. The 100 ms pause lets the version reply
                // arrive and clear its flag before the serial-number flag is set.
                bDeviceVersion = true;
                string sData2 = digitalDll.getDeviceVersion();
                digitalDll.SendData(sData2);
                System.Threading.Thread.Sleep(100);

                bReadSN = true;
                sData2 = digitalDll.getSN();
                digitalDll.SendData(sData2);

                System.Threading.Thread.Sleep(100);

                // The first heartbeat goes out now, the next ones on each timer tick 5 seconds apart.
                digitalDll.SendData(digitalDll.HeartOrder());

                // Green is set at once and the timer takes over heartbeats from here.
                heartStatute.Fill = Brushes.Green;
                heartOrder_TCPIP.Start();
            }

        }

        private void btn_TCPClose_Click(object sender, RoutedEventArgs e)
        {
            // A successful disconnect clears bTCPIPconnect and stops the heartbeat timer.
            if (digitalDll.UnconnectTCP())
            {
                bTCPIPconnect = false;
                heartOrder_TCPIP.Stop();
                this.lblError.Content = "网口关闭";
                this.btn_TCPConnect.IsEnabled = true;
                this.btn_TCPClose.IsEnabled = false;
                heartStatute.Fill = Brushes.Red;
            }
        }

        /// <summary>
        /// Continuous mode disables the software-trigger controls the same way as the other
        /// non-software modes.
        /// </summary>
        private void radioButton_continue_Checked(object sender, RoutedEventArgs e)
        {
            btn_software.IsEnabled = false;
            radioButton_All.IsEnabled = false;
        }

        /// <summary>
        /// Dispatcher-wrapped so other classes or threads can set the status text.
        /// </summary>
        internal void Updatelabel_status(string strJudgeIn)
        {
            label_status.Dispatcher.Invoke(new Action(() => {
                label_status.Content = strJudgeIn;
            }));
        }

        /// <summary>
        /// Each tick sends a software trigger the same way the button does, using the channel
        /// selected at that moment.
        /// </summary>
        private void timer_test_Tick(object sender, EventArgs e)
        {
            btn_software_Click();
        }

        /// <summary>
        /// Flips bopenswitch first and then sends that new state. The caption names the action the
        /// next click will perform, and CH_Open or CH_Close is checked to match.
        /// </summary>
        private void btn_chswitch_Click(object sender, RoutedEventArgs e)
        {
            this.label_status.Content = "";
            bopenswitch = !bopenswitch;

            if (bopenswitch)
            {
                btn_chswitch.Content = "通道关";
                CH_Open.IsChecked = true;
            }
            else
            {
                btn_chswitch.Content = "通道开";
                CH_Close.IsChecked = true;
            }

            string strCh1 = "";
            if (radioButton_Ch1.IsChecked == true)
            {
                strCh1 = "01";
            }
            else if (radioButton_Ch2.IsChecked == true)
            {
                strCh1 = "02";
            }
            else if (radioButton_Ch3.IsChecked == true)
            {
                strCh1 = "03";
            }
            else if (radioButton_Ch4.IsChecked == true)
            {
                strCh1 = "04";
            }
            else if (radioButton_All.IsChecked == true)
            {
                strCh1 = "FF";
            }

            // As in the other handlers, the channel is set before getSwitchData builds the frame.
            digitalDll.setCH(strCh1);

            string sdata = digitalDll.getSwitchData(bopenswitch);
            digitalDll.SendData(sdata);
            this.textBox_data.Text = sdata;

        }

        /// <summary>
        /// Sends only a brightness change for the selected channel or all channels.
        /// </summary>
        private void btn_setlight_Click(object sender, RoutedEventArgs e)
        {
            this.label_status.Content = "";
            string strCh1 = "";
            if (radioButton_Ch1.IsChecked == true)
            {
                strCh1 = "01";
            }
            else if (radioButton_Ch2.IsChecked == true)
            {
                strCh1 = "02";
            }
            else if (radioButton_Ch3.IsChecked == true)
            {
                strCh1 = "03";
            }
            else if (radioButton_Ch4.IsChecked == true)
            {
                strCh1 = "04";
            }
            else if (radioButton_All.IsChecked == true)
            {
                strCh1 = "FF";
            }

            // setCH runs before brightness is validated, so the DLL's channel changes even when
            // the input is then rejected.
            digitalDll.setCH(strCh1);


            int nBright = 0;
            // Invalid or out-of-range brightness (outside 0–255) shows an error and sends nothing.
            if (!int.TryParse(CH1_Bright.Text, out nBright))
            {
                label_status.Content = "亮度输入有误";
            }
            else if (nBright < 0 || nBright > 255)
            {
                label_status.Content = "亮度输入有误";
            }
            else
            {
                string sdata = digitalDll.getBrightData(nBright);
                digitalDll.SendData(sdata);
                this.textBox_data.Text = sdata;
            }
        }

        /// <summary>
        /// Closing the window ends the whole process: the WinForms Application.Exit call comes
        /// first, then Environment.Exit with the current exit code.
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                System.Windows.Forms.Application.Exit();
                Environment.Exit(Environment.ExitCode);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets all four channels' on/off and brightness in one frame. One RangeValue with limits
        /// 0–255 is reused by changing current for each box, and the first out-of-range box shows
        /// its message and sends nothing.
        /// </summary>
        private void Btn_setSwitchBright_Click(object sender, RoutedEventArgs e)
        {
            this.label_status.Content = "";
            bool[] onoff = new bool[4];
            int[] bright = new int[4];

            // Each CheckBox state is cast straight to bool, in order channel 1 to 4.
            onoff[0] = (bool)this.CheckBox_Switch1.IsChecked;
            onoff[1] = (bool)this.CheckBox_Switch2.IsChecked;
            onoff[2] = (bool)this.CheckBox_Switch3.IsChecked;
            onoff[3] = (bool)this.CheckBox_Switch4.IsChecked;

            BX_struct_space.RangeValue r = new BX_struct_space.RangeValue("0", "255");
            r.current = this.TextBox_Bright1.Text;
            if (!r.IsInRange())
            {
                MessageBox.Show("通道1的亮度值 超出范围");
                return;
            }
            else
            {
                bright[0] = int.Parse(this.TextBox_Bright1.Text);
            }

            r.current = this.TextBox_Bright2.Text;
            if (!r.IsInRange())
            {
                MessageBox.Show("通道2的亮度值 超出范围");
                return;
            }
            else
            {
                bright[1] = int.Parse(this.TextBox_Bright2.Text);
            }

            r.current = this.TextBox_Bright3.Text;
            if (!r.IsInRange())
            {
                MessageBox.Show("通道3的亮度值 超出范围");
                return;
            }
            else
            {
                bright[2] = int.Parse(this.TextBox_Bright3.Text);
            }

            r.current = this.TextBox_Bright4.Text;
            if (!r.IsInRange())
            {
                MessageBox.Show("通道4的亮度值 超出范围");
                return;
            }
            else
            {
                bright[3] = int.Parse(this.TextBox_Bright4.Text);
            }



            // onoff and bright are index-aligned with channels 1–4 (index 0 is channel 1).
            string sdata = digitalDll.getSwitchBrightData(onoff, bright);
            digitalDll.SendData(sdata);
            this.textBox_data.Text = sdata;
        }

        /// <summary>
        /// The filter pulse width must pass a RangeValue check of 0–65535 before it is parsed and
        /// sent.
        /// </summary>
        private void Btn_setFilter_Click(object sender, RoutedEventArgs e)
        {
            this.label_status.Content = "";
            BX_struct_space.RangeValue r = new BX_struct_space.RangeValue("0", "65535");
            r.current = this.CH_Filter.Text;
            if (!r.IsInRange())
            {
                MessageBox.Show("滤波脉宽 超出范围");
                return;
            }

            // r.current is the same text that passed the range check.
            int nfilter = int.Parse(r.current);
            string sdata = digitalDll.getFilterData(nfilter);
            digitalDll.SendData(sdata);
            this.textBox_data.Text = sdata;
        }

        /// <summary>
        /// Sends a read request with no channel selection. delegateRecvInfo1's 28-length branch
        /// writes a parsed filter value into CH_Filter.
        /// </summary>
        private void Btn_readFilter_Click(object sender, RoutedEventArgs e)
        {
            this.label_status.Content = "";
            string sdata = digitalDll.readFilterData();
            digitalDll.SendData(sdata);
            this.textBox_data.Text = sdata;
        }
    }
}

/*
 * Discovers network modules over UDP, lists them, shows one module's settings and sends changed
 * settings back to it. Btn_find_Click resets the list and the counters of cls_UDPServerMJ, then
 * starts a search. Replies arrive through delegateRecvfromUDPClientMJ, possibly on a non-UI
 * thread, and each one is stored in list_dicIP and shown as a row in listBox_IP. Row 0 is a
 * header, so list_dicIP[i] always belongs to row i+1. Choosing a row turns its dictionary into
 * stugridmj and fills both panels. The two set buttons build a "config" _stuGridMJ and pass it to
 * cls_UDPServerMJ.SetParm; Btn_setIP_Click may also change this PC's adapter address first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Management;

namespace CysaTec
{
    /// <summary>
    /// Field initializers run before the constructor body, so cls_UDPServerMJ, list_dicIP and dll
    /// already exist when the constructor hooks the handlers.
    /// </summary>
    public class Form_MJ : Form
    {
        public Form_MJ()
        {
            InitializeComponent();
            // Both handlers are attached only when the receive delegate has none yet, so the find
            // handler is governed by the same check and neither is added twice.
            if (cls_UDPServerMJ.delegateRecvfromUDPClientMJ == null)
            {
                cls_UDPServerMJ.delegateRecvfromUDPClientMJ += new DelegateRecvfromUDPClientMJ(delegateRecvfromUDPClientMJ);
                cls_UDPServerMJ.delegateFindAll += new DelegateFindAll(delegateFindAll);
            }
        }
        //接收数据
        private void delegateRecvfromUDPClientMJ(Dictionary<string, string> dicRecv, int ntype)
        {
            // Only replies of type 0 are treated as search results; every other type is ignored
            // here.
            if (ntype == 0)
            {
                AddIPInfoTodataGridMJ(dicRecv);
            }
        }

        /// <summary>
        /// Each reply must carry the keys LocalIP, MACAddr and HardVer, or the indexer throws
        /// before any row is added; the row reads IP, gap, MAC, gap, hardware version, then CRLF.
        /// </summary>
        private void AddIPInfoTodataGridMJ(Dictionary<string, string> dicRecv)
        {
            // The dictionary is stored before the row is added, which keeps list_dicIP[n-1] lined
            // up with row n.
            list_dicIP.Add(dicRecv);
            string strText = string.Format("{0}{1}{2}{3}{4}{5}", dicRecv["LocalIP"], strBlockI, dicRecv["MACAddr"], strBlockI,
                dicRecv["HardVer"], "\r\n");
            //UI线程跨线程访问UI中的ListBox控件 必须调用invoke
            if (listBox_IP.InvokeRequired)
            {
                // 当一个控件的InvokeRequired属性值为真时，说明有一个创建它以外的线程想访问它  
                SetTextCallback d = new SetTextCallback(SetText);
                // Invoke is synchronous, so the receiving thread waits until the UI thread has
                // added the row.
                this.Invoke(d, new object[] { strText });
            }
            else
            {
                listBox_IP.Items.Add(strText);
            }
        }
        //设置ListBox的值，因为Invoke的方法中无法对UI进行操作      
        private void SetText(string text)
        {
            // Runs on the UI thread when called through Invoke from AddIPInfoTodataGridMJ.
            listBox_IP.Items.Add(text);
        }

        /// <summary>
        /// Registered as the find callback in the constructor but does nothing when called.
        /// </summary>
        private void delegateFindAll()
        {

        }

        //搜索模块
        private void Btn_find_Click(object sender, EventArgs e)
        {
            // clearParam rebuilds the list with only the header row, and the other two calls blank
            // every text field, so no stale module stays selected.
            clearParam();
            clearParamMult();
            clearParamS();
            // The modules of an earlier search go with their rows.
            list_dicIP.Clear();
            // The server's index and byte counters are set to zero before a new search starts.
            cls_UDPServerMJ.nIndex_Com = 0;
            cls_UDPServerMJ.nrecvReadIndex = 0;
            cls_UDPServerMJ.nBytesTransferred = 0;
            // SetFindCmd is called before FindAllClient, which starts the search.
            cls_UDPServerMJ.SetFindCmd();
            cls_UDPServerMJ.FindAllClient();
        }

        /// <summary>
        /// Blanks the three top fields but leaves the list untouched, unlike clearParam.
        /// </summary>
        private void clearParamS()
        {
            tbxIP.Text = "";         //控制器IP
            tbxPort.Text = "";       //控制器端口
            tbx_LocalIP.Text = "";   //本地IP
        }

        /// <summary>
        /// Blanks every detail field and unchecks DHCP, which re-enables the IP, gateway and mask
        /// boxes.
        /// </summary>
        private void clearParamMult()
        {
            //------------基本信息--------------
            textBox_ID.Text = "";          //设备ID
            textBox_MACAddr.Text = "";     //设备MAC
            textBox_SoftVer.Text = "";     //软件版本
            textBox_HardVer.Text = "";     //硬件版本
            textBox_DevType.Text = "";     //设备型号
            //------------工作模式--------------
            comboBox_WorkMode.Text ="";   //工作模式
                                          //------------本地参数--------------
            textBox_LocalIP.Text = "";     //本地IP
            textBox_Gateway.Text = "";     //网关地址
            textBox_DNS.Text = "";  //DNS地址
            textBox_LocalPort.Text = "";   //本地端口
            textBox_SubNetMask.Text = "";   //子网掩码
                                            //------------目标参数--------------
            textBox_RomateHost.Text = "";  //目标IP或域名
            textBox_RomatePort.Text = "";  //目标端口
            //------------串口参数--------------
            comboBox_Baud.Text = "";     //波特率
            comboBox_DataBit.Text = "";      //数据位
            comboBox_StopBit.Text = "";      //停止位
            comboBox_Parity.Text = "";      //校验位
            comboBox_Flowctrl.Text = "";  //流控制
                                          //----------------------------------
                                          //-----------DHCP模式-------------
            bool bDHCP = false;
            checkBox_DHCP.Checked = bDHCP;
            textBox_LocalIP.Enabled = !bDHCP;
            textBox_Gateway.Enabled = !bDHCP;
            textBox_SubNetMask.Enabled = !bDHCP;
            //-----------------------------------
        }

        //列表框选择改变
        private void ListBox_IP_SelectedValueChanged(object sender, EventArgs e)
        {
            // Any exception is swallowed, so a bad reply leaves the panels partly filled with no
            // message.
            try
            {
                // A count of 1 or less means only the header row exists, so there is nothing to
                // show.
                if (listBox_IP.Items.Count <= 1)
                {
                    return;
                }
                // nsel is kept in a field because Btn_setIP_Click indexes list_dicIP with it;
                // selecting row 3, for example, converts list_dicIP[2].
                nsel = listBox_IP.SelectedIndex;
                // Index 0 is the header and -1 means no selection; both only clear the top fields.
                if (nsel <= 0)
                {
                    clearParamS();
                    return;
                }
                //转换参数
                stugridmj = cls_UDPServerMJ.cls_mjcmd.getParmFromlist(list_dicIP[nsel - 1]);
                //显示参数
                ShowParm2InterfaceMult(stugridmj);
                // Runs after the detail panel is filled, so a failure there, for example in
                // bool.Parse, stops the top fields from being filled too.
                ShowParm2Interface(stugridmj);
            }
            catch (Exception) { }

        }
        //显示参数到界面
        private void ShowParm2Interface(_stuGridMJ stugridmj)
        {
            // The PC address recorded with the reply goes to tbx_LocalIP, and the module's own IP
            // and port go to tbxIP and tbxPort.
            tbx_LocalIP.Text = stugridmj.mylocalIP;//本地IP
            tbxIP.Text = stugridmj.LocalIP;                          //控制器IP
            tbxPort.Text = stugridmj.LocalPort;                      //控制器端口
        }
        //显示参数到界面
        private void ShowParm2InterfaceMult(_stuGridMJ stuTemp)
        {
            //------------基本信息--------------
            textBox_ID.Text = stuTemp.DevID;//设备ID
            textBox_MACAddr.Text = stuTemp.MACAddr;//设备MAC
            textBox_SoftVer.Text = stuTemp.SoftVer;//软件版本
            textBox_HardVer.Text = stuTemp.HardVer;//硬件版本
            textBox_DevType.Text = stuTemp.DevType;//设备型号
            //------------工作模式--------------
            comboBox_WorkMode.Text = stuTemp.WorkMode;//工作模式
            //------------本地参数--------------
            textBox_LocalIP.Text = stuTemp.LocalIP;//本地IP
            textBox_Gateway.Text = stuTemp.Gateway;//网关地址
            textBox_DNS.Text = stuTemp.DNS;//DNS地址
            textBox_LocalPort.Text = stuTemp.LocalPort;//本地端口
            textBox_SubNetMask.Text = stuTemp.NetMask;//子网掩码
            //------------目标参数--------------
            textBox_RomateHost.Text = stuTemp.RemoteHost;//目标IP或域名
            textBox_RomatePort.Text = stuTemp.RemotePort;//目标端口
            //------------串口参数--------------
            comboBox_Baud.Text = stuTemp.Baud;//波特率
            comboBox_DataBit.Text = stuTemp.DataBit;//数据位
            comboBox_StopBit.Text = stuTemp.StopBit;//停止位
            comboBox_Parity.Text = stuTemp.Parity;//校验位
            comboBox_Flowctrl.Text = stuTemp.Flowctrl;//流控制
            //----------------------------------
            //-----------DHCP模式-------------
            bool bDHCP = bool.Parse(stuTemp.DHCP);
            // bool.Parse in the line above accepts only "True" or "False" in any case and throws
            // otherwise; the selection handler's catch then leaves the DHCP box and enable states
            // unchanged.
            checkBox_DHCP.Checked = bDHCP;
            textBox_LocalIP.Enabled = !bDHCP;
            textBox_Gateway.Enabled = !bDHCP;
            textBox_SubNetMask.Enabled = !bDHCP;
            //-----------------------------------
        }

        //设置参数
        private void Btn_SetParm_Click(object sender, EventArgs e)
        {
            // Every value is sent as typed, with no validation; the combo boxes also accept free
            // text, so values outside their lists can be sent.
            _stuGridMJ stug = new _stuGridMJ();
            stug.Command = "config";//操作码
            stug.Ver = "4";         //协议版本,固定内容  
            stug.DevID = textBox_ID.Text;//设备ID
            stug.MACAddr = textBox_MACAddr.Text;//设备MAC
            stug.WorkMode = comboBox_WorkMode.Text;//工作模式
            // bool.ToString gives "True" or "False", the form that bool.Parse reads back when the
            // module is shown again.
            stug.DHCP = checkBox_DHCP.Checked.ToString();//是否使用DHCP
            stug.LocalIP = textBox_LocalIP.Text;//本地IP
            stug.Gateway = textBox_Gateway.Text;//网关地址
            stug.NetMask = textBox_SubNetMask.Text;//子网掩码
            stug.LocalPort = textBox_LocalPort.Text;//本地端口
            stug.DNS = textBox_DNS.Text;//DNS地址
            stug.RemoteHost = textBox_RomateHost.Text;//目标IP或域名
            stug.RemotePort = textBox_RomatePort.Text;//目标端口
            stug.Baud = comboBox_Baud.Text;//波特率
            stug.DataBit = comboBox_DataBit.Text;//数据位
            stug.StopBit = comboBox_StopBit.Text;//停止位
            stug.Parity = comboBox_Parity.Text;//校验位
            stug.Flowctrl = comboBox_Flowctrl.Text;//流控制
            // These four values are fixed, so they replace whatever the module reported;
            // Btn_setIP_Click copies them from the stored dictionary instead.
            stug.ByteTimeout = "10";//字符超时时间
            stug.SerialHeartBitEnable = "false";//是否使能串口心跳
            stug.SerialIdleReboot = "0";//串口空闲重启
            stug.NetIdleReboot = "0";//网口空闲重启
            stug.ClientNO = "2";//设备挂载的最大客户端数量
            // Comes from the last selected module; before any selection, stugridmj is the default
            // instance the field was created with.
            stug.mylocalIP = stugridmj.mylocalIP;//收到该模块应答的本机IP
            cls_UDPServerMJ.SetParm(stug);
        }

        //更改封装的IP地址和端口号
        private void Btn_setIP_Click(object sender, EventArgs e)
        {
            // Checks both addresses and the port, may change this PC's address, then sends the
            // selected module's stored settings with the new IP and port and removes its row; any
            // exception ends the handler with no message.
            try
            {
                //判断参数是否合法
                int nSel = listBox_IP.SelectedIndex;
                // 0 is the header row and -1 is no selection, so only real module rows pass.
                if (nSel < 1)
                {
                    MessageBox.Show(ValraVo.resManagerA.GetString("请选择要操作的模块"));
                    return;
                }
                //------------控制器IP-------------
                string str = tbxIP.Text;
                string[] strs = str.Split('.');
                if (strs[0] == "0") {
                    MessageBox.Show(ValraVo.resManagerA.GetString("无效的IP地址"));
                    return;
                }
                IPAddress ipd;
                bool bRes = IPAddress.TryParse(str, out ipd);
                if (!bRes)
                {
                    MessageBox.Show(ValraVo.resManagerA.GetString("无效的IP地址"));
                    return;
                }
                //-------------------------------
                //------------电脑IP-------------
                str = tbx_LocalIP.Text;
                string[] strsLocal = str.Split('.');
                if (strsLocal[0] == "0")
                {
                    MessageBox.Show(ValraVo.resManagerA.GetString("无效的IP地址"));
                    return;
                }
                bRes = IPAddress.TryParse(tbx_LocalIP.Text, out ipd);
                if (!bRes)
                {
                    MessageBox.Show(ValraVo.resManagerA.GetString("无效的IP地址"));
                    return;
                }
                //--------------IP检测----------------
                if (tbxIP.Text == tbx_LocalIP.Text)
                {
                    MessageBox.Show("电脑IP与控制器IP不能一样");
                    return;
                }
                if (strs[0] != strsLocal[0] || strs[1] != strsLocal[1] || strs[2] != strsLocal[2])
                {
                    MessageBox.Show("电脑IP与控制器IP需要在同一网段");
                    return;
                }
                //----------------端口---------------
                ushort nPort;
                // ushort.TryParse already limits the value to 0..65535; the check below also
                // rejects 65535, so 0 to 65534 pass.
                bRes = ushort.TryParse(tbxPort.Text, out nPort);
                if (!bRes)
                {
                    MessageBox.Show(ValraVo.resManagerA.GetString("无效的端口号"));
                    return;
                }
                if (nPort >= 65535)
                {
                    MessageBox.Show(ValraVo.resManagerA.GetString("端口号不超过65535"));
                    return;
                }
                //-------更改电脑IP-------
                if (stugridmj.mylocalIP != tbx_LocalIP.Text)
                {
                    //更改IP
                    string ipAddress = tbx_LocalIP.Text;
                    // The fixed /24 mask matches the three-part subnet check above; a null gateway
                    // makes SetNetworkAdapter skip SetGateways.
                    string subnetMask = "255.255.255.0";
                    string gateway = null;//网关可选参数
                    bool bSet = SetNetworkAdapter(stugridmj.mylocalIP, ipAddress, subnetMask, gateway);
                    //保存修改后的IP
                    if (bSet)
                    {
                        stugridmj.mylocalIP = tbx_LocalIP.Text;
                        // The new PC address is written into the stored dictionary so the config
                        // sent below carries it; this uses the field nsel, set by the selection
                        // handler, not the local nSel.
                        Dictionary<string, string> dicRe = list_dicIP[nsel - 1];
                        dicRe["mylocalIP"] = stugridmj.mylocalIP;
                        list_dicIP[nsel - 1] = dicRe;
                    }
                }
                //-------更改控制器IP-----
                //更改控制器IP
                string ipController = tbxIP.Text;
                //检查控制器IP和本机IP是不是匹配
                List<string> lisAllIP = dll.getHostAllIP();
                // The controller IP must not equal any address returned by dll.getHostAllIP.
                for (int i = 0; i < lisAllIP.Count; i++)
                {
                    if (lisAllIP[i] == ipController)
                    {
                        MessageBox.Show(ValraVo.resManagerA.GetString("电脑IP与设置的IP不匹配"));
                        return;
                    }
                }
                // The dictionary is changed in place, so the list entry itself now holds the new
                // LocalIP and LocalPort.
                Dictionary<string, string> dic = list_dicIP[nsel - 1];
                dic["LocalIP"] = ipController;
                dic["LocalPort"] = nPort.ToString();
                // Every key is copied from the stored reply; if one is missing,
                // KeyNotFoundException is caught above and nothing is sent.
                _stuGridMJ stg = new _stuGridMJ();
                stg.Command = "config";//操作码
                stg.Ver = "4";         //协议版本,固定内容  
                stg.DevID = dic["DevID"];//设备ID
                stg.MACAddr = dic["MACAddr"];//设备MAC
                stg.WorkMode = dic["WorkMode"];//工作模式
                stg.DHCP = dic["DHCP"];//是否使用DHCP
                stg.LocalIP = dic["LocalIP"];//本地IP
                stg.Gateway = dic["Gateway"];//网关地址
                stg.NetMask = dic["NetMask"];//子网掩码
                stg.LocalPort = dic["LocalPort"];//本地端口
                stg.DNS = dic["DNS"];//DNS地址
                stg.RemoteHost = dic["RemoteHost"];//目标IP或域名
                stg.RemotePort = dic["RemotePort"];//目标端口
                stg.Baud = dic["Baud"];//波特率
                stg.DataBit = dic["DataBit"];//数据位
                stg.StopBit = dic["StopBit"];//停止位
                stg.Parity = dic["Parity"];//校验位
                stg.Flowctrl = dic["Flowctrl"];//流控制
                stg.ByteTimeout = dic["ByteTimeout"];//字符超时时间
                stg.SerialHeartBitEnable = dic["SerialHeartBitEnable"];//是否使能串口心跳
                stg.SerialIdleReboot = dic["SerialIdleReboot"];//串口空闲重启
                stg.NetIdleReboot = dic["NetIdleReboot"];//网口空闲重启
                stg.ClientNO = dic["ClientNO"];//设备挂载的最大客户端数量
                stg.mylocalIP = dic["mylocalIP"];//本地IP
                // The entry and its row are removed together, keeping list_dicIP[i] matched to row
                // i+1 for the remaining modules.
                list_dicIP.RemoveAt(nsel - 1);
                listBox_IP.Items.RemoveAt(nsel);
                clearParamMult();
                // Sent after the row is removed and the panel is cleared.
                cls_UDPServerMJ.SetParm(stg);
            }
            catch (Exception) { }
        }

        //更改IP函数
        private bool SetNetworkAdapter(string ipold, string ipAddress, string subnetMask, string gateway)
        {
            // Uses WMI Win32_NetworkAdapterConfiguration to give a static address to the first
            // IP-enabled adapter whose first address equals ipold. It returns true when such an
            // adapter was found and the calls were made; the return values of the WMI methods are
            // not read.
            bool bSet = false;
            // 获取所有网络适配器
            ManagementBaseObject setup = null;
            ManagementClass networkConfig = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection instances = networkConfig.GetInstances();
            foreach (ManagementObject instance in instances)
            {
                //跳过未启用IP的适配器
                if (!(bool)instance["IPEnabled"])
                    continue;
                // Only each adapter's first address is compared, so an adapter that holds ipold as
                // a later address is not matched.
                string strIP = ((string[])(instance["IPAddress"]))[0];
                //处理静态IP地址
                if (strIP == ipold)
                {
                    setup = instance.GetMethodParameters("EnableStatic");
                    setup["IPAddress"] = new string[] { ipAddress };// IP地址
                    setup["SubnetMask"] = new string[] { subnetMask };// 子网掩码
                    instance.InvokeMethod("EnableStatic", setup, null);
                    //处理网关IP地址
                    if (gateway != null)
                    {
                        setup = instance.GetMethodParameters("SetGateways");
                        setup["DefaultIPGateway"] = new string[] { gateway }; // 网关
                        instance.InvokeMethod("SetGateways", setup, null);
                    }
                    bSet = true;
                    // Stops after the first match, so at most one adapter is changed.
                    break;
                }
            }
            return bSet;
        }

        #region//参数
        /// <summary>
        /// strBlockI separates the columns of module rows; strBlock is the wider gap used in the
        /// header row.
        /// </summary>
        string strBlockI = "         ";
        string strBlock = "                  ";
        /// <summary>
        /// Owns the UDP exchange; the receive and find delegates hang off this instance.
        /// </summary>
        internal Class_UDPServer_MJ cls_UDPServerMJ = new Class_UDPServer_MJ(0);
        /// <summary>
        /// Holds one reply dictionary per module row; entry i belongs to list row i+1 because row 0
        /// is the header.
        /// </summary>
        internal List<Dictionary<string, string>> list_dicIP = new List<Dictionary<string, string>>();
        internal Class_dll dll = new Class_dll();
        /// <summary>
        /// Parameters of the last selected module; both set buttons read its mylocalIP.
        /// </summary>
        _stuGridMJ stugridmj = new _stuGridMJ();
        /// <summary>
        /// Last selected list index, shared between the selection handler and Btn_setIP_Click.
        /// </summary>
        int nsel = 0;
        #endregion

        // 当一个控件的InvokeRequired属性值为真时，说明有一个创建它以外的线程想访问它
        //托管线程代理(托管线程代理为我们提供了一种对某个方法进行引用的手段。)，加委托  
        private delegate void SetTextCallback(string text);//为线程间操作创建委托

        /// <summary>
        /// Puts the header row in place on load, so row 0 exists before any search.
        /// </summary>
        void Form_MJ_Load(object sender, EventArgs e)
        {
            clearParam();
        }

        //清除参数
        internal void clearParam()
        {
            // Rebuilds the list with only the localized header row and blanks the three top
            // fields.
            listBox_IP.Items.Clear();
            StringBuilder sb = new StringBuilder();
            sb.Append(ValraVo.resManagerA.GetString("模块IP"));
            sb.Append(strBlock);
            sb.Append(ValraVo.resManagerA.GetString("MAC地址"));
            sb.Append(strBlock);
            sb.Append(ValraVo.resManagerA.GetString("版本"));
            listBox_IP.Items.Add(sb.ToString());
            tbxIP.Text = "";//控制器IP
            tbxPort.Text = "";//控制器端口
            tbx_LocalIP.Text = "";//本地IP
        }

        #region 界面控件
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container along with the form when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the list's SelectedValueChanged, both buttons' Click and the
        /// form's Load to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBox_IP = new System.Windows.Forms.ListBox();
            this.tbx_LocalIP = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btn_setIP = new System.Windows.Forms.Button();
            this.btn_find = new System.Windows.Forms.Button();
            this.tbxPort = new System.Windows.Forms.TextBox();
            this.tbxIP = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBox_DevType = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBox_HardVer = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBox_MACAddr = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBox_SoftVer = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox_ID = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBox_WorkMode = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.checkBox_DHCP = new System.Windows.Forms.CheckBox();
            this.textBox_SubNetMask = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.textBox_Gateway = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.textBox_LocalPort = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textBox_DNS = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.textBox_LocalIP = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.textBox_RomatePort = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.textBox_RomateHost = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.comboBox_Parity = new System.Windows.Forms.ComboBox();
            this.comboBox_DataBit = new System.Windows.Forms.ComboBox();
            this.comboBox_Flowctrl = new System.Windows.Forms.ComboBox();
            this.comboBox_StopBit = new System.Windows.Forms.ComboBox();
            this.comboBox_Baud = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.btn_SetParm = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBox_IP
            // 
            this.listBox_IP.FormattingEnabled = true;
            this.listBox_IP.ItemHeight = 12;
            this.listBox_IP.Location = new System.Drawing.Point(12, 265);
            this.listBox_IP.Name = "listBox_IP";
            this.listBox_IP.Size = new System.Drawing.Size(352, 208);
            this.listBox_IP.TabIndex = 1;
            this.listBox_IP.SelectedValueChanged += new System.EventHandler(this.ListBox_IP_SelectedValueChanged);
            // 
            // tbx_LocalIP
            // 
            this.tbx_LocalIP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbx_LocalIP.Location = new System.Drawing.Point(139, 23);
            this.tbx_LocalIP.Name = "tbx_LocalIP";
            this.tbx_LocalIP.Size = new System.Drawing.Size(200, 21);
            this.tbx_LocalIP.TabIndex = 16;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(65, 27);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 15;
            this.label3.Text = "本地IP：";
            // 
            // btn_setIP
            // 
            this.btn_setIP.Location = new System.Drawing.Point(196, 170);
            this.btn_setIP.Name = "btn_setIP";
            this.btn_setIP.Size = new System.Drawing.Size(168, 40);
            this.btn_setIP.TabIndex = 14;
            this.btn_setIP.Text = "设置选中项参数";
            this.btn_setIP.UseVisualStyleBackColor = true;
            this.btn_setIP.Click += new System.EventHandler(this.Btn_setIP_Click);
            // 
            // btn_find
            // 
            this.btn_find.Location = new System.Drawing.Point(12, 170);
            this.btn_find.Name = "btn_find";
            this.btn_find.Size = new System.Drawing.Size(168, 40);
            this.btn_find.TabIndex = 13;
            this.btn_find.Text = "通过网络搜索";
            this.btn_find.UseVisualStyleBackColor = true;
            this.btn_find.Click += new System.EventHandler(this.Btn_find_Click);
            // 
            // tbxPort
            // 
            this.tbxPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxPort.Location = new System.Drawing.Point(139, 112);
            this.tbxPort.Name = "tbxPort";
            this.tbxPort.Size = new System.Drawing.Size(200, 21);
            this.tbxPort.TabIndex = 12;
            // 
            // tbxIP
            // 
            this.tbxIP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxIP.Location = new System.Drawing.Point(139, 67);
            this.tbxIP.Name = "tbxIP";
            this.tbxIP.Size = new System.Drawing.Size(200, 21);
            this.tbxIP.TabIndex = 11;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(37, 114);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 10;
            this.label2.Text = "控制器端口：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(51, 71);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 9;
            this.label1.Text = "控制器IP：";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBox_DevType);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.textBox_HardVer);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.textBox_MACAddr);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.textBox_SoftVer);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.textBox_ID);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Location = new System.Drawing.Point(489, 23);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(458, 126);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "基本信息";
            // 
            // textBox_DevType
            // 
            this.textBox_DevType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_DevType.Location = new System.Drawing.Point(101, 80);
            this.textBox_DevType.Name = "textBox_DevType";
            this.textBox_DevType.Size = new System.Drawing.Size(122, 21);
            this.textBox_DevType.TabIndex = 27;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(26, 84);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(65, 12);
            this.label8.TabIndex = 26;
            this.label8.Text = "设备型号：";
            // 
            // textBox_HardVer
            // 
            this.textBox_HardVer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_HardVer.Location = new System.Drawing.Point(314, 47);
            this.textBox_HardVer.Name = "textBox_HardVer";
            this.textBox_HardVer.Size = new System.Drawing.Size(122, 21);
            this.textBox_HardVer.TabIndex = 25;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(242, 51);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 24;
            this.label5.Text = "硬件版本：";
            // 
            // textBox_MACAddr
            // 
            this.textBox_MACAddr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_MACAddr.Location = new System.Drawing.Point(314, 20);
            this.textBox_MACAddr.Name = "textBox_MACAddr";
            this.textBox_MACAddr.Size = new System.Drawing.Size(122, 21);
            this.textBox_MACAddr.TabIndex = 23;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(248, 24);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(59, 12);
            this.label7.TabIndex = 22;
            this.label7.Text = "设备MAC：";
            // 
            // textBox_SoftVer
            // 
            this.textBox_SoftVer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_SoftVer.Location = new System.Drawing.Point(101, 47);
            this.textBox_SoftVer.Name = "textBox_SoftVer";
            this.textBox_SoftVer.Size = new System.Drawing.Size(122, 21);
            this.textBox_SoftVer.TabIndex = 21;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(26, 51);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 20;
            this.label6.Text = "软件版本：";
            // 
            // textBox_ID
            // 
            this.textBox_ID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_ID.Location = new System.Drawing.Point(101, 20);
            this.textBox_ID.Name = "textBox_ID";
            this.textBox_ID.Size = new System.Drawing.Size(122, 21);
            this.textBox_ID.TabIndex = 19;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(38, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 18;
            this.label4.Text = "设备ID：";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBox_WorkMode);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Location = new System.Drawing.Point(489, 155);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(458, 63);
            this.groupBox2.TabIndex = 18;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "工作模式";
            // 
            // comboBox_WorkMode
            // 
            this.comboBox_WorkMode.FormattingEnabled = true;
            this.comboBox_WorkMode.Items.AddRange(new object[] {
            "MJCloud",
            "TCPServer",
            "TCPClient",
            "UDPServer",
            "UDPClient",
            "HTTPClient",
            "VSPD",
            "ModbusTCP->RTU",
            "ModbusTCP->ASCII",
            "ModbusRTU->TCP",
            "ModbusASCII->TCP",
            "MQTT"});
            this.comboBox_WorkMode.Location = new System.Drawing.Point(100, 20);
            this.comboBox_WorkMode.Name = "comboBox_WorkMode";
            this.comboBox_WorkMode.Size = new System.Drawing.Size(122, 20);
            this.comboBox_WorkMode.TabIndex = 31;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(26, 24);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(65, 12);
            this.label13.TabIndex = 18;
            this.label13.Text = "工作模式：";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.checkBox_DHCP);
            this.groupBox3.Controls.Add(this.textBox_SubNetMask);
            this.groupBox3.Controls.Add(this.label15);
            this.groupBox3.Controls.Add(this.textBox_Gateway);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.textBox_LocalPort);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.textBox_DNS);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.Controls.Add(this.textBox_LocalIP);
            this.groupBox3.Controls.Add(this.label12);
            this.groupBox3.Location = new System.Drawing.Point(489, 226);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(458, 126);
            this.groupBox3.TabIndex = 28;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "本地参数";
            // 
            // checkBox_DHCP
            // 
            this.checkBox_DHCP.AutoSize = true;
            this.checkBox_DHCP.Location = new System.Drawing.Point(83, 23);
            this.checkBox_DHCP.Name = "checkBox_DHCP";
            this.checkBox_DHCP.Size = new System.Drawing.Size(84, 16);
            this.checkBox_DHCP.TabIndex = 30;
            this.checkBox_DHCP.Text = "自动获取IP";
            this.checkBox_DHCP.UseVisualStyleBackColor = true;
            // 
            // textBox_SubNetMask
            // 
            this.textBox_SubNetMask.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_SubNetMask.Location = new System.Drawing.Point(314, 84);
            this.textBox_SubNetMask.Name = "textBox_SubNetMask";
            this.textBox_SubNetMask.Size = new System.Drawing.Size(122, 21);
            this.textBox_SubNetMask.TabIndex = 29;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(242, 89);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(65, 12);
            this.label15.TabIndex = 28;
            this.label15.Text = "子网掩码：";
            // 
            // textBox_Gateway
            // 
            this.textBox_Gateway.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_Gateway.Location = new System.Drawing.Point(101, 84);
            this.textBox_Gateway.Name = "textBox_Gateway";
            this.textBox_Gateway.Size = new System.Drawing.Size(122, 21);
            this.textBox_Gateway.TabIndex = 27;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(38, 89);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(53, 12);
            this.label9.TabIndex = 26;
            this.label9.Text = "网关IP：";
            // 
            // textBox_LocalPort
            // 
            this.textBox_LocalPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_LocalPort.Location = new System.Drawing.Point(314, 51);
            this.textBox_LocalPort.Name = "textBox_LocalPort";
            this.textBox_LocalPort.Size = new System.Drawing.Size(122, 21);
            this.textBox_LocalPort.TabIndex = 25;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(242, 55);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 12);
            this.label10.TabIndex = 24;
            this.label10.Text = "本地端口：";
            // 
            // textBox_DNS
            // 
            this.textBox_DNS.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_DNS.Location = new System.Drawing.Point(314, 20);
            this.textBox_DNS.Name = "textBox_DNS";
            this.textBox_DNS.Size = new System.Drawing.Size(122, 21);
            this.textBox_DNS.TabIndex = 23;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(248, 24);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(59, 12);
            this.label11.TabIndex = 22;
            this.label11.Text = "DNS地址：";
            // 
            // textBox_LocalIP
            // 
            this.textBox_LocalIP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_LocalIP.Location = new System.Drawing.Point(101, 51);
            this.textBox_LocalIP.Name = "textBox_LocalIP";
            this.textBox_LocalIP.Size = new System.Drawing.Size(122, 21);
            this.textBox_LocalIP.TabIndex = 21;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(38, 55);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(53, 12);
            this.label12.TabIndex = 20;
            this.label12.Text = "本地IP：";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.textBox_RomatePort);
            this.groupBox4.Controls.Add(this.label17);
            this.groupBox4.Controls.Add(this.textBox_RomateHost);
            this.groupBox4.Controls.Add(this.label16);
            this.groupBox4.Location = new System.Drawing.Point(489, 359);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(458, 63);
            this.groupBox4.TabIndex = 29;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "远端参数";
            // 
            // textBox_RomatePort
            // 
            this.textBox_RomatePort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_RomatePort.Location = new System.Drawing.Point(314, 20);
            this.textBox_RomatePort.Name = "textBox_RomatePort";
            this.textBox_RomatePort.Size = new System.Drawing.Size(122, 21);
            this.textBox_RomatePort.TabIndex = 21;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(242, 24);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(65, 12);
            this.label17.TabIndex = 20;
            this.label17.Text = "目标端口：";
            // 
            // textBox_RomateHost
            // 
            this.textBox_RomateHost.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_RomateHost.Location = new System.Drawing.Point(101, 20);
            this.textBox_RomateHost.Name = "textBox_RomateHost";
            this.textBox_RomateHost.Size = new System.Drawing.Size(122, 21);
            this.textBox_RomateHost.TabIndex = 19;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(2, 24);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(89, 12);
            this.label16.TabIndex = 18;
            this.label16.Text = "目标IP或域名：";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.comboBox_Parity);
            this.groupBox5.Controls.Add(this.comboBox_DataBit);
            this.groupBox5.Controls.Add(this.comboBox_Flowctrl);
            this.groupBox5.Controls.Add(this.comboBox_StopBit);
            this.groupBox5.Controls.Add(this.comboBox_Baud);
            this.groupBox5.Controls.Add(this.label19);
            this.groupBox5.Controls.Add(this.label20);
            this.groupBox5.Controls.Add(this.label21);
            this.groupBox5.Controls.Add(this.label22);
            this.groupBox5.Controls.Add(this.label23);
            this.groupBox5.Location = new System.Drawing.Point(491, 429);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(458, 126);
            this.groupBox5.TabIndex = 30;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "串口参数";
            // 
            // comboBox_Parity
            // 
            this.comboBox_Parity.FormattingEnabled = true;
            this.comboBox_Parity.Items.AddRange(new object[] {
            "None",
            "Odd",
            "Even",
            "Mark",
            "Space"});
            this.comboBox_Parity.Location = new System.Drawing.Point(314, 54);
            this.comboBox_Parity.Name = "comboBox_Parity";
            this.comboBox_Parity.Size = new System.Drawing.Size(122, 20);
            this.comboBox_Parity.TabIndex = 31;
            // 
            // comboBox_DataBit
            // 
            this.comboBox_DataBit.FormattingEnabled = true;
            this.comboBox_DataBit.Items.AddRange(new object[] {
            "7",
            "8",
            "9"});
            this.comboBox_DataBit.Location = new System.Drawing.Point(314, 20);
            this.comboBox_DataBit.Name = "comboBox_DataBit";
            this.comboBox_DataBit.Size = new System.Drawing.Size(122, 20);
            this.comboBox_DataBit.TabIndex = 31;
            // 
            // comboBox_Flowctrl
            // 
            this.comboBox_Flowctrl.FormattingEnabled = true;
            this.comboBox_Flowctrl.Items.AddRange(new object[] {
            "None",
            "Hardware"});
            this.comboBox_Flowctrl.Location = new System.Drawing.Point(98, 80);
            this.comboBox_Flowctrl.Name = "comboBox_Flowctrl";
            this.comboBox_Flowctrl.Size = new System.Drawing.Size(122, 20);
            this.comboBox_Flowctrl.TabIndex = 31;
            // 
            // comboBox_StopBit
            // 
            this.comboBox_StopBit.FormattingEnabled = true;
            this.comboBox_StopBit.Items.AddRange(new object[] {
            "1",
            "1.5",
            "2"});
            this.comboBox_StopBit.Location = new System.Drawing.Point(98, 50);
            this.comboBox_StopBit.Name = "comboBox_StopBit";
            this.comboBox_StopBit.Size = new System.Drawing.Size(122, 20);
            this.comboBox_StopBit.TabIndex = 31;
            // 
            // comboBox_Baud
            // 
            this.comboBox_Baud.FormattingEnabled = true;
            this.comboBox_Baud.Items.AddRange(new object[] {
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200",
            "230400",
            "500000"});
            this.comboBox_Baud.Location = new System.Drawing.Point(98, 21);
            this.comboBox_Baud.Name = "comboBox_Baud";
            this.comboBox_Baud.Size = new System.Drawing.Size(122, 20);
            this.comboBox_Baud.TabIndex = 31;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(38, 84);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(53, 12);
            this.label19.TabIndex = 26;
            this.label19.Text = "流控制：";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(254, 54);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(53, 12);
            this.label20.TabIndex = 24;
            this.label20.Text = "校验位：";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(254, 24);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(53, 12);
            this.label21.TabIndex = 22;
            this.label21.Text = "数据位：";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(38, 54);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(53, 12);
            this.label22.TabIndex = 20;
            this.label22.Text = "停止位：";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(38, 24);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(53, 12);
            this.label23.TabIndex = 18;
            this.label23.Text = "波特率：";
            // 
            // btn_SetParm
            // 
            this.btn_SetParm.Location = new System.Drawing.Point(973, 513);
            this.btn_SetParm.Name = "btn_SetParm";
            this.btn_SetParm.Size = new System.Drawing.Size(75, 23);
            this.btn_SetParm.TabIndex = 31;
            this.btn_SetParm.Text = "设置";
            this.btn_SetParm.UseVisualStyleBackColor = true;
            this.btn_SetParm.Click += new System.EventHandler(this.Btn_SetParm_Click);
            // 
            // Form_MJ
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1109, 599);
            this.Controls.Add(this.btn_SetParm);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.tbx_LocalIP);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btn_setIP);
            this.Controls.Add(this.btn_find);
            this.Controls.Add(this.tbxPort);
            this.Controls.Add(this.tbxIP);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox_IP);
            this.Name = "Form_MJ";
            this.Text = "Form_MJ";
            this.Load += new System.EventHandler(this.Form_MJ_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Controls created in InitializeComponent; the handlers read and write them only on the UI
        /// thread, except through Invoke.
        /// </summary>
        private System.Windows.Forms.ListBox listBox_IP;
        private System.Windows.Forms.TextBox tbx_LocalIP;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btn_setIP;
        private System.Windows.Forms.Button btn_find;
        private System.Windows.Forms.TextBox tbxPort;
        private System.Windows.Forms.TextBox tbxIP;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBox_ID;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBox_DevType;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textBox_HardVer;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBox_MACAddr;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBox_SoftVer;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox textBox_Gateway;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox textBox_LocalPort;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox textBox_DNS;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBox_LocalIP;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox textBox_SubNetMask;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox textBox_RomateHost;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox textBox_RomatePort;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.CheckBox checkBox_DHCP;
        private System.Windows.Forms.ComboBox comboBox_WorkMode;
        private System.Windows.Forms.ComboBox comboBox_Baud;
        private System.Windows.Forms.ComboBox comboBox_StopBit;
        private System.Windows.Forms.ComboBox comboBox_Flowctrl;
        private System.Windows.Forms.ComboBox comboBox_DataBit;
        private System.Windows.Forms.ComboBox comboBox_Parity;
        private System.Windows.Forms.Button btn_SetParm;
        #endregion
    }
}

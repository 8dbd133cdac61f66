/*
 * Finds network controllers with two discovery protocols, lists them, and sends a new IP address
 * and port to the one the user selects, first re-addressing this PC's matching network adapter
 * through WMI when the local address box was changed. A search clears the lists, starts the first
 * protocol through dll, waits 500 ms, then resets and starts the second protocol on
 * cls_UDPServerMJ. Replies come back through delegates, possibly on other threads, and are
 * marshalled onto the UI thread with Invoke. Selecting a row looks up its IP in list_IPBlock
 * (nUser) or list_dicIP (nMJ), and nNewIP then decides which protocol btn_setIP_Click uses to send
 * the change. Closing only hides the form, so its lists and subscriptions stay alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using System.Management;

namespace CysaTec
{
    public class Form2 : Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbxIP;
        private System.Windows.Forms.TextBox tbxPort;
        private System.Windows.Forms.Button btn_find;
        private System.Windows.Forms.Button btn_setIP;
        private System.Windows.Forms.ListBox listBox_IP;
        private System.Windows.Forms.TextBox tbx_LocalIP;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.ComponentModel.IContainer components = null;

        //委托接收udp
        internal List<IPBlock> list_IPBlock = new List<IPBlock>();
        internal Class_dll dll = new Class_dll();
        /// <summary>
        /// Holds the block from the last type-1 reply, which is the parameter read of the selected
        /// first-protocol device.
        /// </summary>
        IPBlock oldIP = new IPBlock();
        internal Class_UDPServer_MJ cls_UDPServerMJ = new Class_UDPServer_MJ(0);
        //用于保存多个控制器的参数
        internal List<Dictionary<string, string>> list_dicIP = new List<Dictionary<string, string>>();

        /// <summary>
        /// Parameters of the selected second-protocol device, parsed from its list_dicIP entry.
        /// setIP1 compares its mylocalIP with the typed local address.
        /// </summary>
        _stuGridMJ stugridmj = new _stuGridMJ();

        int nsel = 0;
        /// <summary>
        /// 0 sends the change through the first protocol (setIP0), 1 through the second (setIP1);
        /// set on each row selection and 0 until then.
        /// </summary>
        int nNewIP = 0;
        /// <summary>
        /// While true, the next reply on cls_UDPServerMJ is taken as confirmation of a parameter
        /// set instead of a search result.
        /// </summary>
        bool bResetIPMJ = false;

        /// <summary>
        /// -1 means the selected row matched no device of that protocol.
        /// </summary>
        int nUser = -1;
        int nMJ = -1;
        internal Form2()
        {
            InitializeComponent();
            //委托udp接收数据
            if (dll.cls_UDPServer.delegateRecvfromUDPClient == null)
            {
                dll.cls_UDPServer.delegateRecvfromUDPClient += new DelegateRecvfromUDPClient(delegateRecvfromUDPClient);
                dll.cls_UDPServer.delegateFindAll += new DelegateFindAll(delegateFindAll);
            }
            //委托udp接收数据
            if (cls_UDPServerMJ.delegateRecvfromUDPClientMJ == null)
            {
                cls_UDPServerMJ.delegateRecvfromUDPClientMJ += new DelegateRecvfromUDPClientMJ(delegateRecvfromUDPClientMJ);
                cls_UDPServerMJ.delegateFindAll += new DelegateFindAll(delegateFindAll);
            }
        }

        private void delegateRecvfromUDPClientMJ(Dictionary<string, string> dicRecv, int ntype)
        {
            // The flag is cleared first, so only one reply is shown as success and later replies
            // are listed again.
            if (bResetIPMJ==true)
            {
                bResetIPMJ = false;
                System.Windows.MessageBox.Show(ValraVo.resManagerA.GetString("设置成功"));
            }
            else if (ntype == 0)  //查找
            {
                AddIPInfoTodataGridMJ(dicRecv);
            }
        }

        /// <summary>
        /// Row text is LocalIP, nine spaces, MACAddr, nine spaces, HardVer. Selection takes the
        /// text before the first space as the IP. The dictionary must hold these three keys, or the
        /// indexer throws.
        /// </summary>
        void AddIPInfoTodataGridMJ(Dictionary<string, string> dicRecv)
        {
            list_dicIP.Add(dicRecv);

            string strText = string.Format("{0}{1}{2}{3}{4}{5}", dicRecv["LocalIP"], strBlockI, dicRecv["MACAddr"], strBlockI, dicRecv["HardVer"], "\r\n");
            //设置值
            if (this.listBox_IP.InvokeRequired)
            {
                SetTextCallback f = new SetTextCallback(SetText);
                this.Invoke(f, new object[] { strText });
            }
            else
            {
                listBox_IP.Items.Add(strText);
            }
        }

        /// <summary>
        /// Puts a port number into tbxPort, passing it through Invoke when called off the UI
        /// thread.
        /// </summary>
        void delegateRecvfromUDPClient_parm(int n)
        {
            if (this.tbxPort.InvokeRequired)
            {
                SetTextCallback2 f = new SetTextCallback2(SetText2);
                this.Invoke(f, new object[] { n.ToString() });
            }
            else
            {
                tbxPort.Text = n.ToString();
            }
        }
        private void Form2_Load(object sender, EventArgs e)
        {
            clearParam();
        }

        void BtnEnable(bool bEnable)
        {
            // Invoke re-enters this same method on the UI thread, and the else branch then changes
            // the controls.
            if (this.btn_find.InvokeRequired)
            {
                MyBtnEnable f = new MyBtnEnable(BtnEnable);
                this.Invoke(f, new object[] { bEnable });
            }
            else
            {
                btn_find.Enabled = bEnable;
                btn_setIP.Enabled = bEnable;
                listBox_IP.Enabled = bEnable;
            }
        }
        /// <summary>
        /// Either server can call this when its search ends, so the buttons and list come back at
        /// the first such call.
        /// </summary>
        void delegateFindAll()
        {
            BtnEnable(true);
        }
        //委托收到的参数
        void delegateRecvfromUDPClient(List<IPBlock> list_ipBlockIn, int ntype)
        {
            // Type 1 is the reply to ReadParm for the selected device. It fills the three text
            // boxes and keeps the block as oldIP; setIP0 finds the adapter to change by the
            // selected device's stored local address, which a change keeps current.
            if (ntype == 1)//接收当前用户端口
            {
                if (this.tbxPort.InvokeRequired)
                {
                    SetTextCallback2 f = new SetTextCallback2(SetText2);
                    this.Invoke(f, new object[] { list_ipBlockIn[0].Port_Address });
                }
                else
                {
                    tbxPort.Text = list_ipBlockIn[0].Port_Address;
                }

                if (this.tbxIP.InvokeRequired)
                {
                    SetTextCallback3 f = new SetTextCallback3(SetText3);
                    this.Invoke(f, new object[] { list_ipBlockIn[0].IP_Address });
                }
                else
                {
                    tbxIP.Text = list_ipBlockIn[0].IP_Address;
                }
                if (this.tbx_LocalIP.InvokeRequired)
                {
                    SetTextCallback4 f = new SetTextCallback4(SetText4);
                    this.Invoke(f, new object[] { list_ipBlockIn[0].IP_Address_Local.ToString() });
                }
                else
                {
                    tbx_LocalIP.Text = list_ipBlockIn[0].IP_Address_Local.ToString();
                }
                oldIP = list_ipBlockIn[0];
            }
            else if (ntype == 0) //查找
            {

                // Type 0 is a search reply, merged into list_IPBlock without duplicates.
                AddIPInfoTodataGrid(list_ipBlockIn);
            }
            else if (ntype == 2)//设置成功
            {
            }
        }

        private void Form2_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Cancelling the close and hiding keeps this instance, with its device lists and
                // delegate subscriptions, for the next time it is shown. Any exception here is
                // swallowed and the form may then stay visible.
                ValraVo.bOnlySetNewIP = true;
                dll.UDPUnConnect();
                e.Cancel = true;
                this.Hide();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets the first protocol's list and the three text boxes, and leaves only the header as
        /// row 0. Device rows therefore start at index 1, which selection and IsIPSetEnable rely
        /// on.
        /// </summary>
        internal void clearParam()
        {
            list_IPBlock.Clear();
            listBox_IP.Items.Clear();

            StringBuilder sb = new StringBuilder();
            sb.Append(ValraVo.resManagerA.GetString("模块IP"));
            sb.Append(strBlock);
            sb.Append(ValraVo.resManagerA.GetString("MAC地址"));
            sb.Append(strBlock);
            sb.Append(ValraVo.resManagerA.GetString("版本"));

            listBox_IP.Items.Add(sb.ToString());
            tbxIP.Text = "";
            tbxPort.Text = "";
            tbx_LocalIP.Text = "";
        }
        /// <summary>
        /// strBlockI separates fields in device rows and strBlock in the header. Because both are
        /// spaces, splitting a row on ' ' yields the IP as its first part.
        /// </summary>
        string strBlockI = "         ";
        string strBlock = "                  ";
        internal void btn_find_Click(object sender, EventArgs e)
        {
            clearParam();
            // The second protocol's devices of an earlier search go with their rows.
            list_dicIP.Clear();
            // Disabled here on the UI thread; delegateFindAll turns them back on when a search
            // reports completion.
            btn_find.Enabled = false;
            btn_setIP.Enabled = false;
            listBox_IP.Enabled = false;
            dll.FindAllClient();


            // Blocks the UI thread for half a second between starting the first search and
            // starting the second.
            System.Threading.Thread.Sleep(500);

            // Clearing the flag and the receive counters makes replies to this search be listed
            // rather than taken as a set confirmation.
            bResetIPMJ = false;
            cls_UDPServerMJ.nIndex_Com = 0;
            cls_UDPServerMJ.nrecvReadIndex = 0;
            cls_UDPServerMJ.nBytesTransferred = 0;
            cls_UDPServerMJ.SetFindCmd();
            cls_UDPServerMJ.FindAllClient();
        }
        void setIP0(string strtbxIP, string strLocalIP, string strPort)
        {
            try
            {
                //本地IP修改
                if (list_IPBlock[nUser].IP_Address_Local.ToString() != strLocalIP)
                {
                    // A fixed /24 mask, matching IsIPSetEnable's rule that the first three octets
                    // of both addresses agree.
                    string subnetMask = "255.255.255.0";
                    //本地ip修改
                    string IPGateway = null;
                    bool bSet = SetNetworkAdapter(list_IPBlock[nUser].IP_Address_Local.ToString(), strLocalIP, subnetMask, IPGateway);
                    if (bSet == true)
                    {
                        list_IPBlock[nUser].IP_Address_Local = IPAddress.Parse(strLocalIP);
                    }
                }
                dll.setIP_new1(IPAddress.Parse(strtbxIP), UInt16.Parse(strPort), list_IPBlock[nUser]);
            }
            catch (Exception err)
            {
            }
        }
        /// <summary>
        /// Changes the PC adapter the same way setIP0 does, then rewrites the device's stored
        /// dictionary in place and sends a full "config" record with DHCP off. All other fields
        /// come from that dictionary, so a missing key throws and is caught before anything is
        /// sent.
        /// </summary>
        void setIP1(string strtbxIP, string strLocalIP, string strPort)
        {
            try
            {
                //本地IP修改
                if (stugridmj.mylocalIP != strLocalIP)
                {
                    // This reads the same box that btn_setIP_Click passed in as strLocalIP.
                    string newIP = this.tbx_LocalIP.Text;
                    string subnetMask = "255.255.255.0";
                    string IPGateway = null;
                    bool bSet = SetNetworkAdapter(stugridmj.mylocalIP, newIP, subnetMask, IPGateway);
                    if (bSet == true)
                    {
                        stugridmj.mylocalIP = newIP;
                        Dictionary<string, string> dic = list_dicIP[nMJ];
                        dic["mylocalIP"] = stugridmj.mylocalIP;
                        list_dicIP[nMJ] = dic;
                    }
                }


                Dictionary<string, string> dicRecv = list_dicIP[nMJ];
                dicRecv["LocalIP"] = strtbxIP;
                dicRecv["LocalPort"] = strPort;
                // This overwrites mylocalIP with the typed address even when no adapter matched
                // above.
                dicRecv["mylocalIP"] = strLocalIP;


                _stuGridMJ stuConfig = new _stuGridMJ();
                stuConfig.Command = "config";
                stuConfig.Ver = "4";
                stuConfig.DevID = dicRecv["DevID"];
                stuConfig.MACAddr = dicRecv["MACAddr"];
                stuConfig.WorkMode = dicRecv["WorkMode"];
                stuConfig.DHCP = "false";
                stuConfig.LocalIP = dicRecv["LocalIP"];
                stuConfig.Gateway = dicRecv["Gateway"];
                stuConfig.NetMask = dicRecv["NetMask"];
                stuConfig.LocalPort = dicRecv["LocalPort"];
                stuConfig.DNS = dicRecv["DNS"];
                stuConfig.RemoteHost = dicRecv["RemoteHost"];
                stuConfig.RemotePort = dicRecv["RemotePort"];
                stuConfig.Baud = dicRecv["Baud"];
                stuConfig.DataBit = dicRecv["DataBit"];
                stuConfig.StopBit = dicRecv["StopBit"];
                stuConfig.Parity = dicRecv["Parity"];
                stuConfig.Flowctrl = dicRecv["Flowctrl"];
                stuConfig.ByteTimeout = dicRecv["ByteTimeout"];
                stuConfig.SerialHeartBitEnable = dicRecv["SerialHeartBitEnable"];
                stuConfig.SerialIdleReboot = dicRecv["SerialIdleReboot"];
                stuConfig.NetIdleReboot = dicRecv["NetIdleReboot"];
                stuConfig.ClientNO = dicRecv["ClientNO"];
                stuConfig.mylocalIP = dicRecv["mylocalIP"];

                // The entry is removed from list_dicIP before the new settings are sent. The
                // controller's reply is then taken as the success message in
                // delegateRecvfromUDPClientMJ and does not go through AddIPInfoTodataGridMJ. The
                // list box row stays, but selecting it no longer finds a match here, and nMJ
                // no longer names a device until a row is selected again.
                list_dicIP.RemoveAt(nMJ);
                nMJ = -1;
                cls_UDPServerMJ.SetParm(stuConfig);
            }
            catch (Exception err)
            {
                // Nothing was sent, so no reply is waited for as the set's confirmation.
                bResetIPMJ = false;
            }
        }

        


        /// <summary>
        /// Reads the three boxes once, validates them, and then sends through the protocol the last
        /// row selection chose. Every failure path returns without sending.
        /// </summary>
        private void btn_setIP_Click(object sender, EventArgs e)
        {
            try
            {
                string strtbxIP = tbxIP.Text;
                string strLocalIP = tbx_LocalIP.Text;
                string strPort = tbxPort.Text;
                int nIsSet = IsIPSetEnable(strtbxIP, strLocalIP, strPort);
                if (nIsSet == -1)
                {
                    return;
                }
                if (nNewIP == 0) //10口协议
                {
                    setIP0(strtbxIP, strLocalIP, strPort);
                    return;
                }
                else//UDP
                {
                    // Set before sending, so the controller's reply to SetParm is shown as success
                    // and not added as a search row.
                    bResetIPMJ = true;
                    setIP1(strtbxIP, strLocalIP, strPort);
                    return;
                }
            }
            catch (Exception err)
            {
            }
        }

        int IsIPSetEnable(string strtbxIP, string strLocalIP, string strPort)
        {
            int nsel = listBox_IP.SelectedIndex;
            if (nsel < 1)
            {
                MessageBox.Show(ValraVo.resManagerA.GetString("请选择要操作的模块"));
                return -1;
            }

            string[] strAddressArr1 = tbxIP.Text.Split('.');
            if (strAddressArr1[0] == "0")
            {
                MessageBox.Show(ValraVo.resManagerA.GetString("无效的IP地址"));
                return -1;
            }
            IPAddress addr;
            if (!IPAddress.TryParse(tbxIP.Text, out addr))
            {
                MessageBox.Show(ValraVo.resManagerA.GetString("无效的IP地址"));
                return -1;
            }
            string[] strAddressArr2 = tbx_LocalIP.Text.Split('.');
            if (strAddressArr2[0] == "0")
            {
                MessageBox.Show(ValraVo.resManagerA.GetString("无效的IP地址"));
                return -1;
            }
            IPAddress addr1;
            if (!IPAddress.TryParse(tbx_LocalIP.Text, out addr1))
            {
                MessageBox.Show(ValraVo.resManagerA.GetString("无效的IP地址"));
                return -1;
            }
            if (tbxIP.Text == tbx_LocalIP.Text)
            {
                MessageBox.Show("电脑IP与控制器IP不能一样");
                return -1;
            }
            if (strAddressArr1.Length != 4 || strAddressArr2.Length != 4)
            {
                MessageBox.Show(ValraVo.resManagerA.GetString("无效的IP地址"));
                return -1;
            }
            if (strAddressArr1[0] != strAddressArr2[0] || strAddressArr1[1] != strAddressArr2[1] || strAddressArr1[2] != strAddressArr2[2])
            {
                MessageBox.Show("电脑IP与控制器IP需要在同一网段");
                return -1;
            }
            UInt16 n;
            if (!UInt16.TryParse(tbxPort.Text, out n))
            {
                MessageBox.Show(ValraVo.resManagerA.GetString("无效的端口号"));
                return -1;
            }
            // UInt16.TryParse already rejects values above 65535 and negative ones. This check
            // also turns away exactly 65535, so accepted ports run from 0 to 65534.
            if (n >= 65535)
            {
                MessageBox.Show(ValraVo.resManagerA.GetString("端口号不超过65535"));
                return -1;
            }
            //检测本机ip
            List<string> strhostAllIP = dll.getHostAllIP();
            // The controller may not take an address that this PC already has.
            for (int i = 0; i < strhostAllIP.Count; i++)
            {
                if (strhostAllIP[i] == strtbxIP)
                {
                    MessageBox.Show(ValraVo.resManagerA.GetString("电脑IP与设置的IP不匹配"));
                    return -1;
                }
            }
            // Only first-protocol devices are checked for clashes, skipping the selected one. A
            // clash needs both the IP and the port to match, so the same IP with another port
            // passes.
            for (int i = 0; i < list_IPBlock.Count; i++)
            {
                if (i == nUser)
                {
                    continue;
                }
                if (strtbxIP == list_IPBlock[i].IP_Address.ToString()
                    && strPort == list_IPBlock[i].Port_Address)
                {
                    MessageBox.Show("控制器IP已存在");
                    return -1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Drops from the incoming list, which is the caller's own list, every block already held
        /// with the same IP_Address and Mac_Address. It then appends the rest and adds one row
        /// each, so a repeated search reply adds nothing.
        /// </summary>
        internal void AddIPInfoTodataGrid(List<IPBlock> list_ipBlockIn)
        {
            if (list_IPBlock.Count > 0)
            {
                for (int i = 0; i < list_IPBlock.Count; i++)
                {
                    for (int j = 0; j < list_ipBlockIn.Count; j++)
                    {
                        if (list_IPBlock[i].IP_Address == list_ipBlockIn[j].IP_Address &&
                        list_IPBlock[i].Mac_Address == list_ipBlockIn[j].Mac_Address)
                        {
                            list_ipBlockIn.RemoveAt(j);
                            // Stepping back rechecks the block that RemoveAt shifted into slot j.
                            j--;
                        }
                    }
                }
            }

            list_IPBlock.AddRange(list_ipBlockIn);
            for (int i = 0; i < list_ipBlockIn.Count; i++)
            {
                string strText = string.Format("{0}{1}{2}{3}{4}{5}", list_ipBlockIn[i].IP_Address, strBlockI,
                    list_ipBlockIn[i].Mac_Address, strBlockI, list_ipBlockIn[i].CopyNum, "\r\n");
                //设置值
                if (this.listBox_IP.InvokeRequired)
                {
                    SetTextCallback f = new SetTextCallback(SetText);
                    this.Invoke(f, new object[] { strText });
                }
                else
                {
                    listBox_IP.Items.Add(strText);
                }
            }
        }
        private delegate void ClearListBoxCallback();
        /// <summary>
        /// Invoke targets for callers off the UI thread; each changes a single control.
        /// </summary>
        private void SetText(string text)
        {
            //添加值
            listBox_IP.Items.Add(text);
        }
        private void SetText2(string text)
        {
            tbxPort.Text = text;
        }
        private void SetText3(string text)
        {
            tbxIP.Text = text;
        }
        private void SetText4(string text)
        {
            tbx_LocalIP.Text = text;
        }
        private delegate void SetTextCallback(string text);
        private delegate void SetTextCallback2(string text);
        private delegate void SetTextCallback3(string text);
        private delegate void SetTextCallback4(string text);
        private delegate void MyBtnEnable(bool bEnable);

        private void listBox_IP_SelectedValueChanged(object sender, EventArgs e)
        {
            // With only the header row there is nothing to select.
            if (!(listBox_IP.Items.Count > 1))
            {
                return;
            }

            int nsel = listBox_IP.SelectedIndex;
            if (nsel <= 0)
            {
                tbxIP.Text = "";
                tbxPort.Text = "";
                tbx_LocalIP.Text = "";
                return;
            }
            string selItems = (string)listBox_IP.Items[listBox_IP.SelectedIndex];

            string[] parts = selItems.Split(' ');
            if (parts.Count() < 0)
            {
                return;
            }
            // The first space-separated token is the row's IP, because each row starts with the
            // address and the separators are spaces.
            string strselIP = parts[0].Trim(' ');
            nUser = list_IPBlock.FindIndex(t => t.IP_Address == strselIP);
            nMJ = list_dicIP.FindIndex(t => t["LocalIP"] == strselIP);
            // When both lists hold this IP, the first protocol wins.
            if (nUser != -1)
            {
                nNewIP = 0;
            }
            else if (nMJ != -1)
            {
                nNewIP = 1;
            }
            else
            {
                return;
            }

            if (nNewIP == 0)//10口协议
            {
                try
                {
                    // Sends a parameter read only. The reply arrives later as type 1 and fills the
                    // text boxes then.
                    dll.ReadParm(list_IPBlock[nUser]);
                }
                catch (Exception err)
                {
                }
                return;
            }
            else if (nNewIP == 1)//UDP协议
            {
                try
                {
                    if (!(listBox_IP.Items.Count > 1))
                    {
                        return;
                    }
                    this.nsel = listBox_IP.SelectedIndex;
                    if (this.nsel <= 0)
                    {
                        clearParamSMJ();
                        return;
                    }
                    // The second protocol needs no request, because its parameters were already
                    // stored from the search reply.
                    stugridmj = cls_UDPServerMJ.cls_mjcmd.getParmFromlist(list_dicIP[nMJ]);

                    ShowParm2InterfaceMJ(stugridmj);
                }
                catch (Exception err)
                {
                }
            }
        }
        void clearParamSMJ()
        {
            tbxIP.Text = "";
            tbxPort.Text = "";
            tbx_LocalIP.Text = "";
        }
        void ShowParm2InterfaceMJ(_stuGridMJ stugridmj)
        {
            tbx_LocalIP.Text = stugridmj.mylocalIP;
            tbxIP.Text = stugridmj.LocalIP;
            tbxPort.Text = stugridmj.LocalPort;
        }

        /// <summary>
        /// Returns the live list itself, so a caller's changes affect this form's list.
        /// </summary>
        internal List<IPBlock> getlistIP()
        {
            return list_IPBlock;
        }

        /// <summary>
        /// Looks through the WMI adapter configurations that have IP enabled, and compares each
        /// one's first address with ipold. The first match is set to ipAddress/subnetMask with
        /// EnableStatic, and the search stops there. bSet only reports that an adapter matched and
        /// EnableStatic was called; the result that InvokeMethod returns is not read.
        /// </summary>
        bool SetNetworkAdapter(string ipold, string ipAddress, string subnetMask, string gateway)
        {
            bool bSet = false;
            ManagementBaseObject newIP = null;

            ManagementClass networkConfigMng = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection networkConfigs = networkConfigMng.GetInstances();
            foreach (ManagementObject networkConfig in networkConfigs)
            {
                if (((bool)networkConfig["IPEnabled"]) == false)
                {
                    continue;
                }
                if (((string[])networkConfig["IPAddress"])[0] == ipold)
                {
                    // Set IP address and subnet
                    newIP = networkConfig.GetMethodParameters("EnableStatic");
                    newIP["IPAddress"] = new string[] { ipAddress };
                    newIP["SubnetMask"] = new string[] { subnetMask };
                    networkConfig.InvokeMethod("EnableStatic", newIP, null);

                    // Set gateway
                    if (gateway != null)
                    {
                        newIP = networkConfig.GetMethodParameters("SetGateways");
                        newIP["DefaultIPGateway"] = new string[] { gateway };
                        networkConfig.InvokeMethod("SetGateways", newIP, null);
                    }
                    bSet = true;
                    break;

                }
            }
            return bSet;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls, and connects the click, selection, load and closing
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form2));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbxIP = new System.Windows.Forms.TextBox();
            this.tbxPort = new System.Windows.Forms.TextBox();
            this.btn_find = new System.Windows.Forms.Button();
            this.btn_setIP = new System.Windows.Forms.Button();
            this.listBox_IP = new System.Windows.Forms.ListBox();
            this.tbx_LocalIP = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(70, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "控制器IP：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(56, 117);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(91, 14);
            this.label2.TabIndex = 1;
            this.label2.Text = "控制器端口：";
            // 
            // tbxIP
            // 
            this.tbxIP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxIP.Location = new System.Drawing.Point(158, 70);
            this.tbxIP.Name = "tbxIP";
            this.tbxIP.Size = new System.Drawing.Size(200, 23);
            this.tbxIP.TabIndex = 2;
            // 
            // tbxPort
            // 
            this.tbxPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxPort.Location = new System.Drawing.Point(158, 115);
            this.tbxPort.Name = "tbxPort";
            this.tbxPort.Size = new System.Drawing.Size(200, 23);
            this.tbxPort.TabIndex = 3;
            // 
            // btn_find
            // 
            this.btn_find.Location = new System.Drawing.Point(31, 173);
            this.btn_find.Name = "btn_find";
            this.btn_find.Size = new System.Drawing.Size(168, 40);
            this.btn_find.TabIndex = 4;
            this.btn_find.Text = "通过网络搜索";
            this.btn_find.UseVisualStyleBackColor = true;
            this.btn_find.Click += new System.EventHandler(this.btn_find_Click);
            // 
            // btn_setIP
            // 
            this.btn_setIP.Location = new System.Drawing.Point(215, 173);
            this.btn_setIP.Name = "btn_setIP";
            this.btn_setIP.Size = new System.Drawing.Size(168, 40);
            this.btn_setIP.TabIndex = 5;
            this.btn_setIP.Text = "设置选中项参数";
            this.btn_setIP.UseVisualStyleBackColor = true;
            this.btn_setIP.Click += new System.EventHandler(this.btn_setIP_Click);
            // 
            // listBox_IP
            // 
            this.listBox_IP.FormattingEnabled = true;
            this.listBox_IP.Location = new System.Drawing.Point(20, 247);
            this.listBox_IP.Name = "listBox_IP";
            this.listBox_IP.Size = new System.Drawing.Size(542, 199);
            this.listBox_IP.TabIndex = 6;
            this.listBox_IP.SelectedValueChanged += new System.EventHandler(this.listBox_IP_SelectedValueChanged);
            // 
            // tbx_LocalIP
            // 
            this.tbx_LocalIP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbx_LocalIP.Location = new System.Drawing.Point(158, 26);
            this.tbx_LocalIP.Name = "tbx_LocalIP";
            this.tbx_LocalIP.Size = new System.Drawing.Size(200, 23);
            this.tbx_LocalIP.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(84, 30);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 14);
            this.label3.TabIndex = 7;
            this.label3.Text = "本地IP：";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(28, 462);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(301, 14);
            this.label4.TabIndex = 9;
            this.label4.Text = "说明：修改本地IP，需以管理员身份运行程序。";
            this.label4.Visible = false;
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(614, 498);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tbx_LocalIP);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.listBox_IP);
            this.Controls.Add(this.btn_setIP);
            this.Controls.Add(this.btn_find);
            this.Controls.Add(this.tbxPort);
            this.Controls.Add(this.tbxIP);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("宋体", 10F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form2";
            this.Text = "网口设置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form2_FormClosing);
            this.Load += new System.EventHandler(this.Form2_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }


}

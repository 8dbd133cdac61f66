/*
 * One Form2 is kept in a static field, so every ValraVo instance shows the same window.
 */
using System.Net;
using System.Resources;

namespace CysaTec
{
    /// <summary>
    /// 网口设置的入口：共享的设置标志、界面文字资源、网口设置窗口，以及 IP 地址检查。
    /// </summary>
    public class ValraVo
    {
        /// <summary>为 true 时设置成功只交给委托，不弹出提示（网口设置窗口关闭后）。</summary>
        public static bool bOnlySetNewIP = false;

        /// <summary>界面文字：键就是中文原文。</summary>
        public static ResourceManager resManagerA = new ResourceManager("CysaTec.Strings", typeof(ValraVo).Assembly);

        // 唯一的网口设置窗口：第一次用时创建，关闭时只隐藏。
        static Form2 form2;

        public void setIPParm()
        {
            if (form2 == null)
            {
                form2 = new Form2();
            }
            // This is reset on every show, so after reopening, a successful setting is reported in
            // a prompt again.
            bOnlySetNewIP = false;
            form2.Show();
        }

        /// <summary>
        /// 0 表示可用的点分 IPv4 地址；否则返回非 0，strResult 为“无效的IP地址”。
        /// </summary>
        public int getRealIP(string strIP, ref string strResult)
        {
            // A null string becomes empty, which splits into one part and fails the count of four.
            string[] parts = (strIP ?? "").Split('.');
            IPAddress addr;
            byte b;
            bool bOK = parts.Length == 4 && parts[0] != "0" && IPAddress.TryParse(strIP, out addr);
            for (int i = 0; bOK && i < 4; i++)
            {
                bOK = byte.TryParse(parts[i], out b);
            }
            if (!bOK)
            {
                strResult = resManagerA.GetString("无效的IP地址");
                return -1;
            }
            return 0;
        }
    }
}

/*
 * Shows an About window with the product name and version of the running assembly.
 */
using System.Reflection;
using System.Windows;

namespace 数字电源控制系统
{
    /// <summary>
    /// 关于窗口：程序集里的产品名称与版本。
    /// </summary>
    public partial class AboutBox1 : Window
    {
        public AboutBox1()
        {
            InitializeComponent();
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyProductAttribute product = assembly.GetCustomAttribute<AssemblyProductAttribute>();
            // Falls back to the assembly's simple name when no product attribute is set. The
            // version shown is the assembly version behind the 版本 label.
            textBlock_Product.Text = product != null ? product.Product : assembly.GetName().Name;
            textBlock_Version.Text = "版本 " + assembly.GetName().Version;
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

/*
 * Hosts a control that only loads its XAML layout; its IDevicePage members SwitchDevice and
 * DoDataBinding do nothing, so switching devices or rebinding leaves the page as it is.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TorneMex;

namespace RalvoNia.HP
{
    /// <summary>
    /// Interaction logic for FormatPage.xaml
    /// </summary>
    public partial class FormatPage : UserControl, IDevicePage
    {
        public FormatPage()
        {
            InitializeComponent();
        }

        public void SwitchDevice(ZALNORIADevice device)
        {
             
        }

        public void DoDataBinding()
        {
            
        }
    }
}

/*
 * Implements IDevicePage with an empty SwitchDevice and an empty DoDataBinding, so switching
 * devices leaves the control's content from InitializeComponent as it is.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalvoNia.HP
{
    public partial class MicrophonePage : UserControl, IDevicePage
    {
        #region Initialization and Deleagation
        public MicrophonePage()
        {
            this.InitializeComponent();
        }
        #endregion
        #region Implement IDevicePage

        public void SwitchDevice(TorneMex.ZALNORIADevice device)
        {
        }

        public void DoDataBinding()
        {
        }

        #endregion 
    }
}

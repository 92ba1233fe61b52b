/*
 * Binds six option controls to the single andreaFun held by the shared enumerator's CommonParts,
 * rather than to a per-device APO. Page_Initialized first sets the image from the controls'
 * current state, loads the logo and queues OnEndLoad at application idle. OnEndLoad shows the wait
 * cursor while it applies the six bindings, then puts the previous cursor back. button_Click
 * recomputes the image from five of the flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TorneMex;
namespace RalvoNia.HP
{
    public partial class RecordingPage : UserControl
    {
        #region Initialization and Deleagation
        public RecordingPage()
        {
            this.InitializeComponent();
        }
        #endregion
        #region Initialization
        private void Page_Initialized(object sender, EventArgs e)
        {
            // Runs before any binding exists, so the image reflects the controls' initial
            // IsChecked values; each of those values must be non-null for .Value to succeed.
            button_Click(this, new RoutedEventArgs());
            // Pack URI for the logo image inside the RalvoNia.HP assembly's resources.
            andreaLogoImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RalvoNia.HP;Component/Images/Andrea-LOGO-802-green.png"));
            Dispatcher.BeginInvoke(new AdditionalInitializationDelegate(OnEndLoad), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
        private delegate void AdditionalInitializationDelegate();

        /// <summary>
        /// Initialize with dynamic data,usually those should be focuse at first,
        /// This function will run after page was created and inited
        /// </summary>
        private void OnEndLoad()
        {
            // make sure the current page isn't disturb
            System.Windows.Input.Cursor cur = Application.Current.MainWindow.Cursor;
            Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                TimeLogger.LogStart("Start Log RecordingPage Time:");
                BindingAndreaNC();
                TimeLogger.Log("this.BindingAndreaNC():", true);
                BindingAndreaAEC();
                TimeLogger.Log("this.BindingAndreaAEC():", true);
                BindingAndreaBF();
                TimeLogger.Log("this.BindingAndreaBF():", true);
                BindingAndreaLBF();
                TimeLogger.Log("this.BindingAndreaLBF():", true);
                BindingAndreaABF();
                TimeLogger.Log("this.BindingAndreaABF():", true);
                BindingAndreaDisable();
                TimeLogger.Log("this.BindingAndreaDisable():", true);
                TimeLogger.LogEnd();
            }
            catch (Exception)
            {
            }
            finally
            {
                TimeLogger.LogEnd();
            }
            // This line is reached after any exception in the bindings as well, because the catch
            // swallows it.
            Application.Current.MainWindow.Cursor = cur;
        }
        private void BindingAndreaNC()
        {
            // CommonParts.andreaFun is read at the moment of each call, so every binding uses
            // whatever object that field holds when its own Binding* method runs.
            noiceReduceCheckBox.SetBinding(CheckBox.IsCheckedProperty, BindingHelper.Instance.CreateAndreaNCBinding(ObjectProvider.Instance.ZALNORIADeviceEnumerator.CommonParts.andreaFun));
        }
        private void BindingAndreaAEC()
        {
            acousticCheckBox.SetBinding(CheckBox.IsCheckedProperty, BindingHelper.Instance.CreateAndreaAECBinding(ObjectProvider.Instance.ZALNORIADeviceEnumerator.CommonParts.andreaFun));
        }
        private void BindingAndreaBF()
        {
            beamCheckBox.SetBinding(CheckBox.IsCheckedProperty, BindingHelper.Instance.CreateAndreaBFBinding(ObjectProvider.Instance.ZALNORIADeviceEnumerator.CommonParts.andreaFun));
        }
        private void BindingAndreaLBF()
        {
            lightBeamRadioButton.SetBinding(RadioButton.IsCheckedProperty, BindingHelper.Instance.CreateAndreaLBFBinding(ObjectProvider.Instance.ZALNORIADeviceEnumerator.CommonParts.andreaFun));
        }
        private void BindingAndreaABF()
        {
            aggressiveBeamRadioButton.SetBinding(RadioButton.IsCheckedProperty, BindingHelper.Instance.CreateAndreaABFBinding(ObjectProvider.Instance.ZALNORIADeviceEnumerator.CommonParts.andreaFun));
        }
        private void BindingAndreaDisable()
        {
            disableAndreaCheckBox.SetBinding(CheckBox.IsCheckedProperty, BindingHelper.Instance.CreateAndreaDisableBinding(ObjectProvider.Instance.ZALNORIADeviceEnumerator.CommonParts.andreaFun));
        }
        #endregion
        private void button_Click(object sender, RoutedEventArgs e)
        {
            // As in Page_Initialized, .Value throws InvalidOperationException if a bound IsChecked
            // is null.
            bool ncFlag = noiceReduceCheckBox.IsChecked.Value;
            bool ecFlag = acousticCheckBox.IsChecked.Value;
            bool bfFlag = beamCheckBox.IsChecked.Value;
            bool lbfFlag = lightBeamRadioButton.IsChecked.Value;
            bool disFlag = disableAndreaCheckBox.IsChecked.Value;
            andreaImage.Source = AndreaImageList.Instance.GetBitmapImage(ncFlag, ecFlag, bfFlag, lbfFlag, disFlag);
        }
    }
}

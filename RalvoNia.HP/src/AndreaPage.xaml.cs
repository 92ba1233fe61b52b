/*
 * Binds six option controls to the IDTAPOAndrea found on whichever device SwitchDevice receives,
 * and clears those bindings whenever no such APO is known. SwitchDevice picks the APO and calls
 * DoDataBinding. Page_Initialized also queues DoDataBinding at application idle. button_Click
 * reads five of the controls and shows the image that AndreaImageList returns for that combination
 * of flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
namespace RalvoNia.HP
{
    public partial class AndreaPage : UserControl, IDevicePage
    {
        /// <summary>
        /// Compared by reference in SwitchDevice. Because it starts null, a first call with null
        /// returns at once and DoDataBinding is not run from there.
        /// </summary>
        private TorneMex.ZALNORIADevice currentDevice = null;

        /// <summary>
        /// Holds the APO of currentDevice; while it is null, DoDataBinding only clears the
        /// controls' bindings.
        /// </summary>
        private TorneMex.IDTAPOAndrea andreaFun;

        #region Initialization and Deleagation
        public AndreaPage()
        {
            this.InitializeComponent();
        }
        #endregion
        /// <summary>
        /// Returns early for the same reference, so the bindings are not rebuilt. Otherwise the
        /// first APO that implements IDTAPOAndrea is taken; a null device, or one without such an
        /// APO, leaves andreaFun null and the controls unbound.
        /// </summary>
        public void SwitchDevice(TorneMex.ZALNORIADevice device)
        {
            if (currentDevice == device)
            {
                return;
            }
            currentDevice = device;
            if (device == null)
            {
                andreaFun = null;
                DoDataBinding();
                return;
            }
            try
            {
                // The finally below pairs LogEnd with this LogStart even if enumerating the APOs
                // or binding throws.
                TimeLogger.LogStart("Start Log AndreaPage at SwitchDevice:");
                // APO 
                andreaFun = null;
                foreach (TorneMex.IDTAPO api in device.APOs)
                { 
                    if (api is TorneMex.IDTAPOAndrea) 
                    {
                        andreaFun = api as TorneMex.IDTAPOAndrea;
                        break;
                    }
                }
                DoDataBinding();
            }
            finally
            {
                TimeLogger.LogEnd();
            }
        }

        private delegate void AdditionalInitializationDelegate();

        /// <summary>
        /// While no Andrea APO is known it only clears the bindings, so no control acts on the
        /// last device's APO. It runs from SwitchDevice and from the idle callback queued in
        /// Page_Initialized. SetBinding replaces any earlier binding on the same property, so a
        /// second run rebinds rather than stacking.
        /// </summary>
        public void DoDataBinding()
        {
            if (andreaFun == null)
            {
                BindingOperations.ClearBinding(noiceReduceCheckBox, ZALNORIATextCheckBox.IsCheckedProperty);
                BindingOperations.ClearBinding(acousticCheckBox, ZALNORIATextCheckBox.IsCheckedProperty);
                BindingOperations.ClearBinding(beamCheckBox, ZALNORIATextCheckBox.IsCheckedProperty);
                BindingOperations.ClearBinding(lightBeamRadioButton, ZALNORIATextRadioButton.IsCheckedProperty);
                BindingOperations.ClearBinding(aggressiveBeamRadioButton, ZALNORIATextRadioButton.IsCheckedProperty);
                BindingOperations.ClearBinding(disableAndreaCheckBox, ZALNORIATextCheckBox.IsCheckedProperty);
                return;
            }
            TimeLogger.Log("FindAndrea Fun:", true);
            // Each Binding* call sets one control's IsChecked to a binding that BindingHelper
            // builds for andreaFun; SetBinding replaces the cleared or earlier binding.
            BindingAndreaNC();
            TimeLogger.Log("BindingAndreaNC:", true);
            BindingAndreaAEC();
            TimeLogger.Log("BindingAndreaAEC:", true);
            BindingAndreaBF();
            TimeLogger.Log("BindingAndreaBF:", true);
            BindingAndreaLBF();
            TimeLogger.Log("BindingAndreaLBF:", true);
            BindingAndreaABF();
            TimeLogger.Log("BindingAndreaABF:", true);
            BindingAndreaDisable();
            TimeLogger.Log("BindingAndreaDisable:", true);
        }

        #region Private
        private void BindingAndreaNC()
        {
            noiceReduceCheckBox.SetBinding(ZALNORIATextCheckBox.IsCheckedProperty, BindingHelper.Instance.CreateAndreaNCBinding(andreaFun));
        }
        private void BindingAndreaAEC()
        {
            acousticCheckBox.SetBinding(ZALNORIATextCheckBox.IsCheckedProperty, BindingHelper.Instance.CreateAndreaAECBinding(andreaFun));
        }
        private void BindingAndreaBF()
        {
            beamCheckBox.SetBinding(ZALNORIATextCheckBox.IsCheckedProperty, BindingHelper.Instance.CreateAndreaBFBinding(andreaFun));
        }
        private void BindingAndreaLBF()
        {
            lightBeamRadioButton.SetBinding(ZALNORIATextRadioButton.IsCheckedProperty, BindingHelper.Instance.CreateAndreaLBFBinding(andreaFun));
        }
        private void BindingAndreaABF()
        {
            aggressiveBeamRadioButton.SetBinding(ZALNORIATextRadioButton.IsCheckedProperty, BindingHelper.Instance.CreateAndreaABFBinding(andreaFun));
        }
        private void BindingAndreaDisable()
        {
            disableAndreaCheckBox.SetBinding(ZALNORIATextCheckBox.IsCheckedProperty, BindingHelper.Instance.CreateAndreaDisableBinding(andreaFun));
        }
        #endregion
        private void button_Click(object sender, RoutedEventArgs e)
        {
            // .Value throws InvalidOperationException when IsChecked is null, so each of these
            // controls must hold true or false when clicked.
            bool ncFlag = noiceReduceCheckBox.IsChecked.Value;
            bool ecFlag = acousticCheckBox.IsChecked.Value; 
            bool bfFlag = beamCheckBox.IsChecked.Value;
            bool lbfFlag = lightBeamRadioButton.IsChecked.Value;
            bool disFlag = disableAndreaCheckBox.IsChecked.Value;
            andreaImage.Source = AndreaImageList.Instance.GetBitmapImage(ncFlag, ecFlag, bfFlag, lbfFlag, disFlag);
        }

        private void Page_Initialized(object sender, EventArgs e)
        {
            // If SwitchDevice has not yet supplied an APO, andreaFun is still null at idle and
            // this run only clears the bindings.
            Dispatcher.BeginInvoke(new AdditionalInitializationDelegate(DoDataBinding), System.Windows.Threading.DispatcherPriority.ApplicationIdle);

        }
    }
}

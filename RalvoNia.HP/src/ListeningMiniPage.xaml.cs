/*
 * When the control loads, it looks through the render devices' APOs for a tone-control APO and an
 * equalizer APO. It then binds radio buttons, equalizer sliders with frequency labels, and a
 * preset combo box to them. The load handler fills the two fields, and each binding method reads
 * them and returns early while its field is still null. The bindings on IsChecked, Slider.Value
 * and SelectedIndex default to two-way, so user changes are written back to the APO objects.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using TorneMex;
using System;

namespace RalvoNia.HP
{
    /// <summary>
    /// Interaction logic for ListeningMiniPage.xaml
    /// </summary>
    public partial class ListeningMiniPage : UserControl
    {
        // currently only support one tone control apo and eqapo
        private IDTAPOToneControl toneControl = null;
        private IDTAPOEq eqAPO = null;

        public ListeningMiniPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any exception thrown while enumerating or binding stops the remaining steps and is
        /// swallowed, so a failure leaves the later controls unbound.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var device in ObjectProvider.Instance.ZALNORIADeviceEnumerator.RenderDevices)
                {
                    foreach (var apo in device.APOs)
                    {
                        if (apo is IDTAPOToneControl)
                            toneControl = apo as IDTAPOToneControl;

                        if (apo is IDTAPOEq)
                            eqAPO = apo as IDTAPOEq;

                        // Once both kinds have been found, the scan of this device's APO list
                        // stops.
                        if (toneControl != null && eqAPO != null)
                            break;
                    }
                }
                // then binding to the controls
                BindingToToneControl();
                BindingToEQValues();
                BindingToEQPreset();
            }
            catch (Exception)
            {

            }
        }

        #region private function
        private void BindingToToneControl()
        {
            if (toneControl == null)
                return;

            SetToneBinding(musicRadioBtn, "TCMusic");
            SetToneBinding(voiceRadioBtn, "TCVoice");
            SetToneBinding(bypassRadioBtn, "TCBypass");
        }

        /// <summary>
        /// Binds the button's IsChecked to the named property of the tone-control APO, first
        /// clearing any earlier binding on that property.
        /// </summary>
        private void SetToneBinding(RadioButton radioBtn, string property)
        {
            BindingOperations.ClearBinding(radioBtn, ToggleButton.IsCheckedProperty);
            Binding radioBinding = new Binding();
            radioBinding.Source = toneControl;
            radioBinding.Path = new PropertyPath(property);
            radioBtn.SetBinding(ToggleButton.IsCheckedProperty, radioBinding);
        }

        private void BindingToEQValues()
        {
            if (eqAPO == null)
                return;

            // Bands are matched to markup elements by position: the first band uses slider_1 and
            // textBlock_1, the second uses slider_2 and textBlock_2. A band with no matching pair
            // is skipped but still uses up its number.
            int pos = 1;
            foreach (var band in eqAPO.Bands)
            {
                string sliderName = string.Format("slider_{0}", pos);
                string textName = string.Format("textBlock_{0}", pos++);

                Slider slider = sliderPanel.FindName(sliderName) as Slider;
                TextBlock textBlock = sliderPanel.FindName(textName) as TextBlock;

                if (slider != null && textBlock != null)
                {
                    BindingOperations.ClearAllBindings(slider);
                    // The gain range is fixed to ±15 dB in steps of 1 before the binding is
                    // attached, so the bound value lands inside the final range.
                    slider.Maximum = 15.0;
                    slider.Minimum = -15.0;
                    slider.SmallChange = 1.0;

                    Binding eqBinding = new Binding();
                    eqBinding.Source = band;
                    eqBinding.Path = new PropertyPath("BandGainDb");
                    slider.SetBinding(Slider.ValueProperty, eqBinding);


                    // Frequencies of 1000 Hz and above are shown in kHz: 2500 gives 2.5kHz, while
                    // 250 gives 250Hz.
                    if (band.BandFreqHz >= 1000.0f)
                    {
                        textBlock.Text = (band.BandFreqHz / 1000.0f).ToString() + "kHz";
                    }
                    else
                    {
                        textBlock.Text = band.BandFreqHz.ToString() + "Hz";
                    }
                }
            }
        }

        private void BindingToEQPreset()
        {
            if (eqAPO == null)
                return;

            // clear binding first if any
            foreach (ComboBoxItem item in eqPresetCbx.Items)
            {
                BindingOperations.ClearAllBindings(item);
            }
            BindingOperations.ClearAllBindings(eqPresetCbx);
            eqPresetCbx.Items.Clear();

            if (eqAPO == null)
                return;

            // binding to those combobox item
            foreach (string str in eqAPO.PresetNamesLocalizedID)
            {
                Binding eqPresetBinding = BindingHelper.Instance.CreateStringBinding(str);
                ComboBoxItem item = new ComboBoxItem();
                item.Name = str;
                item.SetBinding(ComboBoxItem.ContentProperty, eqPresetBinding);
                eqPresetCbx.Items.Add(item);
            }

            // binding the selected index
            Binding eqComboBinding = new Binding();
            eqComboBinding.Source = eqAPO;
            eqComboBinding.Path = new PropertyPath("SelectedIndex");
            // SelectedIndex is bound only after the items are added, so the APO's index refers to
            // the rebuilt list.
            eqPresetCbx.SetBinding(ComboBox.SelectedIndexProperty, eqComboBinding);
        }
        #endregion
    }
}

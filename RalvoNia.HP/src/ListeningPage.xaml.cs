/*
 * Shows the listening-experience images at once and waits until the dispatcher is idle before
 * binding its controls to a shared SonicFocus APO object. DoBindings fetches that object from
 * ObjectProvider, shows a wait cursor and calls one binding method per control, logging the time
 * of each step. Each binding method catches its own exceptions, so one failed binding does not
 * stop the others. The reset and save buttons fetch the object again on every click and call it
 * directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TorneMex;

namespace RalvoNia.HP
{
    /// <summary>
    /// Interaction logic for ListeningPage.xaml
    /// </summary>
    public partial class ListeningPage : UserControl
    {
        /// <summary>
        /// Wraps DoBindings so it can be queued with Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void AdditionalInitializationDelegate();
        public ListeningPage()
        {
            InitializeComponent();
        }

        private void Page_Initialized(object sender, EventArgs e)
        {
            // Pack URIs load the images from resources compiled into the RalvoNia.HP assembly.
            keyImage.Source = new BitmapImage(new Uri("pack://application:,,,/RalvoNia.HP;Component/Pages/ListeningExperience/Sonic_keyimage1.png", UriKind.Absolute));
            logoImage.Source = new BitmapImage(new Uri("pack://application:,,,/RalvoNia.HP;Component/Pages/ListeningExperience/SF_logo.png", UriKind.Absolute));
            // ApplicationIdle priority runs DoBindings after pending layout and rendering work, so
            // the page can appear before the bindings are built.
            Dispatcher.BeginInvoke(new AdditionalInitializationDelegate(DoBindings), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        private void DoBindings()
        {
            // The main window's cursor is saved so the finally block can put it back after the
            // wait cursor.
            var currentCursor = Application.Current.MainWindow.Cursor;
            Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                TimeLogger.LogStart("Start Log ListeningPage Time:");

                IDTAPOSonicFocus sfFun = ObjectProvider.Instance.ZALNORIADeviceEnumerator.CommonParts.SFFun;
                TimeLogger.Log("Get IDTAPOSonicFocus", true);
                // When the enumerator reports no SonicFocus object, no binding is made and the
                // timing log is only opened and closed.
                if (sfFun != null)
                {
                    BindingSFAdaptiveVol(sfFun);
                    TimeLogger.Log("BindingSFAdaptiveVol", true);
                    BindingSFMusic(sfFun);
                    TimeLogger.Log("BindingSFMusic", true);
                    BindingSFMovie(sfFun);
                    TimeLogger.Log("BindingSFMovie", true);
                    BindingSFGame(sfFun);
                    TimeLogger.Log("BindingSFGame", true);
                    BindingSFBass(sfFun);
                    TimeLogger.Log("BindingSFBass", true);
                    BindingSFEnable(sfFun);
                    TimeLogger.Log("BindingSFEnable", true);
                }
            }
            finally
            {
                // LogEnd and the cursor are in finally so both are put back even if a step throws.
                TimeLogger.LogEnd();
                Application.Current.MainWindow.Cursor = currentCursor;
            }
        }

        /// <summary>
        /// The binding comes from BindingHelper. IsChecked binds two-way by default, so toggling
        /// writes back through it unless the helper sets another mode.
        /// </summary>
        private void BindingSFEnable(IDTAPOSonicFocus sfFun)
        {
            try
            {
                sfEnableCheckBox.SetBinding(ToggleButton.IsCheckedProperty, BindingHelper.Instance.CreateSFPowerBinding(sfFun));
            }
            catch (Exception)
            {

            }
        }

        private void BindingSFAdaptiveVol(IDTAPOSonicFocus sfFun)
        {
            try
            {
                sfAdaptiveVol.SetBinding(ToggleButton.IsCheckedProperty, BindingHelper.Instance.CreateSFAvPowerBinding(sfFun));
            }
            catch (Exception)
            {

            }
        }

        private void BindingSFMusic(IDTAPOSonicFocus sfFun)
        {
            try
            {
                sfMusicOpt.SetBinding(ToggleButton.IsCheckedProperty, BindingHelper.Instance.CreateSFMusicBinding(sfFun));
            }
            catch (Exception)
            {

            }
        }

        private void BindingSFMovie(IDTAPOSonicFocus sfFun)
        {
            try
            {
                sfMovieOpt.SetBinding(ToggleButton.IsCheckedProperty, BindingHelper.Instance.CreateSFMovieBinding(sfFun));
            }
            catch (Exception)
            {

            }
        }

        private void BindingSFGame(IDTAPOSonicFocus sfFun)
        {
            try
            {
                sfGameOpt.SetBinding(ToggleButton.IsCheckedProperty, BindingHelper.Instance.CreateSFGameBinding(sfFun));
            }
            catch (Exception)
            {

            }
        }

        private void BindingSFBass(IDTAPOSonicFocus sfFun)
        {
            try
            {
                // The bass slider is bound through the helper's contrast binding.
                bassSlider.SetBinding(Slider.ValueProperty, BindingHelper.Instance.CreateSFContrastBinding(sfFun));
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Fetches SFFun anew on each click. If it is null or the call throws, the exception is
        /// caught and the click does nothing more.
        /// </summary>
        private void SFReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ObjectProvider.Instance.ZALNORIADeviceEnumerator.CommonParts.SFFun.SFReset();
            }
            catch (Exception)
            {

            }
        }

        private void SFSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ObjectProvider.Instance.ZALNORIADeviceEnumerator.CommonParts.SFFun.SFSave();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// This handler has no body, so checking the box runs no code here.
        /// </summary>
        private void sfEnableCheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }

    }
}

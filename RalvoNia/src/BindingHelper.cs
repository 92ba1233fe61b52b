/*
 * Builds new WPF Binding objects for the pages, and the singleton keeps no state. Effect switches
 * get two-way bindings to their properties, the enumerator's device lists get bindings in the
 * target's default mode, and string IDs resolve against the application resources.
 */
using System.Windows;
using System.Windows.Data;
using TorneMex;

namespace RalvoNia
{
    /// <summary>
    /// The bindings of the pages to the device library. The effect switches bind two-way; a null
    /// effect gives a binding with no value.
    /// </summary>
    public class BindingHelper
    {
        private static BindingHelper _Instance = new BindingHelper();

        public static BindingHelper Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// TwoWay lets a control's change reach the effect's property setter and from there the
        /// driver. IDTAPOAndrea raises PropertyChanged for all of its switches on each write, so
        /// every bound control rereads.
        /// </summary>
        private static Binding CreateTwoWayBinding(object source, string path)
        {
            Binding binding = new Binding(path);
            binding.Source = source;
            binding.Mode = BindingMode.TwoWay;
            return binding;
        }

        /// <summary>
        /// The text of a string ID from the program's string table; an ID the table lacks shows as
        /// itself.
        /// </summary>
        public Binding CreateStringBinding(string id)
        {
            Binding binding = new Binding();
            // TryFindResource gives null for a missing key, so the ID string itself becomes the
            // Source. A binding with no path shows its Source, so the text falls back to the ID.
            binding.Source = Application.Current.TryFindResource(id) ?? id;
            return binding;
        }

        /// <summary>
        /// These paths name properties of IDTAPOAndrea as strings. If a property is renamed, the
        /// binding fails at run time rather than at compile time.
        /// </summary>
        public Binding CreateAndreaNCBinding(IDTAPOAndrea andrea) { return CreateTwoWayBinding(andrea, "AndreaNC"); }

        public Binding CreateAndreaAECBinding(IDTAPOAndrea andrea) { return CreateTwoWayBinding(andrea, "AndreaAEC"); }

        public Binding CreateAndreaBFBinding(IDTAPOAndrea andrea) { return CreateTwoWayBinding(andrea, "AndreaBF"); }

        public Binding CreateAndreaLBFBinding(IDTAPOAndrea andrea) { return CreateTwoWayBinding(andrea, "AndreaLBF"); }

        public Binding CreateAndreaABFBinding(IDTAPOAndrea andrea) { return CreateTwoWayBinding(andrea, "AndreaABF"); }

        public Binding CreateAndreaDisableBinding(IDTAPOAndrea andrea) { return CreateTwoWayBinding(andrea, "AndreaDisable"); }

        /// <summary>
        /// These paths name properties of the SonicFocus effect in the same way, so they must match
        /// its property names exactly.
        /// </summary>
        public Binding CreateSFPowerBinding(IDTAPOSonicFocus sonicFocus) { return CreateTwoWayBinding(sonicFocus, "SFPower"); }

        public Binding CreateSFAvPowerBinding(IDTAPOSonicFocus sonicFocus) { return CreateTwoWayBinding(sonicFocus, "SFAvPower"); }

        public Binding CreateSFMusicBinding(IDTAPOSonicFocus sonicFocus) { return CreateTwoWayBinding(sonicFocus, "SFMusic"); }

        public Binding CreateSFMovieBinding(IDTAPOSonicFocus sonicFocus) { return CreateTwoWayBinding(sonicFocus, "SFMovie"); }

        public Binding CreateSFGameBinding(IDTAPOSonicFocus sonicFocus) { return CreateTwoWayBinding(sonicFocus, "SFGame"); }

        public Binding CreateSFContrastBinding(IDTAPOSonicFocus sonicFocus) { return CreateTwoWayBinding(sonicFocus, "SFContrast"); }

        /// <summary>
        /// No mode is set, so the target property's default applies; for ItemsSource that is
        /// one-way.
        /// </summary>
        private static Binding CreateDeviceListBinding(string path)
        {
            Binding binding = new Binding(path);
            // Reading the enumerator creates it if this is its first use.
            binding.Source = ObjectProvider.Instance.ZALNORIADeviceEnumerator;
            return binding;
        }

        /// <summary>
        /// The capture devices, for a list's ItemsSource.
        /// </summary>
        public Binding CreateCaptureDevicesBinding() { return CreateDeviceListBinding("CaptureDevices"); }

        public Binding CreateRenderDevicesBinding() { return CreateDeviceListBinding("RenderDevices"); }
    }
}

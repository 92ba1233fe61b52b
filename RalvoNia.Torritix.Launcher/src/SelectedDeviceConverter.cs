using System;
using System.Globalization;
using System.Windows.Data;
using TorneMex;

namespace RalvoNia.Torritix.Launcher
{
    /// <summary>
    /// Checks the device whose ID the launcher was started with. One-way: a click does not write
    /// back.
    /// </summary>
    public class SelectedDeviceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ZALNORIADevice device = value as ZALNORIADevice;
            return device != null && device.DeviceID == App.deviceId;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}

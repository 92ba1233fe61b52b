using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalvoNia.HP
{
    /// <summary>
    /// The illustration of the microphone enhancement for the state of its switches: off (the
    /// effect disabled, or nothing on), a beam (light or aggressive), else echo cancellation,
    /// else noise reduction.
    /// </summary>
    public class AndreaImageList
    {
        private static AndreaImageList _Instance = new AndreaImageList();

        public static AndreaImageList Instance
        {
            get { return _Instance; }
        }

        public ImageSource GetBitmapImage(bool nc, bool ec, bool bf, bool lbf, bool disable)
        {
            string name = "Andrea_off";
            if (!disable && bf)
            {
                name = lbf ? "Andrea_light_beam" : "Andrea_aggressive_beam";
            }
            else if (!disable && ec)
            {
                name = "Andrea_echo_cancellation";
            }
            else if (!disable && nc)
            {
                name = "Andrea_noise_reduction";
            }
            return new BitmapImage(new Uri("pack://application:,,,/RalvoNia.HP;Component/Images/Andrea/" + name + ".png", UriKind.Absolute));
        }
    }
}

/*
 * Adds nothing to Slider; only its type tells it apart.
 */
using System.Windows.Controls;

namespace RalvoNia
{
    public class ZALNORIASlider : Slider
    {
    }
}

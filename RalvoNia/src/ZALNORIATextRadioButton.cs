/*
 * Adds nothing to RadioButton; only its type tells it apart.
 */
using System.Windows.Controls;

namespace RalvoNia
{
    public class ZALNORIATextRadioButton : RadioButton
    {
    }
}

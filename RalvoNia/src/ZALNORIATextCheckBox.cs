/*
 * Adds nothing to CheckBox; only its type tells it apart.
 */
using System.Windows.Controls;

namespace RalvoNia
{
    public class ZALNORIATextCheckBox : CheckBox
    {
    }
}

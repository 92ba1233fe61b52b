/*
 * A content control that stores the row and column it was created with as settable integer
 * coordinates.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalvoNia.HP
{
    public class JackItem : ContentControl
    {
        public int Row { get; set; }

        public int Column { get; set; }

        public JackItem(int row, int column)
        {
            this.Row = row;
            this.Column = column;
        }
    }
}

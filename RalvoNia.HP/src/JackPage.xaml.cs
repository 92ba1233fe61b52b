/*
 * Builds a grid of the codec's jacks. Each case position gets one auto-sized row, in the order
 * rear, front, left, right, top, bottom, and each jack index gets one auto-sized column. Each port
 * becomes the content of a JackItem placed at that row and column.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using TorneMex;

namespace RalvoNia.HP
{
    /// <summary>
    /// The codec's jacks: a row for each position (rear, front, left, right, top, bottom) and
    /// the jacks of that position side by side.
    /// </summary>
    public partial class JackPage : UserControl
    {
        public JackPage()
        {
            InitializeComponent();

            ZALNORIACommonParts parts = ObjectProvider.Instance.ZALNORIADeviceEnumerator.CommonParts;
            ObservableCollection<ZALNORIAPort>[] groups = { parts.PortsRear, parts.PortsFront, parts.PortsLeft, parts.PortsRight, parts.PortsTop, parts.PortsBottom };
            for (int row = 0; row < groups.Length; row++)
            {
                // A row is added even for a position with no jacks, and its auto height keeps it
                // empty.
                jackGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                for (int column = 0; column < groups[row].Count; column++)
                {
                    // All rows share the columns, so the grid grows only to the widest row. For
                    // example, 3 rear jacks and 2 front jacks give 3 columns, and the front row's
                    // third cell stays empty.
                    if (jackGrid.ColumnDefinitions.Count <= column)
                    {
                        jackGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    }
                    JackItem item = new JackItem(row, column);
                    item.Content = groups[row][column];
                    Grid.SetRow(item, item.Row);
                    Grid.SetColumn(item, item.Column);
                    jackGrid.Children.Add(item);
                }
            }
        }
    }
}

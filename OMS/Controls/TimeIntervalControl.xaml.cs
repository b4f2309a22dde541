/*
 * Code-behind for a user control whose only work is loading its markup in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls
{
    /// <summary>
    /// Interaction logic for TimeIntervalControl.xaml
    /// </summary>
    public partial class TimeIntervalControl : UserControl
    {
        public TimeIntervalControl()
        {
            InitializeComponent();
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls
{
    /// <summary>
    /// Interaction logic for TimeControl.xaml
    /// </summary>
    public partial class TimeControl : UserControl
    {
        /// <summary>
        /// Markup-only control with no code-behind logic.
        /// </summary>
        public TimeControl()
        {
            InitializeComponent();
        }
    }
}

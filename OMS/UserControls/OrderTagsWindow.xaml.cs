/*
 * The code-behind of this BaseChildControl only calls InitializeComponent, and the XAML supplies
 * everything it shows.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for OrderTagsWindow.xaml
    /// </summary>
    public partial class OrderTagsWindow : BaseChildControl
    {
        public OrderTagsWindow()
        {
            InitializeComponent();
        }
    }
}

/*
 * WPF UserControl whose constructor only loads the paired XAML markup through InitializeComponent
 * and adds no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.LocationTags
{
    /// <summary>
    /// Interaction logic for LocationTagsQuickViewSummary.xaml
    /// </summary>
    public partial class LocationTagsQuickViewSummary : UserControl
    {
        public LocationTagsQuickViewSummary()
        {
            InitializeComponent();
        }
    }
}

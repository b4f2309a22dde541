/*
 * UserControl with nothing beyond a constructor that loads the control's XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.LocationTags
{
    /// <summary>
    /// Interaction logic for LocationTagsSectionsControl.xaml
    /// </summary>
    public partial class LocationTagsSectionsControl : UserControl
    {
        public LocationTagsSectionsControl()
        {
            InitializeComponent();
        }
    }
}

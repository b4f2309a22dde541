/*
 * Plain WPF UserControl; the constructor only calls InitializeComponent to load the paired XAML
 * markup, and the class declares no members of its own here.
 */
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.LocationTags
{
    /// <summary>
    /// Interaction logic for LocationTagsAccordion.xaml
    /// </summary>
    public partial class LocationTagsAccordion : UserControl
    {
        public LocationTagsAccordion()
        {
            InitializeComponent();
        }
    }
}

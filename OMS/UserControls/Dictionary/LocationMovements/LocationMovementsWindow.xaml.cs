/*
 * Code-behind for a location movements view; the constructor loads the XAML, and the class adds no
 * other members and no role attribute.
 */
using OMS.Managers;
using System.Windows.Controls;
using OMS.Core.Base;
using OMS.Resources;
using OMS.View.Core.UserControls.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;

namespace OMS.UserControls.Dictionary.LocationMovements
{
    /// <summary>
    /// Interaction logic for LocationMovementsWindow.xaml
    /// </summary>
    public partial class LocationMovementsWindow : BaseChildControl
    {
        public LocationMovementsWindow()
        {
            // Builds the view from its markup.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a panel that derives from plain UserControl rather than BaseChildControl and
 * only loads its XAML-declared content.
 */
using OMS.Shared.Common.Models;
using OMS.View.Core.UserControls;
using OMS.View.Core.UserControls.Base;
using DevExpress.Xpf.Grid;
using System.Windows.Controls;

namespace OMS.UserControls.Schedule.Production.DetailedPanels
{
    /// <summary>
    /// Interaction logic for LinkPORequestToPODetailedPanel.xaml
    /// </summary>
    public partial class LinkPORequestToPODetailedPanel : UserControl
    {
        public LinkPORequestToPODetailedPanel()
        {
           // Creates the elements declared in the XAML; no handlers or state are added afterwards.
           InitializeComponent();

        }

    }
}

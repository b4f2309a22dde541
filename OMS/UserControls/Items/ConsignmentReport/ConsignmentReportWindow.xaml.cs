/*
 * BaseChildControl code-behind that adds nothing beyond its constructor, which loads the
 * XAML-defined layout through InitializeComponent.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Items.ConsignmentReport
{
    /// <summary>
    /// Interaction logic for ConsignmentReportWindow.xaml
    /// </summary>
    public partial class ConsignmentReportWindow : BaseChildControl
    {
        public ConsignmentReportWindow()
        {
            InitializeComponent();
        }
    }
}

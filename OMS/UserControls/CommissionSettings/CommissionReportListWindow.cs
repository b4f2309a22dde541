/*
 * Child control; the constructor does nothing beyond loading the markup layout.
 */
namespace OMS.UserControls.CommissionSettings;

using OMS.View.Core.UserControls.Base;

public partial class CommissionReportListWindow : BaseChildControl
{
    public CommissionReportListWindow()
    {
        InitializeComponent();
    }
}

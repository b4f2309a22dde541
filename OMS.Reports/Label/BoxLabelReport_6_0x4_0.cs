// Label layouts that ReportTypeInitializer names. The layout is
// the report designer's art: each stands here as a blank placeholder (no bands), so the label
// prints empty until its layout is drawn.
namespace OMS.Reports.Label;

public class BoxLabelReport_6_0x4_0 : DevExpress.XtraReports.UI.XtraReport
{
}

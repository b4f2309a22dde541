// Label layouts that ReportTypeInitializer names. The layout is
// the report designer's art: each stands here as a blank placeholder (no bands), so the label
// prints empty until its layout is drawn.
namespace OMS.Reports.Label.ItemLabel;

public class ItemLabelReport : DevExpress.XtraReports.UI.XtraReport
{
}

public class ItemLabelReport_0_95x1_45 : DevExpress.XtraReports.UI.XtraReport
{
}

public class ItemLabelReport_0_96x_1_25 : DevExpress.XtraReports.UI.XtraReport
{
}

public class ItemLabelReport_1_0x1_25 : DevExpress.XtraReports.UI.XtraReport
{
}

public class ItemLabelReport_1_0x1_5 : DevExpress.XtraReports.UI.XtraReport
{
}

public class ItemLabelReport_1_0x2_2 : DevExpress.XtraReports.UI.XtraReport
{
}

public class ItemLabelReport_1_14x1_25 : DevExpress.XtraReports.UI.XtraReport
{
}

// Label layouts that ReportTypeInitializer names. The layout is
// the report designer's art: each stands here as a blank placeholder (no bands), so the label
// prints empty until its layout is drawn.
namespace OMS.Reports.Label.Case;

public class CaseBarcodeReport : DevExpress.XtraReports.UI.XtraReport
{
}

public class CaseBarcodeReport_0_95x1_45 : DevExpress.XtraReports.UI.XtraReport
{
}

public class CaseBarcodeReport_1_0x1_25 : DevExpress.XtraReports.UI.XtraReport
{
}

public class CaseBarcodeReport_1_0x1_5 : DevExpress.XtraReports.UI.XtraReport
{
}

public class CaseBarcodeReport_1_0x2_2 : DevExpress.XtraReports.UI.XtraReport
{
}

public class CaseBarcodeReport_1_14x1_25 : DevExpress.XtraReports.UI.XtraReport
{
}

public class CaseBarcodeReport_1_25x0_96 : DevExpress.XtraReports.UI.XtraReport
{
}

public class CaseBarcodeReport_1_25x1_14 : DevExpress.XtraReports.UI.XtraReport
{
}

public class CaseBarcodeReport_1_25x_1_0 : DevExpress.XtraReports.UI.XtraReport
{
}

public class CaseBarcodeReport_2_25x_1_25 : DevExpress.XtraReports.UI.XtraReport
{
}

public class CaseBarcodeReport_2_2x1_0 : DevExpress.XtraReports.UI.XtraReport
{
}

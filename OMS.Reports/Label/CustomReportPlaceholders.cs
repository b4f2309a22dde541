// The built-in layouts of the custom pallet labels, in their two sizes (57 x 99 mm and 100 x 149 mm),
// which the report designer opens when no saved template exists. The layout is the report
// designer's art, so each stands here as a blank placeholder (no bands).
namespace OMS.Reports;

public class CustomReport57x99 : DevExpress.XtraReports.UI.XtraReport
{
}

public class CustomReport100x149 : DevExpress.XtraReports.UI.XtraReport
{
}

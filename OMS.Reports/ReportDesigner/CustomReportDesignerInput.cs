using System.Collections;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Enums.LabelSize;

namespace OMS.Reports.ReportDesigner;

/// <summary>
/// What the report designer opens with: the report to start from, the rows it shows, the saved
/// template it belongs to and the size it defaults to.
/// </summary>
public class CustomReportDesignerInput
{
    public IList DataSources { get; set; }

    public long? TemplateId { get; set; }

    public IReportSettingsCacheManager CacheManager { get; set; }

    public PalletAddressLabelSize ReportDefaultSize { get; set; }

    public XtraReport InitialReport { get; set; }
}

/// <summary>
/// The parameters the report designer is opened with; Input is null when there is nothing to start
/// from.
/// </summary>
public class DesignerParams
{
    public DesignerParams(CustomReportDesignerInput input)
    {
        Input = input;
    }

    public CustomReportDesignerInput Input { get; }
}

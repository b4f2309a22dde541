/*
 * Groups several VendorCreditDataSourceRow reports under one row derived from BaseReportRow, for
 * binding.
 */
using DevExpress.DataAccess.ObjectBinding;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.VendorCredit;

[HighlightedClass]
public class VendorCreditMasterDataSourceRow : BaseReportRow
{
    [HighlightedMember]
    public List<VendorCreditDataSourceRow> Reports { get; set; }
}

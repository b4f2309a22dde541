/*
 * One line of the customer balance detail report. It holds a transaction's amount, open balance,
 * aging and customer, plus layout fields (RowType, IndentLevel) and group fields (GroupCustomerId,
 * GroupName, GroupBalance) for grouped output.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.CustomerBalanceDetailReport;

public class CustomerBalanceDetailReportItemDto : BaseDto
{
    public string Number { get; set; }
    public DateTime Date { get; set; }
    public string ChartOrAccountName { get; set; }
    public string CompanyName { get; set; }
    public string Memo { get; set; }
    public decimal Amount { get; set; }
    public decimal OpenBalance { get; set; }
    public bool CanView { get; set; }
    public string Status { get; set; }
    public int? ObjectStatus { get; set; }
    public BusinessObjectType BusinessObjectType { get; set; }
    public string TransactionType { get; set; }
    public DateTime? DueDate { get; set; }
    public long? CustomerId { get; set; }
    public long? ParentId { get; set; }
    public string CustomerName { get; set; }
    public string CustomerDisplayName { get; set; }
    public int? Aging { get; set; }
    public string SalesRepName { get; set; }
    /// <summary>
    /// Both string forms are kept out of JSON; clients only get the AltSalesReps list.
    /// </summary>
    [JsonIgnore]
    public string AltSalesRepIdsStr { get; set; }
    [JsonIgnore]
    public string AltSalesRepNamesStr { get; set; }
    public IList<NameDto> AltSalesReps { get; set; }
    public string CustomerPhone { get; set; }
    public decimal CustomerTotalBalance { get; set; }
    /// <summary>
    /// RowType and IndentLevel are bare integers; what each value means is not fixed in this class.
    /// </summary>
    public int RowType { get; set; }
    public int IndentLevel { get; set; }
    public long? GroupCustomerId { get; set; }
    public string GroupName { get; set; }
    public decimal GroupBalance { get; set; }

    /// <summary>
    /// Formats as the enum name, a colon and a space, then Number. When Number is null, the text
    /// ends after the colon and space.
    /// </summary>
    public override string ToString()
    {
        return $"{BusinessObjectType}: {Number}";
    }
}

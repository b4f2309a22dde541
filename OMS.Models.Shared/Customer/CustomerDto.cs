/*
 * Customer list row with contact details, a primary sales rep and alternates, price level, billing
 * address, current balance, and hierarchy fields: root, parent, level, display name and the parent
 * flag. The row type, indent level, group id, group name and group balance describe how the row
 * sits in a grouped listing. IsTotalRow is kept out of Newtonsoft JSON, while RowType is
 * serialized.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Customer;

public class CustomerDto : OMS.Models.Shared.Base.BaseDto, IBaseListItemModel, IIdModel, IAltSalesRepRelation
{
    public string CustomerName { get; set; }
    public string Email { get; set; }
    public string MainPhone { get; set; }
    public string WorkPhone { get; set; }
    public string MobilePhone { get; set; }
    public string Website { get; set; }
    public string CompanyName { get; set; }
    public long? SalesRepId { get; set; }
    public string SalesRepName { get; set; }
    public PriceLevelType PriceLevelType { get; set; }
    public string BillingAddress { get; set; }
    public long? RootId { get; set; }
    public long? ParentId { get; set; }
    public string DisplayName { get; set; }
    public int Level { get; set; }
    public decimal CurrentBalance { get; set; }
    public bool IsInactive { get; set; }
    public bool IsParent { get; set; }
    public bool Selected { get; set; }
    public DateTime? UpdateDate { get; set; }

    public List<SalesRepresentativeDto> AltSalesReps { get; set; }

    /// <summary>
    /// Not serialized, so this flag exists only on in-process instances; a deserialized row always
    /// reads false.
    /// </summary>
    [JsonIgnore]
    public bool IsTotalRow { get; set; }

    public int RowType { get; set; }

    public int IndentLevel { get; set; }

    public long? GroupCustomerId { get; set; }

    public string GroupName { get; set; }
    
    public decimal GroupBalance { get; set; }

    /// <summary>
    /// Returns CustomerName as is, which is null when no name is set.
    /// </summary>
    public override string ToString()
    {
        return CustomerName;
    }
}

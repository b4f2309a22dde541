/*
 * Read-side view of a vendor credit expense line. It holds attention-needed details, account,
 * amount, memo, billable customer and linked expense labels.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Customer;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.VendorCredit;

public class VendorCreditExpenseDto : BaseDto, IAttentionTarget
{
    public AttentionNeededReasonDto AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }

    /// <summary>
    /// The raw account and customer ids are marked JsonIgnore; clients receive the ChartOfAccount
    /// and Customer objects instead.
    /// </summary>
    [JsonIgnore]
    public long? ChartOfAccountId { get; set; }
    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

    public decimal Amount { get; set; }
    public string Memo { get; set; }

    [JsonIgnore]
    public long? CustomerId { get; set; }
    public CustomerShortDto Customer { get; set; }

    public bool Billable { get; set; }

    /// <summary>
    /// Linked expenses come back as plain strings, while the save contract sends
    /// VendorLinkedExpenseDto objects.
    /// </summary>
    public IList<string> LinkedExpenses { get; set; }
}

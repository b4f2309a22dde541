/*
 * Describes one expense line of a container load order: an account, an optional bill, an optional
 * amount, a memo and attention-needed data. The account and bill ids are JsonIgnore, so only the
 * nested ChartOfAccount and Bill objects travel in JSON.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;

namespace OMS.Models.Shared.ContainerLoadOrder;
public class ContainerLoadOrderExpenseDto : BaseDto, IAttentionTarget
{
    [JsonIgnore]
    public long? ChartOfAccountId { get; set; }
    
    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
    
    [JsonIgnore]
    public long? BillId { get; set; }

    public NameDto Bill { get; set; }

    public decimal? Amount { get; set; }
    
    public string Memo { get; set; }

    public AttentionNeededReasonDto AttentionNeededReason { get; set; }

    public DateTime? AttentionNeededCreatedDate { get; set; }

    public string AttentionNeededUserName { get; set; }
}

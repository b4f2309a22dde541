/*
 * A full simple work order as it is exchanged in JSON, with its link to another order, number,
 * name, description, template, type, status, jobs and items. TemplateId is marked JsonIgnore, so
 * Newtonsoft.Json neither writes nor reads it, and the Template object is what the JSON carries in
 * its place.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.User;
using OMS.Models.Shared.WorkOrder.AssemblyJob;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder.Simple;

namespace OMS.Models.Shared.WorkOrder.Simple;

public class SimpleWorkOrderDto : BaseDto
{
    public long? LinkedToOrderId { get; set; }
    public BusinessObjectType LinkedToOrderType { get; set; }
    public string Number { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }

    [JsonIgnore]
    public long? TemplateId { get; set; }
    public NameDescriptionDto Template { get; set; }

    public SimpleWorkOrderType Type { get; set; }
    public SimpleWorkOrderStatus Status { get; set; }
    /// <summary>
    /// Jobs and Items are separate lists, and each job also holds its own Items.
    /// </summary>
    public IList<SimpleWorkOrderJobDto> Jobs { get; set; }
    public IList<SimpleWorkOrderItemDto> Items { get; set; }
    public bool SaveAsTemplate { get; set; }
}

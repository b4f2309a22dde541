/*
 * Links one assembly order item id to a production request number.
 */
using System.ComponentModel.DataAnnotations;

namespace OMS.Models.Shared.ProductionRequest;

public class AssemblyOrderItemProductionRequestDto
{
    public long AssemblyOrderItemId { get; set; }

    public string Number { get; set; }
}

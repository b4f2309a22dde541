/*
 * Short production request record with a nullable id, an item id and a number.
 */
using System.ComponentModel.DataAnnotations;

namespace OMS.Models.Shared.ProductionRequest;

public class ProductionRequestAprInfoDto
{
    public long? Id { get; set; }
    public long ItemId { get; set; }
    public string Number { get; set; }
}

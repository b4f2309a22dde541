/*
 * Carries the user id and optional description for creating a packing task.
 */
namespace OMS.Models.Shared.ShipOrder.Save;

public class CreatePackingTaskDto
{
    public long UserId { get; set; }

    public string? Description { get; set; }
}

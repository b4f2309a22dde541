/*
 * Inherits every member of BaseSplitModel and adds none of its own.
 */
using OMS.Domain.Models.InventoryManagement;
using System.Runtime.CompilerServices;

namespace OMS.Domain.Models.InventoryAdjustment
{
    public class InventoryAdjustmentLocationModel : BaseSplitModel
	{
	}
}

/*
 * Ties a category to a work order production flow step.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Category;

namespace OMS.Domain.Models.WorkOrder.ProductionLine
{
	public class WorkOrderCategoryModel : BaseDto
	{
		public CategoryDto Category { get; set; }
		public WorkOrderProductionFlowModel ProductionFlow { get; set; }
	}
}

namespace OMS.ViewModels.Dictionary.WorkOrderTemplate.Models
{
	/// <summary>
	/// Types of work order templates.
	/// </summary>
	public enum WorkOrderTemplateType
	{
		/// <summary>
		/// Production is zero, so it is the default template type.
		/// </summary>
		Production = 0,

		Simple = 1,
	}
}

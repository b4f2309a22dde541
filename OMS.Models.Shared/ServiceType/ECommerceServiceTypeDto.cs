using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ServiceType;

public class ECommerceServiceTypeDto : NameDto
{
	/// <summary>
	/// Short - type name column
	/// </summary>
	public string ShortName { get; set; }
	
	/// <summary>
	/// Carrier id
	/// </summary>
	public long CarrierId { get; set; }
	
	/// <summary>
	/// External carrier code
	/// </summary>
	public string ExternalEnumValue { get; set; }
	
	/// <summary>
	/// Indicates whether is international
	/// </summary>
	public bool International { get; set; }
	
	/// <summary>
	/// Preselected item option in DropDown List
	/// </summary>
	public int? PreselectedOption { get; set; }
	
	/// <summary>
	/// Add watermark to report
	/// </summary>
	public bool AddWatermarkToReport { get; set; }
	
	/// <summary>
	/// The text used when AddWatermarkToReport is set.
	/// </summary>
	public string ReportWatermark { get; set; }
}

/*
 * Holds category list search criteria on top of name search: department, brand and item class id
 * lists, plus kiosk, marketplace, exclusion and image URL flags.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class CategoriesFilter : NameFilter
{
	public IList<long> SelectedDepartments { get; set; }

	public IList<long> SelectedBrands { get; set; }

	public IList<long> ItemClassIds { get; set; }

	/// <summary>
	/// Keeps only categories shown in the kiosk.
	/// </summary>
	public bool OnlyInKiosk { get; set; }

	public bool NeedImageUrl { get; set; }

	public bool ShowOnMarketplaceOnly { get; set; }

	public bool OnlyExcluded { get; set; }
}

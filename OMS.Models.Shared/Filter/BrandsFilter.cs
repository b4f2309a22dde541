/*
 * Name-based filter for the brand list. It takes optional department, category and item class id
 * lists, and flags for showing only excluded brands or only marketplace brands, and for needing
 * image URLs.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class BrandsFilter : NameFilter
{
	public IList<long> SelectedDepartments { get; set; }

	public IList<long> SelectedCategories { get; set; }

	public IList<long> ItemClassIds { get; set; }

	public bool OnlyExcluded { get; set; }

	/// <summary>
	/// Mirror of <see cref="CategoriesFilter.ShowOnMarketplaceOnly"/> for the Brand list.
	/// </summary>
	public bool ShowOnMarketplaceOnly { get; set; }

	public bool NeedImageUrl { get; set; }
}

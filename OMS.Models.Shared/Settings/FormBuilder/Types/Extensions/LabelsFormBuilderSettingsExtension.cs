/*
 * Extension methods that fill a case label settings model with the label sizes offered for PDF
 * display and, when nothing is chosen yet, a default selection. Each method returns at once on a
 * null model. It then always replaces the options list with a new one. The selected list is only
 * created and filled when it is null, so an existing selection, even an empty one, is kept.
 * Options and selections hold separate instances, and they match through the base class equality,
 * which compares Type and ignores Description.
 */
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

namespace OMS.Models.Shared.Settings.FormBuilder.Types.Extensions;

public static class LabelsFormBuilderSettingsExtension
{
	/// <summary>
	/// Offers all five case sizes (4x6, 4x3, 2x1, 3x1 and 3x2) and preselects all five when nothing
	/// is selected.
	/// </summary>
	public static void SetupCaseLabelAllSizesSelectorOptions(this FormBuilderCaseLabelSettingsItemModel model)
	{
		if (model == null)
			return;

		// A new list replaces any earlier options, so calling another Setup method afterwards
		// leaves only that method's sizes.
		model.CaseLabelDisplayOnPdfSelectorOptions = [];
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X60, "4.00 x 6.00"));
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X30, "4.00 x 3.00"));
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size20X10, "2.00 x 1.00"));
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X10, "3.00 x 1.00"));
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X20, "3.00 x 2.00"));

		// A kept selection is not checked against the new options, so it may hold sizes no longer
		// offered. For example, a prior 2x1 selection survives a later call to
		// SetupCaseLabel3X2SelectorOptions.
		if (model.CaseLabelDisplayOnPdfSelectorSelectedOptions == null)
		{
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions = [];
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X60, "4.00 x 6.00"));
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X30, "4.00 x 3.00"));
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size20X10, "2.00 x 1.00"));
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X10, "3.00 x 1.00"));
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X20, "3.00 x 2.00"));
		}
	}
	
	/// <summary>
	/// Offers 4x6 and 4x3 and preselects both when the selection is null.
	/// </summary>
	public static void SetupCaseLabel4X6SelectorOptions(this FormBuilderCaseLabelSettingsItemModel model)
	{
		if (model == null)
			return;

		// Follows the same replace-then-seed order as the all sizes method, narrowed to two sizes.
		model.CaseLabelDisplayOnPdfSelectorOptions = [];
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X60, "4.00 x 6.00"));
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X30, "4.00 x 3.00"));
		
		if (model.CaseLabelDisplayOnPdfSelectorSelectedOptions == null)
		{
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions = [];
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X60, "4.00 x 6.00"));
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X30, "4.00 x 3.00"));
		}
	}
	
	/// <summary>
	/// Offers only 3x2 and preselects it when the selection is null.
	/// </summary>
	public static void SetupCaseLabel3X2SelectorOptions(this FormBuilderCaseLabelSettingsItemModel model)
	{
		if (model == null)
			return;

		model.CaseLabelDisplayOnPdfSelectorOptions = [];
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X20, "3.00 x 2.00"));
		
		if (model.CaseLabelDisplayOnPdfSelectorSelectedOptions == null)
		{
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions = [];
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X20, "3.00 x 2.00"));
		}
	}
	
	/// <summary>
	/// Offers 4x6, 4x3 and 3x2 and preselects all three when the selection is null.
	/// </summary>
	public static void SetupCaseLabel4X6And3X2SelectorOptions(this FormBuilderCaseLabelSettingsItemModel model)
	{
		if (model == null)
			return;

		model.CaseLabelDisplayOnPdfSelectorOptions = [];
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X60, "4.00 x 6.00"));
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X30, "4.00 x 3.00"));
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X20, "3.00 x 2.00"));
		
		if (model.CaseLabelDisplayOnPdfSelectorSelectedOptions == null)
		{
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions = [];
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X60, "4.00 x 6.00"));
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X30, "4.00 x 3.00"));
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X20, "3.00 x 2.00"));
		}
	}
	
	
	/// <summary>
	/// Offers the same three sizes as SetupCaseLabel4X6And3X2SelectorOptions but preselects only
	/// 4x6 and 4x3, so 3x2 starts offered but unselected.
	/// </summary>
	public static void SetupCaseLabel4X6And3X2SelectorOptionsWithFirstPreselected(this FormBuilderCaseLabelSettingsItemModel model)
	{
		if (model == null)
			return;

		model.CaseLabelDisplayOnPdfSelectorOptions = [];
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X60, "4.00 x 6.00"));
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X30, "4.00 x 3.00"));
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X20, "3.00 x 2.00"));
		
		// This branch is the only difference from the previous method: 3x2 goes into the options
		// but not into the default selection.
		if (model.CaseLabelDisplayOnPdfSelectorSelectedOptions == null)
		{
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions = [];
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X60, "4.00 x 6.00"));
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size40X30, "4.00 x 3.00"));
		}
	}
	
	/// <summary>
	/// Offers the small sizes 2x1, 3x1 and 3x2 and preselects all three when the selection is null.
	/// </summary>
	public static void SetupCaseLabel2X1And3X1And3X2SelectorOptions(this FormBuilderCaseLabelSettingsItemModel model)
	{
		if (model == null)
			return;

		model.CaseLabelDisplayOnPdfSelectorOptions = [];
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size20X10, "2.00 x 1.00"));
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X10, "3.00 x 1.00"));
		model.CaseLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X20, "3.00 x 2.00"));
		
		if (model.CaseLabelDisplayOnPdfSelectorSelectedOptions == null)
		{
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions = [];
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size20X10, "2.00 x 1.00"));
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X10, "3.00 x 1.00"));
			model.CaseLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize.Size30X20, "3.00 x 2.00"));
		}
	}
}

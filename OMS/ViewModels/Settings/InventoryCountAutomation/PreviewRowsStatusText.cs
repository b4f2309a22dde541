/*
 * Turns the preview list's load state into one status line. Checks run in a fixed order: loading,
 * then error, then not yet loaded, then empty, then a shown-of-total count.
 */
using OMS.Resources;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	using Dictionary = OMS.Resources.Dictionary;
	public class PreviewRowsStatusText
	{
		public string Describe(bool isLoading, bool hasLoaded, string error, int rowsOnScreen, long totalRows, string search)
		{
			if (isLoading)
			{
				return Dictionary.m_inventoryCountPreviewRowsLoading;
			}

			if (!string.IsNullOrEmpty(error))
			{
				return error;
			}

			if (!hasLoaded)
			{
				return Dictionary.m_inventoryCountPreviewRowsLoading;
			}

			// With no rows, a non-blank search gets the no-match text; otherwise the plain empty
			// text is used.
			if (totalRows == 0)
			{
				if (!string.IsNullOrWhiteSpace(search))
				{
					return Dictionary.m_inventoryCountCyclePreviewRowsNone;
				}

				return Dictionary.m_inventoryCountPreviewRowsEmpty;
			}

			return string.Format(Dictionary.m_inventoryCountCyclePreviewRowsShown, rowsOnScreen, totalRows);
		}
	}
}

using System;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;

namespace OMS.Models.Shared.Dictionaries.Dimension
{
    /// <summary>
    /// A dimension as the list's spreadsheet export shows it. ActiveState is the state's name as the
    /// server stores it until the export replaces it with its display text; DBActiveState keeps the
    /// stored name.
    /// </summary>
    public class DimensionExcelDto
    {
        public string Name { get; set; }

        public string ShortName { get; set; }

        public string Type { get; set; }

        public string UnitOfMeasureSetName { get; set; }

        public string Values { get; set; }

        public string ActiveState { get; set; }

        public string DBActiveState { get; set; }
    }

    /// <summary>
    /// The display text of an active state held by its name.
    /// </summary>
    public static class ActiveStateTextExtensions
    {
        /// <summary>
        /// The display name of the ActiveState member the text names (e.g. "InActive"); text that
        /// names no member comes back as it is.
        /// </summary>
        public static string GetDisplayName(this string activeState)
        {
            return Enum.TryParse<ActiveState>(activeState, true, out var state) ? state.GetDisplayName() : activeState;
        }
    }
}

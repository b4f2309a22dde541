/*
 * Saves the column settings for one table, optionally for a specific user.
 */
namespace OMS.Models.Shared.ColumnSelector;

using System.Collections.Generic;

public class ColumnSelectorSaveSettingsDto
{
    public string TableId { get; set; }

    public long? UserId { get; set; }

    public IList<ColumnSelectorDto> ColumnSelectorSettings { get; set; }
}

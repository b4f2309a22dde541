/*
 * Carries the missing item's name and the options to offer into the add-item options dialog.
 */
using System.Collections.Generic;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Helpers;
using OMS.Domain.Enums;

namespace OMS.ViewModels.Reports;

public class AddItemOptionsModel
{
    public string ItemName { get; set; }
    public IList<AddItemOptionModel> Options { get; set; }
}

/*
 * Pairs a display description with one selectable AddItemOption value.
 */
using OMS.Shared.Common.Helpers;
using OMS.Domain.Enums;

namespace OMS.ViewModels.Reports;

public class AddItemOptionModel
{
    public string OptionDescription { get; set; }
    public AddItemOption Option { get; set; }
}

/*
 * Input for the radio-button dialog: the enum choices, prompt text, apply caption and a value to
 * preselect.
 */
using System;
using System.Collections.Generic;

namespace OMS.ViewModels.Dialogs.Models;

public class RadioButtonDialogInitEnumModel
{
    public IList<Enum> EnumValues { get; set; }
    public string Message { get; set; }
    public string ApplyButtonName { get; set; }
    public Enum DefaultValue { get; set; }
}

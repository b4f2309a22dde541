/*
 * Display metadata for one template field: an optional custom field type, an optional list of
 * options and a label.
 */
using OMS.Shared.Common.Enums.CustomField;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class TemplateFieldMetaDto
{
    public CustomFieldType? DataType { get; set; }

    public IList<TemplateFieldOptionDto> Options { get; set; }

    public string Label { get; set; }
}

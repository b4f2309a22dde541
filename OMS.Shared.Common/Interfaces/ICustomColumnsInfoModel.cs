/*
 * Contract for models that expose custom columns as a string-to-string dictionary.
 */
using System.Collections.Generic;

namespace OMS.Shared.Common.Interfaces;

public interface ICustomColumnsInfoModel
{
    Dictionary<string, string> CustomColumns { get; set; }
}

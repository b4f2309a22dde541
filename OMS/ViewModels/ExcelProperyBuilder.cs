using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using OMS.Helpers.Excel;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.ViewModels.Core.Settings.FormBuilder;

namespace OMS.ViewModels;

/// <summary>
/// Builds the columns of an Excel upload template from the company settings (given by name).
/// </summary>
public static class ExcelProperyBuilder
{
    /// <summary>
    /// The upload kind's columns, as <see cref="ExcelTypeHelper"/> lists them, followed by one
    /// grouped column per additional table.
    /// </summary>
    public static IList<ExcelPropertyType> GetExcelUpload(ExcelUploadObjectType type, IDictionary<string, object> generalSettings,
        IFormBuilderSettingsViewModel formBuilderSettings, IList<string> additionalTables, IList<DynamicDictionaryInfoDto> dynamicDictionaries)
    {
        var settings = JObject.FromObject(generalSettings).ToObject<CompanySettingsDto>();

        var columns = type.GetPropertyTypes(settings, true, null, formBuilderSettings, dynamicDictionaries).ToList();

        foreach (var table in additionalTables ?? new List<string>())
        {
            columns.Add(new ExcelPropertyType(table, table, typeof(string), isInGroup: true));
        }

        return columns;
    }
}

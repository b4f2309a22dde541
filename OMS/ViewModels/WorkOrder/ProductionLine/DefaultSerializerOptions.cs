using System.Text.Json;
using System.Text.Json.Serialization;

namespace OMS.ViewModels.WorkOrder.ProductionLine;

/// <summary>
/// The System.Text.Json options the work order editor copies its grids' data with.
/// </summary>
public static class DefaultSerializerOptions
{
    /// <summary>
    /// Case-insensitive names, enums as text, references kept so shared rows stay shared.
    /// </summary>
    public static JsonSerializerOptions GridCommunicationSerializerOptions { get; } = new()
    {
        PropertyNameCaseInsensitive = true,
        ReferenceHandler = ReferenceHandler.Preserve,
        Converters = { new JsonStringEnumConverter() }
    };
}

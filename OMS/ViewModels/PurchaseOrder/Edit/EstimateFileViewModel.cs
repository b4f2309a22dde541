using OMS.Domain.Models.PurchaseOrders;

namespace OMS.ViewModels.PurchaseOrder.Edit;

/// <summary>
/// An estimate file of the purchase order as the editor holds it.
/// </summary>
public class EstimateFileViewModel
{
    public EstimateFileViewModel(EstimateFileModel model)
    {
        Id = model?.Id;
        Name = model?.Name;
        FileStorageId = model?.FileStorageId;
    }

    public long? Id { get; set; }

    public string Name { get; set; }

    public long? FileStorageId { get; set; }
}

/// <summary>
/// Turns one object into another, e.g. an editor row into the model it saves.
/// </summary>
public interface IMapper<in TSource, out TDestination>
{
    TDestination Map(TSource source);
}

public static class MapperExtensions
{
    /// <summary>
    /// Maps the object with the given mapper.
    /// </summary>
    public static TDestination Map<TSource, TDestination>(this TSource source, IMapper<TSource, TDestination> mapper)
        => mapper.Map(source);
}

/// <summary>
/// Maps an estimate file row back to the model the order saves.
/// </summary>
public class EstimateFileMapper : IMapper<EstimateFileViewModel, EstimateFileModel>
{
    public EstimateFileModel Map(EstimateFileViewModel source) => new()
    {
        Id = source.Id,
        Name = source.Name,
        FileStorageId = source.FileStorageId
    };
}

/*
 * Searches upload order items by a term and returns an IOutput holding either items or an error.
 */
namespace OMS.Models.Shared.ExcelModels.UploadOrder;

public interface IUploadOrderItems
{
    IOutput Search(string term);
}

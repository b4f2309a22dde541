/*
 * Header fields for a document tag: its id, its name and two colors.
 */
namespace OMS.Models.Shared.Interfaces;

public interface IDocumentTagHeaderDto
{
    long? TagId { get; set; }
    string TagName { get; set; }
    string TagColor { get; set; }
    string TagHighlightColor { get; set; }
}

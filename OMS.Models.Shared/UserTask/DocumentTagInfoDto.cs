/*
 * Minimal description of a document tag: its id, name and color string.
 */
namespace OMS.Models.Shared.UserTask;

public class DocumentTagInfoDto
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string Color { get; set; }
}

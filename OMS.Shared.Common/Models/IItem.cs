/*
 * Item with a nullable id and a flag marking it as a parent.
 */
namespace OMS.Shared.Common.Models;

public interface IItem
{
    long? Id { get; set; }

    bool IsParent { get; set; }
}

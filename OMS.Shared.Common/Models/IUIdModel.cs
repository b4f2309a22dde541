/*
 * Base contract for models identified by a nullable Guid; the order address interfaces build on
 * it.
 */
namespace OMS.Shared.Common.Models;

public interface IUIdModel
{
    Guid? Id { get; set; }
}

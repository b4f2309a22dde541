/*
 * Logical connector that joins advanced task filter conditions: And is 0 and Or is 1.
 */
namespace OMS.Models.Shared.Enums.UserTask;

public enum UserTaskAdvancedConnector
{
    And = 0,
    Or = 1
}

/*
 * Whether a user task control is showing an edit form or a list.
 */
namespace OMS.Domain.Enums;

public enum UserTaskControlMode
{
    Edit,
    List
}

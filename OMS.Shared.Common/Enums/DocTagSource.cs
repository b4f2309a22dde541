/*
 * Names where a document tag comes from: label, document tag or project.
 */
namespace OMS.Shared.Common.Enums;

public enum DocTagSource
{
    Label           = 0,
    DocumentTag     = 1,
    Project         = 2,
}

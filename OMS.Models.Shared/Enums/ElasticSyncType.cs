/*
 * Kinds of Elastic synchronization; QuickSearch is the only member.
 */
namespace OMS.Models.Shared.Enums;

public enum ElasticSyncType
{
    QuickSearch
}

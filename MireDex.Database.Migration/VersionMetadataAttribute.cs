/*
 * Marker placed on a class so it can be selected as version table metadata.
 */
namespace MireDex.Database.Migration
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public class VersionMetadataAttribute : Attribute
    {
    }
}

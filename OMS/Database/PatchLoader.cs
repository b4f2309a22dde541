/*
 * Discovers patch migrations by reflection. Every concrete type implementing the local
 * IDbMigration interface, in loaded assemblies whose full name contains "OMS", is instantiated and
 * ordered by its Version. Each one is then wrapped as migration info around its SQL script.
 * LoadMigrations keys these by version and rejects duplicates.
 */
using MireDex.Database.Migration;
using MireDex.Database.Migration.Infrastructure;
using OMS.Database.Migrations.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IDbMigration = OMS.Database.Migrations.Base.IDbMigration;

namespace OMS.Database
{
    public class PatchLoader : IMigrationInformationLoader
    {
        public IList<IMigrationInfo> LoadMigrations()
        {
            var result = new Dictionary<string, IMigrationInfo>();

            var migrations = FindMigrations();

            foreach (var migrationInfo in migrations)
            {
                // Two migration classes with the same Version stop loading with an
                // ApplicationException instead of one silently replacing the other.
                if (result.ContainsKey(migrationInfo.Version))
                {
                    throw new ApplicationException("Duplicate migration '" + migrationInfo.Version +
                                                   "' was found in folder.");
                }

                result.Add(migrationInfo.Version, migrationInfo);
            }

            return result.Values.ToList();
        }

        private IEnumerable<IMigrationInfo> FindMigrations()
        {
            var type = typeof(IDbMigration);

            // Only assemblies already loaded into the current AppDomain are searched, so a
            // migration in an assembly that has not been loaded yet is not found.
            var assembly = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.FullName?.Contains("OMS") ?? false)
                .SelectMany(s => s.GetTypes());

            // Leaves out the interface itself and abstract base types, so every remaining type can
            // be instantiated.
            var types = assembly.Where(p => type.IsAssignableFrom(p) && p != type && !p.IsAbstract).ToList();

            // Each type is created through its parameterless constructor only to read Version and
            // SqlScript, and versions are ordered by default string comparison.
            var migrationAttributes = types.Select(x => (IDbMigration)Activator.CreateInstance(x))
                .OrderBy(x => x.Version).ToList();

            var results = new List<IMigrationInfo>();

            foreach (var attribute in migrationAttributes)
            {
                var migrationInfo = new MigrationInfo(attribute.Version, false,
                    new DatabaseMigration(attribute.SqlScript));

                results.Add(migrationInfo);
            }

            return results;
        }
    }
}

/*
 * Turns the .sql files of one migration folder into migration records ordered by version.
 * FindMigrations reads every file under Database/Initialization or Database/Patches below the
 * given root and uses each file name without its extension as the version. LoadMigrations then
 * rejects duplicate versions and sorts the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MireDex.Database.Migration.Infrastructure
{
    public class MigrationInformationLoader : IMigrationInformationLoader
    {
        private readonly MigrationType _migrationType;
        private string _path;

        public MigrationInformationLoader(MigrationType migrationType, string path)
        {
            _migrationType = migrationType;
            _path = path;
        }

        public IList<IMigrationInfo> LoadMigrations()
        {
            var migrations = new Dictionary<string, IMigrationInfo>();

            foreach (var migration in FindMigrations())
            {
                // Versions are compared case-sensitively, so 'a' and 'A' both load, but an exact
                // repeat throws before any list is returned.
                if (migrations.ContainsKey(migration.Version))
                {
                    throw new ApplicationException("Duplicate migration '" + migration.Version + "' was found in folder.");
                }

                migrations.Add(migration.Version, migration);
            }

            // Versions are compared as strings, character by character, so '10_x' sorts before
            // '9_x'; zero-padded names keep numeric order.
            return migrations
                .Values
                .OrderBy(x => x.Version)
                .ToList();
        }

        private IEnumerable<IMigrationInfo> FindMigrations()
        {
            // Any type other than Initialization maps to Patches, and a missing folder yields an
            // empty list rather than an error.
            var path = Path.Combine(_path, "Database", _migrationType == MigrationType.Initialization ? "Initialization" : "Patches");

            var files = Directory.Exists(path) ? Directory.GetFiles(path, "*.sql") : Array.Empty<string>();
            var list = new List<IMigrationInfo>();

            foreach (var filePath in files)
            {
                // Every file-based migration is marked non-transactional, and the whole script is
                // read into memory at this point.
                var migration = new MigrationInfo(Path.GetFileNameWithoutExtension(filePath), false, new DatabaseMigration(File.ReadAllText(filePath)));
                list.Add(migration);
            }

            return list;
        }

        private bool IsMigrationType(Type type)
        {
            if (typeof(IDbMigration).IsAssignableFrom(type))
            {
                return true;
            }

            return false;
        }
    }
}

/*
 * In-memory list of applied migration versions, kept in insertion order.
 */
namespace MireDex.Database.Migration.Versioning
{
    using System.Collections.Generic;
    using System.Linq;

    public class VersionInfo : IVersionInfo
    {
        private readonly List<string> _versions = new List<string>();
        
        /// <summary>
        /// Returns a copy, so callers cannot change the stored list.
        /// </summary>
        public IList<string> AppliedMigrations
        {
            get
            {
                return _versions.ToList();
            }
        }

        /// <summary>
        /// Sorts with the default string comparer and takes the last entry, giving null when empty;
        /// for 001, 010, 002 it returns 010.
        /// </summary>
        public string LatestMigration
        {
            get
            {
                return _versions.OrderBy(x => x).LastOrDefault();
            }
        }

        public bool HasMigration(string version)
        {
            if (_versions != null && _versions.Contains(version))
            {
                return true;
            }

            return false;
        }

        public void AddAppliedMigrations(string version)
        {
            _versions.Add(version);
        }
    }
}

/*
 * Locates and maintains the migration history table. Its table metadata comes from the first
 * exported type in the given assembly that implements IVersionTableMetadata and carries
 * VersionMetadataAttribute, or otherwise from the default dbo.MigrationHistory layout, and is
 * cached after first use. Each check, read and write opens its own processor from the factory and
 * disposes it. LoadVersionInfo fills the in-memory set that VersionInfo exposes, and VersionInfo
 * stays null until that method returns true.
 */
namespace MireDex.Database.Migration
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;

    using MireDex.Database.Migration.Infrastructure;
    using MireDex.Database.Migration.Versioning;
    using System.Data.SqlClient;
    using OMS.Server.Migrations.Infrastructure;

    public class VersionManager : IVersionManager
    {
        private readonly string _connectionString;

        private readonly IMigrationProcessorFactory _processorFactory;

        private IVersionTableMetadata _versionTableMetadata;

        private readonly Assembly _assembly;

        private IVersionInfo _versionInfo;

        public VersionManager(string connectionString, IMigrationProcessorFactory processorFactory, Assembly assembly)
        {
            this._connectionString = connectionString;
            this._processorFactory = processorFactory;
            this._assembly = assembly;
        }
                
        /// <summary>
        /// Opening a connection is the test. Only SQL error 4060 maps to false; other SqlExceptions
        /// propagate, and exceptions of other types, such as those from SQLite, are not caught
        /// here.
        /// </summary>
        public bool IsDatabaseExists
        {
            get
            {
                try
                {
                    this._processorFactory.Create(this._connectionString).Dispose();
                    return true;
                }
                catch (SqlException ex)
                {
                    if (ex.Number == 4060)  // 4060 = "Database does not exist"
                    {
                        return false;
                    }

                    throw ex;
                }
            }
        }

        public bool IsSchemaExists
        {
            get
            {
                using (var processor = this._processorFactory.Create(this._connectionString))
                {
                    return processor.SchemaExists(this.VersionTableMetadata.SchemaName);
                }
            }
        }

        public bool IsTableExists
        {
            get
            {
                using (var processor = this._processorFactory.Create(this._connectionString))
                {
                    return processor.TableExists(this.VersionTableMetadata.SchemaName, this.VersionTableMetadata.TableName);
                }
            }
        }

        /// <summary>
        /// The reflection lookup runs once, and later calls reuse the cached instance. The chosen
        /// type needs a public parameterless constructor for Activator.CreateInstance.
        /// </summary>
        public IVersionTableMetadata VersionTableMetadata
        {
            get
            {
                if (this._versionTableMetadata == null)
                {
                    // If several types qualify, the first one in GetExportedTypes order wins.
                    var versionType =
                        this._assembly.GetExportedTypes().FirstOrDefault(IsVersionMetadataType);

                    if (versionType != null)
                    {
                        this._versionTableMetadata = (IVersionTableMetadata)Activator.CreateInstance(versionType);
                    }
                    else
                    {
                        this._versionTableMetadata = new VersionTableMetadata();
                    }
                }

                return this._versionTableMetadata;
            }
        }

        public IVersionInfo VersionInfo
        {
            get
            {
                return this._versionInfo;
            }
        }

        /// <summary>
        /// Returns false when the schema or table is missing, which the runner takes as an empty
        /// database needing initialization. Otherwise each row's version becomes the new in-memory
        /// set, replacing any earlier one; the schema check, table check and read each use a
        /// separate connection.
        /// </summary>
        public bool LoadVersionInfo()
        {
            if (!this.IsSchemaExists)
            {
                return false;
            }

            if (!this.IsTableExists)
            {
                return false;
            }

            var versionInfo = new VersionInfo();

            using (var processor = this._processorFactory.Create(this._connectionString))
            {
                var dataSet = processor.ReadTableData(
                    this.VersionTableMetadata.SchemaName,
                    this.VersionTableMetadata.TableName);

                // Reads the first table of the result, adding one entry per row, so duplicate rows
                // give duplicate entries.
                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    var version = (string)row[this.VersionTableMetadata.ColumnName];
                    versionInfo.AddAppliedMigrations(version);
                }
            }

            this._versionInfo = versionInfo;

            return true;
        }

        /// <summary>
        /// Inserts one history row with only the version column set, over a new connection per
        /// call. The in-memory VersionInfo is not updated.
        /// </summary>
        public void UpdateVersionInfo(string version)
        {
            using (var processor = this._processorFactory.Create(this._connectionString))
            {
                var rowData = new Dictionary<string, string>
                {
                    { this.VersionTableMetadata.ColumnName, version }
                };

                processor.InsertRow(
                   this.VersionTableMetadata.SchemaName,
                   this.VersionTableMetadata.TableName,
                   rowData);
            }
        }


        /// <summary>
        /// A type qualifies only if it both implements IVersionTableMetadata and carries
        /// VersionMetadataAttribute; the attribute alone is not enough.
        /// </summary>
        private static bool IsVersionMetadataType(Type type)
        {
            if (!typeof(IVersionTableMetadata).IsAssignableFrom(type))
            {
                return false;
            }

            var versionInfoAttribute = type.GetCustomAttribute<VersionMetadataAttribute>();
            return versionInfoAttribute != null;
        }
    }
}

/*
 * Works out where the database lives from the application's base directory. The configured
 * "database" connection string is filled in with the Database subfolder path, and helper methods
 * create that folder or delete the database file inside it.
 */
using OMS.Client.Data.Core.Init;
using System;
using System.Configuration;
using System.IO;

namespace OMS.Database
{
    public class ConnectionSettingsProvider : IConnectionSettingsProvider
    {
        public string ConnectionString
        {
            get
            {
                string connString = ConfigurationManager.ConnectionStrings["database"].ConnectionString;
                // The configured string acts as a format template, so any {0} placeholder becomes
                // DbPath; with a base directory of C:\App\ that is C:\App\Database.
                return string.Format(connString, DbPath);
            }
        }

        public string DbPath => Path.Combine(DbFolder, "Database");

        public string DbFolder => AppDomain.CurrentDomain.BaseDirectory;

        public bool CheckDatabaseExists()
        {
            var dbFolder = DbPath;
            // Returns true only when the folder was missing and has just been created, and false
            // when it already exists or the path is empty.
            if (!string.IsNullOrEmpty(dbFolder) && !Directory.Exists(dbFolder))
            {
                Directory.CreateDirectory(dbFolder);
                return true;
            }

            return false;
        }

        public bool DropDatabase()
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                return false;
            }

            try
            {
                // Path.GetFileName takes whatever follows the last directory separator in the
                // whole connection string, so this depends on that tail being the database file
                // name.
                string fullDbFileName = Path.Combine(DbPath, Path.GetFileName(ConnectionString));

                if (File.Exists(fullDbFileName))
                {
                    File.Delete(fullDbFileName);
                }
            }
            catch
            {
                // Any IO or path failure is reported as false instead of being thrown.
                return false;
            }

            return true;
        }
    }
}

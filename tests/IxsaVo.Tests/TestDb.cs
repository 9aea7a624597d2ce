using IxsaVo.Common;
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxsaVo.Tests
{
    /// <summary>
    /// Points the program at a fresh database in its own temporary folder, set up the way
    /// Program.Main sets it up. The image cache, logs and backups land in the same folder.
    /// </summary>
    public static class TestDb
    {
        public static string Fresh()
        {
            SQLiteConnection.ClearAllPools();
            string folder = Path.Combine(Path.GetTempPath(), "ixsavo-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            CommonMethods.DbPath = Path.Combine(folder, "DROPS.sqlite");
            DALSQLite.InitializeDatabase();
            DALSQLite.CreateSyncResultTable();
            DALSQLite.EnsureAppMeta(CommonMethods.DbPath);
            DALSQLite.UpdateDatabase(CommonMethods.DbPath);
            return folder;
        }

        public static long Count(string sql, params SQLiteParameter[] parameters)
        {
            return Convert.ToInt64(DALSQLite.GetSaclar(sql, parameters));
        }
    }
}

using System.Data.SqlClient;
using System.Data.SQLite;
using System.IO;

namespace IxsaVo.Common
{
    /// <summary>
    /// Opens connections to the local SQLite database at CommonMethods.DbPath. Callers dispose
    /// the connection they get; it comes back already open.
    /// </summary>
    public static class Connections
    {
        public static SQLiteConnection GetSqliteConnection()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(CommonMethods.DbPath)));
            var connection = new SQLiteConnection("Data Source=" + CommonMethods.DbPath + ";Version=3;Default Timeout=30;");
            connection.Open();
            return connection;
        }

        /// <summary>
        /// The server-side SQL Server connection of the legacy "ForMobile" paths, which this
        /// desktop program never calls.
        /// </summary>
        public static SqlConnection GetConnection()
        {
            return new SqlConnection();
        }
    }
}

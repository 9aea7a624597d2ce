using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace IxsaVo.Common
{
    /// <summary>
    /// Runs the DAL classes' SQL on the local SQLite database and owns its schema: every table
    /// below is created at startup, and an older database gets the columns it lacks.
    /// </summary>
    public static class DALSQLite
    {
        /// <summary>
        /// Stored by EnsureAppMeta as the AppMeta row keyed SchemaVersion; UpdateDatabase does not
        /// consult it and decides what to add by comparing column lists.
        /// </summary>
        private const string SchemaVersion = "1";

        // Column types follow the reading code. Local keys (m-prefixed) are INTEGER PRIMARY KEY
        // AUTOINCREMENT and the columns holding them are INTEGER (read as long); server ids and
        // other whole numbers are INT (read as int); dates bound as DateTime are DATETIME; the
        // sync flags tested with IS NULL / = 1 are INTEGER without a default.

        private const string AppMetaTable = @"CREATE TABLE IF NOT EXISTS AppMeta (
            Key TEXT PRIMARY KEY,
            Value TEXT)";

        // Same definition as the one Model/SyncResult.Save creates when the table is missing.
        private const string SyncResultTable = @"CREATE TABLE IF NOT EXISTS SyncResult (
            ID integer COLLATE BINARY NOT NULL PRIMARY KEY AUTOINCREMENT,
            SyncDate datetime COLLATE BINARY NOT NULL,
            SyncId nvarchar COLLATE BINARY,
            EntityName nvarchar COLLATE BINARY,
            EntityId nvarchar COLLATE BINARY,
            ErrorMessage nvarchar COLLATE BINARY)";

        /// <summary>
        /// UpdateDatabase parses these strings, so each must keep the form CREATE TABLE IF NOT
        /// EXISTS Name ( ... ) with one column per top-level comma and the column name as its first
        /// word; a table constraint such as UNIQUE (...) would be taken for a column named UNIQUE.
        /// A column marked PRIMARY KEY is never added to an existing table, so a key added here
        /// reaches new databases only.
        /// </summary>
        private static readonly string[] Schema =
        {
            AppMetaTable,
            @"CREATE TABLE IF NOT EXISTS AppSettings (
                Id INTEGER PRIMARY KEY,
                Server TEXT,
                Port TEXT)",
            @"CREATE TABLE IF NOT EXISTS Login (
                Id TEXT,
                UserName TEXT,
                Password TEXT,
                Email TEXT,
                InspectorId INT)",
            @"CREATE TABLE IF NOT EXISTS Clients (
                ClientID INT,
                ClientName TEXT,
                ClientAddress TEXT,
                Location TEXT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT)",
            @"CREATE TABLE IF NOT EXISTS Rigs (
                RigID INT,
                ClientID INT,
                RigName TEXT,
                RigLocation TEXT,
                RigType INT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT)",
            @"CREATE TABLE IF NOT EXISTS JobInfo (
                JobNo INT,
                RigID INT,
                JobNumber TEXT,
                JobDescription TEXT,
                InspectionDate DATETIME,
                NextInpsection DATETIME,
                JobStauts INT,
                CurrentStage INT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT)",
            @"CREATE TABLE IF NOT EXISTS Inspector (
                InspectorId INT,
                InspectorName TEXT,
                Qualification TEXT,
                EmailAddress TEXT,
                SignatureUrl TEXT)",
            @"CREATE TABLE IF NOT EXISTS JobInspector (
                JobInspectorId INT,
                InspectorId INT,
                JobNo INT)",
            @"CREATE TABLE IF NOT EXISTS FetchDataParam (
                rigId INT,
                jobNo INT,
                clientId INT)",
            // Same definition as FetchDataDetailsSession.EnsureFetchSessionTable, which nothing calls.
            @"CREATE TABLE IF NOT EXISTS FetchSession (
                SessionId INTEGER PRIMARY KEY AUTOINCREMENT,
                RigId INTEGER NOT NULL,
                JobNo INTEGER NOT NULL,
                ClientId INTEGER NOT NULL,
                Status TEXT NOT NULL,
                Stage TEXT NULL,
                CurrentPage INTEGER NOT NULL DEFAULT 0,
                TotalPages INTEGER NOT NULL DEFAULT 0,
                LastSuccessfulPage INTEGER NOT NULL DEFAULT 0,
                LastError TEXT NULL,
                IsImageDownloadStarted INTEGER NOT NULL DEFAULT 0,
                IsImageDownloadCompleted INTEGER NOT NULL DEFAULT 0,
                StartedOn TEXT NOT NULL,
                UpdatedOn TEXT NOT NULL,
                CompletedOn TEXT NULL)",
            @"CREATE TABLE IF NOT EXISTS OrganizationSetting (
                OrganizationId INT,
                OrganizationName TEXT,
                OrganiztionLogo1URL TEXT,
                ClientName TEXT)",
            @"CREATE TABLE IF NOT EXISTS Criticality (
                CriticalityId INT,
                CriticalityName TEXT,
                ColorCode TEXT)",
            // Same definition as InspectionCondition.CreateTableIfNotExist.
            @"CREATE TABLE IF NOT EXISTS InspectionConditions (
                ConditionId INT,
                ConditionName VARCHAR(100))",
            @"CREATE TABLE IF NOT EXISTS CorrectiveActionStatus (
                Id INT,
                Name TEXT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT)",
            @"CREATE TABLE IF NOT EXISTS ReferenceCode (
                RefCodeId INT,
                RefCode TEXT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsUpdated INTEGER)",
            @"CREATE TABLE IF NOT EXISTS ItemType (
                mItemTypeID INTEGER PRIMARY KEY AUTOINCREMENT,
                ItemTypeID INT,
                Name TEXT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsSynced INTEGER,
                IsUpdated INTEGER)",
            @"CREATE TABLE IF NOT EXISTS PrimarySecuring (
                mPSId INTEGER PRIMARY KEY AUTOINCREMENT,
                Id INT,
                Name TEXT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT)",
            @"CREATE TABLE IF NOT EXISTS SecondarySecuring (
                mSSId INTEGER PRIMARY KEY AUTOINCREMENT,
                Id INT,
                Name TEXT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT)",
            // SafetySecuring.CreateTableIfNotExists makes Id the local key; the pick lists and
            // CommonDAL read it as mSID, so mSID is the same value under its other name.
            @"CREATE TABLE IF NOT EXISTS SafetySecuring (
                Id INTEGER PRIMARY KEY AUTOINCREMENT,
                SSId INTEGER,
                SSName VARCHAR(200),
                SyncId VARCHAR(100),
                CreatedBy VARCHAR(100),
                ModifiedBy VARCHAR(200),
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                mSID INTEGER GENERATED ALWAYS AS (Id) VIRTUAL)",
            @"CREATE TABLE IF NOT EXISTS Item_Inspection_Prompt (
                mInspectionpromptID INTEGER PRIMARY KEY AUTOINCREMENT,
                inspectionpromptID INT,
                Prompt TEXT,
                Reference TEXT,
                ItemTypeID INT,
                mItemTypeID INTEGER,
                PSId INT,
                mPSId INTEGER,
                SCSId INT,
                mSCSId INTEGER,
                SSId INT,
                mSSId INTEGER,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsUpdated INTEGER)",
            @"CREATE TABLE IF NOT EXISTS StandardType (
                mStandardID INTEGER PRIMARY KEY AUTOINCREMENT,
                StandardID INT,
                StandardName TEXT,
                CurrentInspection BOOLEAN,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsUpdated INTEGER)",
            @"CREATE TABLE IF NOT EXISTS Standard (
                mStandardID INTEGER PRIMARY KEY AUTOINCREMENT,
                StandardID INT,
                Name TEXT,
                Standardtypeid INT,
                mStandardtypeid INTEGER,
                ItemtypeID INT,
                mItemtypeID INTEGER,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsUpdated INTEGER)",
            @"CREATE TABLE IF NOT EXISTS Inspection_Zones (
                mZoneID INTEGER PRIMARY KEY AUTOINCREMENT,
                ZoneID INT,
                ZoneName TEXT,
                ZoneOrder INT,
                RigID INT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsSynced INTEGER,
                IsDelete INTEGER)",
            @"CREATE TABLE IF NOT EXISTS Inspection_Areas (
                mAreaId INTEGER PRIMARY KEY AUTOINCREMENT,
                AreaId INT,
                AreaName TEXT,
                ZoneID INT,
                mZoneID INTEGER,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsSynced INTEGER,
                IsDelete INTEGER)",
            @"CREATE TABLE IF NOT EXISTS Inspection_Levels (
                mLevelId INTEGER PRIMARY KEY AUTOINCREMENT,
                LevelId INT,
                LevelName TEXT,
                AreaID INT,
                mAreaId INTEGER,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsSynced INTEGER,
                IsDelete INTEGER)",
            @"CREATE TABLE IF NOT EXISTS Inspection_Items (
                mItemId INTEGER PRIMARY KEY AUTOINCREMENT,
                ItemId INT,
                LevelId INT,
                mLevelId INTEGER,
                ReferenceNo TEXT,
                Weight REAL,
                Height REAL,
                WeightUnit TEXT,
                HeightUnit TEXT,
                RopeAccessRequired BOOLEAN,
                DynamicDropAccess BOOLEAN,
                CanItemBeRemoved BOOLEAN,
                InspectionFrequency DATETIME,
                ItemTypeID INT,
                mItemTypeID INTEGER,
                Control TEXT,
                Condition TEXT,
                PrimaryRetention TEXT,
                SecondaryRetention TEXT,
                Saftey TEXT,
                StandardId INT,
                mStandardId INTEGER,
                Status TEXT,
                ItemSerialNumber TEXT,
                DrawingRefNo TEXT,
                ReferenceCode TEXT,
                Comments TEXT,
                ItemTag TEXT,
                InspectorId INT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsUpdated INTEGER,
                IsDeleted INTEGER)",
            @"CREATE TABLE IF NOT EXISTS Inspection_Item_Pictures (
                mPictureId INTEGER PRIMARY KEY AUTOINCREMENT,
                PictureId INT,
                mItemId INTEGER,
                ItemId INT,
                Picture TEXT,
                PicturePath TEXT,
                ThumbnailPath TEXT,
                LocalImagePath TEXT,
                itemImageBinary BLOB,
                Comments TEXT,
                PicSortOrder INTEGER DEFAULT 0,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsUpdated INTEGER,
                IsDeleted INTEGER,
                DownloadRetryCount INTEGER,
                DownloadFailed INTEGER,
                DownloadLastError TEXT)",
            @"CREATE TABLE IF NOT EXISTS Inspection_Results (
                mIns_res_ID INTEGER PRIMARY KEY AUTOINCREMENT,
                ins_res_ID INT,
                mItemID INTEGER,
                ItemID INT,
                mInspectionpromptID INTEGER,
                InspectionpromptID INT,
                Results TEXT,
                Comments TEXT,
                JobNo INT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsUpdated INTEGER,
                IsDeleted INTEGER)",
            @"CREATE TABLE IF NOT EXISTS Corrective_Actions (
                mcarID INTEGER PRIMARY KEY AUTOINCREMENT,
                carID INT,
                mItemID INTEGER,
                ItemID INT,
                mInspectionResultId INTEGER,
                InspectionResultId INT,
                Observation TEXT,
                RecomendedActions TEXT,
                Comments TEXT,
                Status INT,
                CriticalityId INT,
                JobNo INT,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsUpdated INTEGER,
                IsDeleted INTEGER)",
            @"CREATE TABLE IF NOT EXISTS Corrective_Actions_Pictures (
                mcar_pic_ID INTEGER PRIMARY KEY AUTOINCREMENT,
                car_pic_ID INT,
                mcarID INTEGER,
                carID INT,
                PictureName TEXT,
                PicturePath TEXT,
                ThumbnailPath TEXT,
                LocalImagePath TEXT,
                carImageBinary BLOB,
                CreatedOn DATETIME,
                ModifiedOn DATETIME,
                CreatedBy TEXT,
                ModifiedBy TEXT,
                SyncId TEXT,
                IsUpdated INTEGER,
                IsDeleted INTEGER,
                DownloadRetryCount INTEGER,
                DownloadFailed INTEGER,
                DownloadLastError TEXT)",
        };

        // Read by Inspection_Items.GetInspectionSummary / GetInspectionChartSummaryFast and
        // Corrective_Actions.GetCriticalitySummaryForChart.
        private static readonly string[] Views =
        {
            @"CREATE VIEW IF NOT EXISTS VIEW_INSPECTION_SUMMARY AS
                SELECT mItemId, ItemTypeID, Prompts, Results, Prompts - Results AS Overdue
                FROM (SELECT item.mItemId, item.ItemTypeID,
                        (SELECT COUNT(*) FROM Item_Inspection_Prompt p WHERE p.mItemTypeID = item.mItemTypeID) AS Prompts,
                        (SELECT COUNT(*) FROM Inspection_Results r WHERE r.mItemID = item.mItemId AND r.IsDeleted IS NULL) AS Results
                      FROM Inspection_Items item WHERE item.IsDeleted IS NULL)
                WHERE Prompts > 0",
            @"CREATE VIEW IF NOT EXISTS view_corrective_actions AS
                SELECT ca.mcarID, c.CriticalityName AS Severity
                FROM Corrective_Actions ca LEFT JOIN Criticality c ON c.CriticalityId = ca.CriticalityId
                WHERE ca.IsDeleted IS NULL",
            @"CREATE INDEX IF NOT EXISTS IX_FetchSession_Current ON FetchSession (RigId, JobNo, ClientId, Status, SessionId)",
        };

        #region Queries
        /// <summary>
        /// Returns the count that SQLiteCommand.ExecuteNonQuery reports. Every call opens and
        /// closes its own connection in autocommit mode, so two ExecNonQuery calls never share a
        /// transaction and the first stays written if the second fails.
        /// </summary>
        public static int ExecNonQuery(string sql, params SQLiteParameter[] parameterList)
        {
            // GetSqliteConnection creates the database folder when missing and opens with a
            // 30-second default timeout; the nested using blocks dispose the command before the
            // connection.
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            using (SQLiteCommand cmd = CreateCommand(conn, sql, parameterList))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs DDL (CREATE ... IF NOT EXISTS and the like) where no row count is wanted.
        /// </summary>
        public static void ExecSchemaChange(string sql, params SQLiteParameter[] parameterList)
        {
            // The row count is dropped, but a failing statement still throws from here.
            ExecNonQuery(sql, parameterList);
        }

        /// <summary>
        /// One DataTable per result set, so "SELECT ...; SELECT ..." fills Tables[0] and Tables[1].
        /// </summary>
        public static DataSet GetDataSet(string sql, params SQLiteParameter[] parameterList)
        {
            // Uses the same per-call connection as ExecNonQuery; the filled DataSet is detached
            // from it and stays usable after the connection is disposed at the end of the block.
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            using (SQLiteCommand cmd = CreateCommand(conn, sql, parameterList))
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
            {
                DataSet ds = new DataSet();
                // Fill finds the connection already open and leaves it open, so closing falls to
                // the using block; tables are named Table, Table1 and so on in result-set order.
                adapter.Fill(ds);
                return ds;
            }
        }

        public static DataTable GetDataTable(string sql, params SQLiteParameter[] parameterList)
        {
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            using (SQLiteCommand cmd = CreateCommand(conn, sql, parameterList))
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
            {
                DataTable dt = new DataTable();
                // Filling a DataTable rather than a DataSet keeps only the first result set, so a
                // second SELECT in the same text is not returned; multi-statement reads belong in
                // GetDataSet.
                adapter.Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// The first column of the first row; null when there is no row or the value is NULL.
        /// </summary>
        public static object GetSaclar(string sql, params SQLiteParameter[] parameterList)
        {
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            using (SQLiteCommand cmd = CreateCommand(conn, sql, parameterList))
            {
                // ExecuteScalar gives null when the query yields no row and DBNull.Value when the
                // first value is NULL.
                object value = cmd.ExecuteScalar();
                // Both cases come out as null, so callers test one value; for example SELECT
                // MAX(mItemId) FROM Inspection_Items on an empty table yields NULL and returns
                // null here.
                return value == DBNull.Value ? null : value;
            }
        }

        /// <summary>
        /// Shared by the public helpers and by Execute; the returned command belongs to the caller,
        /// who disposes it, while the connection stays with whoever passed it in.
        /// </summary>
        private static SQLiteCommand CreateCommand(SQLiteConnection conn, string sql, SQLiteParameter[] parameterList)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            // System.Data.SQLite 2.x matches parameter names case-sensitively unless told otherwise;
            // the callers were written for case-insensitive binding (@mitemId / @mItemId).
            cmd.Parameters.NoCase = true;
            // A call with no parameters arrives as an empty array, but an explicit null array is
            // also accepted, and null entries are dropped, so a caller can pass an optional
            // parameter as null.
            if (parameterList != null)
                cmd.Parameters.AddRange(parameterList.Where(p => p != null).ToArray());
            return cmd;
        }
        #endregion

        #region Schema
        /// <summary>
        /// Can run on every start: each statement is IF NOT EXISTS, so existing tables and views
        /// are left as they are, columns included; only UpdateDatabase extends existing tables.
        /// </summary>
        public static void InitializeDatabase()
        {
            // The transaction makes the batch all-or-nothing: if any statement throws, Commit is
            // skipped and disposing the uncommitted transaction rolls back the tables created so
            // far.
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                // Views come after Schema because the FetchSession index and the views refer to
                // tables created there; SyncResult is not in this list and is made by
                // CreateSyncResultTable.
                foreach (string sql in Schema.Concat(Views))
                    Execute(conn, sql);
                tran.Commit();
            }
        }

        public static void CreateSyncResultTable()
        {
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                // Runs the single SyncResult definition on its own autocommit connection; when the
                // table already exists this does nothing.
                Execute(conn, SyncResultTable);
            }
        }

        /// <summary>
        /// Records the schema version and the running program's version in AppMeta.
        /// </summary>
        public static void EnsureAppMeta(string dbPath)
        {
            // Open, unlike GetSqliteConnection, creates no folder, so the directory of dbPath must
            // already exist.
            using (SQLiteConnection conn = Open(dbPath))
            {
                // AppMeta is created here as well, so this method does not depend on
                // InitializeDatabase having run first.
                Execute(conn, AppMetaTable);
                // INSERT OR REPLACE on the Key primary key keeps one row per key and overwrites
                // its value on every call, so the row holds the latest values written.
                Execute(conn, "INSERT OR REPLACE INTO AppMeta (Key, Value) VALUES ('SchemaVersion', @Value)",
                    new SQLiteParameter("@Value", SchemaVersion));
                // The version is the one of the assembly that holds DALSQLite.
                Execute(conn, "INSERT OR REPLACE INTO AppMeta (Key, Value) VALUES ('AppVersion', @Value)",
                    new SQLiteParameter("@Value", Assembly.GetExecutingAssembly().GetName().Version.ToString()));
            }
        }

        /// <summary>
        /// Brings a database made by an older version up to the schema above: missing tables are
        /// created and missing columns added with ALTER TABLE ADD COLUMN. A column that cannot be
        /// added is logged and skipped, so startup goes on.
        /// </summary>
        public static void UpdateDatabase(string dbPath)
        {
            // Works outside any transaction, so each table created and column added stays in place
            // even when a later one fails.
            using (SQLiteConnection conn = Open(dbPath))
            {
                // SyncResultTable is included so an older SyncResult table, which
                // InitializeDatabase never touches, also gets its missing columns; Views are not
                // revisited here.
                foreach (string createSql in Schema.Concat(new[] { SyncResultTable }))
                {
                    string table = Regex.Match(createSql, @"CREATE TABLE IF NOT EXISTS (\w+)").Groups[1].Value;
                    HashSet<string> existing = GetColumnNames(conn, table);
                    if (existing.Count == 0)
                    {
                        // A missing table gets its full definition, NOT NULL constraints and
                        // primary key included, unlike the column-by-column path below.
                        Execute(conn, createSql);
                        continue;
                    }
                    foreach (string column in GetColumnDefinitions(createSql))
                    {
                        // GetColumnDefinitions has collapsed the whitespace, so the first
                        // space-separated word is the column name: mSID INTEGER GENERATED ALWAYS
                        // AS (Id) VIRTUAL gives mSID.
                        string name = column.Split(' ')[0];
                        // The name test ignores case through the set's comparer, so Standardtypeid
                        // matches an existing StandardTypeId; PRIMARY KEY columns are skipped
                        // because SQLite's ADD COLUMN cannot add a primary key.
                        if (existing.Contains(name) || column.IndexOf("PRIMARY KEY", StringComparison.OrdinalIgnoreCase) >= 0)
                            continue;
                        // ADD COLUMN refuses NOT NULL without a default; such a column is added nullable.
                        string definition = column.IndexOf("DEFAULT", StringComparison.OrdinalIgnoreCase) < 0
                            ? Regex.Replace(column, @"\s+NOT NULL", "", RegexOptions.IgnoreCase)
                            : column;
                        // Each column has its own try, so one rejected column does not stop the
                        // remaining columns or tables.
                        try
                        {
                            // Example: for FetchSession, StartedOn TEXT NOT NULL is sent as
                            // StartedOn TEXT, while CurrentPage INTEGER NOT NULL DEFAULT 0 keeps
                            // its NOT NULL because it has a default, which existing rows take.
                            Execute(conn, "ALTER TABLE " + table + " ADD COLUMN " + definition);
                        }
                        catch (Exception ex)
                        {
                            // The source names table and column, such as
                            // DALSQLite.UpdateDatabase(FetchSession.StartedOn), so a skipped
                            // column can be traced in the log.
                            CommonMethods.LogError(ex.Message, "DALSQLite.UpdateDatabase(" + table + "." + name + ")");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Carries no Default Timeout, unlike GetSqliteConnection, so the provider's default busy
        /// timeout applies on these schema connections.
        /// </summary>
        private static SQLiteConnection Open(string dbPath)
        {
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbPath + ";Version=3;");
            conn.Open();
            return conn;
        }

        /// <summary>
        /// Runs on a caller-supplied connection, so statements issued during InitializeDatabase
        /// fall inside its open transaction; the command is disposed here, the connection is not.
        /// </summary>
        private static void Execute(SQLiteConnection conn, string sql, params SQLiteParameter[] parameterList)
        {
            using (SQLiteCommand cmd = CreateCommand(conn, sql, parameterList))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Column names of a table, generated columns included (table_xinfo); empty when the table
        /// does not exist.
        /// </summary>
        private static HashSet<string> GetColumnNames(SQLiteConnection conn, string table)
        {
            // The set ignores case, as SQLite identifiers do, so the Contains test in
            // UpdateDatabase matches names whatever their casing.
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // table_xinfo rather than table_info, because table_info omits generated columns;
            // without it the virtual mSID column of SafetySecuring would look missing, and adding
            // it again would be attempted and logged on every run.
            using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA table_xinfo(" + table + ")", conn))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    names.Add(reader["name"].ToString());
            }
            return names;
        }

        /// <summary>
        /// The column definitions of a CREATE TABLE statement above: the text between the outer
        /// parentheses, split at the commas that are not inside parentheses.
        /// </summary>
        private static List<string> GetColumnDefinitions(string createSql)
        {
            // The first '(' follows the table name, which holds only word characters, and the last
            // ')' closes the definition, so body is the column list alone.
            int start = createSql.IndexOf('(') + 1;
            string body = createSql.Substring(start, createSql.LastIndexOf(')') - start);
            List<string> columns = new List<string>();
            // depth counts open parentheses so that commas inside a type such as VARCHAR(100) or a
            // generated expression never split a column; from marks where the current column
            // starts.
            int depth = 0, from = 0;
            // The loop runs one step past the end so the last column, which has no trailing comma,
            // is flushed by the i == body.Length case.
            for (int i = 0; i <= body.Length; i++)
            {
                if (i == body.Length || (body[i] == ',' && depth == 0))
                {
                    // Example: for InspectionConditions the body gives ConditionId INT and
                    // ConditionName VARCHAR(100), the parentheses of the second raising depth to 1
                    // and back to 0; line breaks and indents collapse to single spaces.
                    columns.Add(Regex.Replace(body.Substring(from, i - from).Trim(), @"\s+", " "));
                    from = i + 1;
                }
                else if (body[i] == '(') depth++;
                else if (body[i] == ')') depth--;
            }
            return columns;
        }
        #endregion
    }
}

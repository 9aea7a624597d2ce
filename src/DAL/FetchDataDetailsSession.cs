/*
 * Keeps fetch-run state in SQLite for the rig, job and client ids held in the static
 * FetchDataParam. FetchDataParam rows store the selected ids. FetchSession rows track each fetch
 * attempt's status, stage, page progress, last error and image-download flags. At start-up,
 * GetFetchDataParamSession restores the ids, marks interrupted sessions as Failed and then loads
 * the newest non-Completed session into FetchDataParam. CreateFetchSession, UpdateFetchSession and
 * UpdateImageDownloadStatus record progress, and the Get methods map rows through MapFetchSession.
 * Most methods swallow errors and return -1, 0 or null.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace IxsaVo.DAL
{
    public class FetchDataDetailsSession
    {
        public FetchDataDetailsSession()
        {
        }

        /// <summary>
        /// IF NOT EXISTS makes both statements safe to repeat on every start. The index leads with
        /// the rig, job and client columns that every session lookup filters on and ends with
        /// SessionId, which those lookups sort on. Failures are logged, not thrown.
        /// </summary>
        public void EnsureFetchSessionTable()
        {
            try
            {
#pragma warning disable CS0618
                DALSQLite.ExecSchemaChange(@"
            CREATE TABLE IF NOT EXISTS FetchSession
            (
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
                CompletedOn TEXT NULL
            );", new SQLiteParameter[0]);
#pragma warning restore CS0618
#pragma warning disable CS0618
                DALSQLite.ExecSchemaChange(@"
            CREATE INDEX IF NOT EXISTS IX_FetchSession_Current
            ON FetchSession (RigId, JobNo, ClientId, Status, SessionId);", new SQLiteParameter[0]);
#pragma warning restore CS0618
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.ToString(), "FetchDataDetailsSession.EnsureFetchSessionTable");
            }
        }

        /// <summary>
        /// Saves the current static ids as a new FetchDataParam row and returns the inserted count,
        /// or -1 on error. Earlier rows are left in place; DeleteFetchDataParamSession removes
        /// them.
        /// </summary>
        public int AddFetchDataParamSession()
        {
            try
            {
                List<SQLiteParameter> paraList = new List<SQLiteParameter>();
                paraList.Add(new SQLiteParameter("@rigId", FetchDataParam.rigId));
                paraList.Add(new SQLiteParameter("@jobNo", FetchDataParam.jobNo));
                paraList.Add(new SQLiteParameter("@clientId", FetchDataParam.clientId));

#pragma warning disable CS0618 // Type or member is obsolete
                return DALSQLite.ExecNonQuery(@"INSERT INTO FetchDataParam
                                                                             ([rigId],[jobNo],[clientId])
                                                                 VALUES(@rigId, @jobNo, @clientId) ", paraList.ToArray());
#pragma warning restore CS0618 // Type or member is obsolete
            }
            catch (Exception)
            {
                return -1;
            }

        }

        /// <summary>
        /// Removes every stored id row. Run it before AddFetchDataParamSession to replace the
        /// stored selection.
        /// </summary>
        public int DeleteFetchDataParamSession()
        {
#pragma warning disable CS0618 // Type or member is obsolete
            SQLiteParameter[] p = { };
#pragma warning restore CS0618 // Type or member is obsolete
            return DALSQLite.ExecNonQuery("Delete from FetchDataParam", p);
        }

        /// <summary>
        /// All static fields are reset first. With no stored row, the ids stay 0 and the later
        /// session load finds nothing.
        /// </summary>
        public void GetFetchDataParamSession()
        {
            try
            {
                FetchDataParam.rigId = 0;
                FetchDataParam.jobNo = 0;
                FetchDataParam.clientId = 0;
                FetchDataParam.fetchSessionId = 0;
                FetchDataParam.hasIncompleteFetchSession = false;
                FetchDataParam.isResumeFetchRequested = false;
                FetchDataParam.resumeFromPage = 0;

#pragma warning disable CS0618
                SQLiteParameter[] p = { };
#pragma warning restore CS0618

                DataTable dt = DALSQLite.GetDataTable("Select rigId,jobNo,clientId from FetchDataParam", p);
                // Only the first row is read; the query has no ORDER BY, so if several rows exist,
                // SQLite decides which one comes first.
                if (dt.Rows.Count > 0)
                {
                    FetchDataParam.rigId = Convert.ToInt32(dt.Rows[0]["rigId"].ToString());
                    FetchDataParam.jobNo = Convert.ToInt32(dt.Rows[0]["jobNo"].ToString());
                    FetchDataParam.clientId = Convert.ToInt32(dt.Rows[0]["clientId"].ToString());
                }

                // Crash-safe recovery pass must happen before loading
                // the latest incomplete FetchSession.
                MarkPendingAndInProgressSessionsAsFailedOnAppStart();
                // Sessions just marked Failed are still not Completed, so this load still picks
                // them up as the incomplete session to resume.
                LoadFetchSessionStateForCurrentFetch();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs four SELECTs in one batch and reads them as tables 0 to 3: job number, client name,
        /// rig name and inspector names. Returns null on error or when no table came back. A field
        /// is left unset when its lookup finds no row.
        /// </summary>
        public FetchDataDetails GetSelectFetchDetail()
        {
            FetchDataDetails response = null;
            try
            {
                string strQry = @"
                          Select JobNumber from JobInfo Where jobNo = @jobNo;
                          Select ClientName from Clients Where clientId = @clientId;
                          Select RigName from Rigs Where rigId = @rigId;
                          Select Ins.InspectorName from Inspector Ins
                          inner join JobInspector jpinsp on ins.InspectorId = jpinsp.InspectorId Where JobNo = @jobNo
                       ";

#pragma warning disable CS0618
                SQLiteParameter[] p = new SQLiteParameter[]
                {
                    new SQLiteParameter("@jobNo", FetchDataParam.jobNo),
                    new SQLiteParameter("@clientId", FetchDataParam.clientId),
                    new SQLiteParameter("@rigId", FetchDataParam.rigId)
                };
#pragma warning restore CS0618

                DataSet ds = DALSQLite.GetDataSet(strQry, p);
                if (ds.Tables.Count > 0)
                {
                    // Tables are taken by position, matching the order of the SELECTs in strQry;
                    // reordering the batch changes which result each variable holds.
                    DataTable dtJob = ds.Tables[0];
                    DataTable dtClient = ds.Tables[1];
                    DataTable dtRig = ds.Tables[2];
                    DataTable dtIns = ds.Tables[3];

                    response = new FetchDataDetails();

                    if (dtJob.Rows.Count > 0)
                    {
                        response.job = dtJob.Rows[0]["JobNumber"].ToString();
                    }

                    if (dtClient.Rows.Count > 0)
                    {
                        response.client = dtClient.Rows[0]["ClientName"].ToString();
                    }

                    if (dtRig.Rows.Count > 0)
                    {
                        response.rig = response.rig + dtRig.Rows[0]["RigName"].ToString();
                    }

                    // Joins the inspector names with ", " and no leading separator, so rows A, B
                    // and C give "A, B, C".
                    for (int j = 0; j < dtIns.Rows.Count; j++)
                    {
                        if (j <= 0)
                        {
                            response.inspector = response.inspector + dtIns.Rows[j]["InspectorName"].ToString();
                        }
                        else
                        {
                            response.inspector = response.inspector + ", " + dtIns.Rows[j]["InspectorName"].ToString();
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
            return response;
        }

        /// <summary>
        /// Inserts a new session with status Pending and stage Prepare and returns its SessionId,
        /// or 0 on any failure. The connection is closed and disposed in finally on every path.
        /// </summary>
        public int CreateFetchSession(int rigId, int jobNo, int clientId)
        {
            SQLiteConnection con = null;

            try
            {
                con = Connections.GetSqliteConnection();

                // SQLite's DATETIME('now') produces UTC text in yyyy-MM-dd HH:mm:ss form.
                string sqlInsert = @"
            INSERT INTO FetchSession
            (
                RigId,
                JobNo,
                ClientId,
                Status,
                Stage,
                StartedOn,
                UpdatedOn
            )
            VALUES
            (
                @RigId,
                @JobNo,
                @ClientId,
                @Status,
                @Stage,
                DATETIME('now'),
                DATETIME('now')
            );";

                using (SQLiteCommand cmd = new SQLiteCommand(sqlInsert, con))
                {
                    cmd.Parameters.AddWithValue("@RigId", rigId);
                    cmd.Parameters.AddWithValue("@JobNo", jobNo);
                    cmd.Parameters.AddWithValue("@ClientId", clientId);
                    cmd.Parameters.AddWithValue("@Status", "Pending");
                    cmd.Parameters.AddWithValue("@Stage", "Prepare");

                    int inserted = cmd.ExecuteNonQuery();
                    // An INSERT that affects no rows is logged and reported as 0. AUTOINCREMENT
                    // ids start at 1, so 0 never names a real session.
                    if (inserted <= 0)
                    {
                        CommonMethods.LogError(
                            "CreateFetchSession insert returned 0 rows.",
                            "FetchDataDetailsSession.CreateFetchSession");
                        return 0;
                    }
                }

                // last_insert_rowid() is tracked per connection, so it must run on the same
                // connection as the INSERT above; both commands therefore share con.
                using (SQLiteCommand cmdIdentity = new SQLiteCommand("SELECT last_insert_rowid();", con))
                {
                    object result = cmdIdentity.ExecuteScalar();

                    if (result == null || result == DBNull.Value)
                    {
                        CommonMethods.LogError(
                            "CreateFetchSession could not read last_insert_rowid().",
                            "FetchDataDetailsSession.CreateFetchSession");
                        return 0;
                    }

                    int sessionId = Convert.ToInt32(result);

                    CommonMethods.LogDetail(
                        "CreateFetchSession success. SessionId=" + sessionId,
                        "FetchDataDetailsSession.CreateFetchSession");

                    return sessionId;
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.ToString(), "FetchDataDetailsSession.CreateFetchSession");
                return 0;
            }
            finally
            {
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes progress for one session and returns the affected row count (0 for an unknown id)
        /// or -1 on error. Image flags passed as null and setCompletedOn false leave those stored
        /// columns unchanged, and a blank lastError clears the stored error to NULL.
        /// </summary>
        public int UpdateFetchSession(
                int sessionId,
                string status,
                string stage,
                int currentPage,
                int totalPages,
                int lastSuccessfulPage,
                string lastError,
                bool? isImageDownloadStarted = null,
                bool? isImageDownloadCompleted = null,
                bool setCompletedOn = false)
        {
            try
            {
                // Local time in the same layout as SQLite's DATETIME text; this fixed-width form
                // sorts correctly as a string.
                string nowForDb = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                object imageStarted = DBNull.Value;
                object imageCompleted = DBNull.Value;

                // Example: true binds 1, false binds 0, and null stays DBNull, so COALESCE in the
                // SQL keeps the stored flag.
                if (isImageDownloadStarted.HasValue)
                {
                    imageStarted = isImageDownloadStarted.Value ? 1 : 0;
                }

                if (isImageDownloadCompleted.HasValue)
                {
                    imageCompleted = isImageDownloadCompleted.Value ? 1 : 0;
                }

                List<SQLiteParameter> parms = new List<SQLiteParameter>
        {
            new SQLiteParameter("@SessionId", sessionId),
            new SQLiteParameter("@Status", status),
            new SQLiteParameter("@Stage", stage),
            new SQLiteParameter("@CurrentPage", currentPage),
            new SQLiteParameter("@TotalPages", totalPages),
            new SQLiteParameter("@LastSuccessfulPage", lastSuccessfulPage),
            new SQLiteParameter("@LastError", string.IsNullOrWhiteSpace(lastError) ? (object)DBNull.Value : lastError),
            new SQLiteParameter("@IsImageDownloadStarted", imageStarted),
            new SQLiteParameter("@IsImageDownloadCompleted", imageCompleted),
            new SQLiteParameter("@UpdatedOn", nowForDb),
            new SQLiteParameter("@SetCompletedOn", setCompletedOn ? 1 : 0),
            new SQLiteParameter("@CompletedOn", setCompletedOn ? (object)nowForDb : DBNull.Value)
        };

                // Status through LastError are always overwritten, so callers must pass the
                // current values for any of these they do not mean to change.
                string sqlUpdate = @"
                    UPDATE FetchSession
                    SET
                        Status = @Status,
                        Stage = @Stage,
                        CurrentPage = @CurrentPage,
                        TotalPages = @TotalPages,
                        LastSuccessfulPage = @LastSuccessfulPage,
                        LastError = @LastError,
                        IsImageDownloadStarted = COALESCE(@IsImageDownloadStarted, IsImageDownloadStarted),
                        IsImageDownloadCompleted = COALESCE(@IsImageDownloadCompleted, IsImageDownloadCompleted),
                        UpdatedOn = @UpdatedOn,
                        CompletedOn = CASE WHEN @SetCompletedOn = 1 THEN @CompletedOn ELSE CompletedOn END
                    WHERE SessionId = @SessionId";

                return DALSQLite.ExecNonQuery(sqlUpdate, parms.ToArray());
            }
            catch (Exception)
            {
                return -1;
            }
        }
        /// <summary>
        /// Any session still Pending or InProgress at start-up is treated as interrupted and set to
        /// Failed. An empty or NULL LastError gets the default message, while an existing error
        /// text is kept. Errors are ignored.
        /// </summary>
        public void MarkPendingAndInProgressSessionsAsFailedOnAppStart()
        {
            try
            {
                string nowForDb = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                SQLiteParameter[] p =
                {
                    new SQLiteParameter("@UpdatedOn", nowForDb),
                    new SQLiteParameter("@DefaultError", "Application was closed or interrupted before fetch completed.")
                };

                DALSQLite.ExecNonQuery(@"
                    UPDATE FetchSession
                    SET
                        Status = 'Failed',
                        UpdatedOn = @UpdatedOn,
                        LastError = CASE
                            WHEN LastError IS NULL OR LastError = '' THEN @DefaultError
                            ELSE LastError
                        END
                    WHERE Status IN ('Pending', 'InProgress')", p);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the session id and the incomplete flag. Only when all three ids are positive does
        /// it store the newest non-Completed session's id and set hasIncompleteFetchSession.
        /// isResumeFetchRequested and resumeFromPage are not touched here.
        /// </summary>
        public void LoadFetchSessionStateForCurrentFetch()
        {
            try
            {
                FetchDataParam.fetchSessionId = 0;
                FetchDataParam.hasIncompleteFetchSession = false;

                if (FetchDataParam.rigId <= 0 || FetchDataParam.jobNo <= 0 || FetchDataParam.clientId <= 0)
                {
                    return;
                }

                FetchSessionInfo session = GetLatestIncompleteFetchSessionForCurrentFetch();

                if (session != null)
                {
                    FetchDataParam.fetchSessionId = session.SessionId;
                    FetchDataParam.hasIncompleteFetchSession = true;
                }
            }
            catch (Exception)
            {
                // Keep old behavior predictable if session state cannot be loaded.
            }
        }

        /// <summary>
        /// Returns the session with the highest SessionId for the current ids whose status is
        /// anything but Completed, Failed included. Returns null when any id is not positive, when
        /// nothing matches, or on error.
        /// </summary>
        public FetchSessionInfo GetLatestIncompleteFetchSessionForCurrentFetch()
        {
            try
            {
                if (FetchDataParam.rigId <= 0 || FetchDataParam.jobNo <= 0 || FetchDataParam.clientId <= 0)
                {
                    return null;
                }

#pragma warning disable CS0618
                SQLiteParameter[] p =
                {
            new SQLiteParameter("@RigId", FetchDataParam.rigId),
            new SQLiteParameter("@JobNo", FetchDataParam.jobNo),
            new SQLiteParameter("@ClientId", FetchDataParam.clientId)
        };
#pragma warning restore CS0618

                DataTable dt = DALSQLite.GetDataTable(@"
                    SELECT *
                    FROM FetchSession
                    WHERE RigId = @RigId
                      AND JobNo = @JobNo
                      AND ClientId = @ClientId
                      AND Status <> 'Completed'
                    ORDER BY SessionId DESC
                    LIMIT 1", p);

                if (dt.Rows.Count <= 0)
                {
                    return null;
                }

                return MapFetchSession(dt.Rows[0]);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null both for an unknown id and when the query throws, so callers cannot tell
        /// those cases apart.
        /// </summary>
        public FetchSessionInfo GetFetchSessionById(int sessionId)
        {
            try
            {
#pragma warning disable CS0618
                SQLiteParameter[] p =
                {
            new SQLiteParameter("@SessionId", sessionId)
        };
#pragma warning restore CS0618

                DataTable dt = DALSQLite.GetDataTable(@"
                    SELECT *
                    FROM FetchSession
                    WHERE SessionId = @SessionId
                    LIMIT 1", p);

                if (dt.Rows.Count <= 0)
                {
                    return null;
                }

                return MapFetchSession(dt.Rows[0]);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces NULL with 0, an empty string or false, and treats an integer flag as true only
        /// when it equals exactly 1. The row must contain every column named here; otherwise the
        /// lookup throws and the calling Get method returns null.
        /// </summary>
        private FetchSessionInfo MapFetchSession(DataRow row)
        {
            FetchSessionInfo session = new FetchSessionInfo();
            session.SessionId = row["SessionId"] == DBNull.Value ? 0 : Convert.ToInt32(row["SessionId"]);
            session.RigId = row["RigId"] == DBNull.Value ? 0 : Convert.ToInt32(row["RigId"]);
            session.JobNo = row["JobNo"] == DBNull.Value ? 0 : Convert.ToInt32(row["JobNo"]);
            session.ClientId = row["ClientId"] == DBNull.Value ? 0 : Convert.ToInt32(row["ClientId"]);
            session.Status = row["Status"] == DBNull.Value ? string.Empty : row["Status"].ToString();
            session.Stage = row["Stage"] == DBNull.Value ? string.Empty : row["Stage"].ToString();
            session.CurrentPage = row["CurrentPage"] == DBNull.Value ? 0 : Convert.ToInt32(row["CurrentPage"]);
            session.TotalPages = row["TotalPages"] == DBNull.Value ? 0 : Convert.ToInt32(row["TotalPages"]);
            session.LastSuccessfulPage = row["LastSuccessfulPage"] == DBNull.Value ? 0 : Convert.ToInt32(row["LastSuccessfulPage"]);
            session.LastError = row["LastError"] == DBNull.Value ? string.Empty : row["LastError"].ToString();
            session.IsImageDownloadStarted = row["IsImageDownloadStarted"] != DBNull.Value && Convert.ToInt32(row["IsImageDownloadStarted"]) == 1;
            session.IsImageDownloadCompleted = row["IsImageDownloadCompleted"] != DBNull.Value && Convert.ToInt32(row["IsImageDownloadCompleted"]) == 1;
            session.StartedOn = row["StartedOn"] == DBNull.Value ? string.Empty : row["StartedOn"].ToString();
            session.UpdatedOn = row["UpdatedOn"] == DBNull.Value ? string.Empty : row["UpdatedOn"].ToString();
            session.CompletedOn = row["CompletedOn"] == DBNull.Value ? string.Empty : row["CompletedOn"].ToString();

            return session;
        }

        /// <summary>
        /// Looks only at the image flags and ignores Status, so a Completed or Failed fetch whose
        /// image download started but never finished can still be found. The newest such session
        /// wins.
        /// </summary>
        public FetchSessionInfo GetLatestPendingImageSessionForCurrentFetch()
        {
            try
            {
                if (FetchDataParam.rigId <= 0 || FetchDataParam.jobNo <= 0 || FetchDataParam.clientId <= 0)
                {
                    return null;
                }

#pragma warning disable CS0618
                SQLiteParameter[] p =
                {
            new SQLiteParameter("@RigId", FetchDataParam.rigId),
            new SQLiteParameter("@JobNo", FetchDataParam.jobNo),
            new SQLiteParameter("@ClientId", FetchDataParam.clientId)
        };
#pragma warning restore CS0618

                DataTable dt = DALSQLite.GetDataTable(@"
                                                        SELECT *
                                                        FROM FetchSession
                                                        WHERE RigId = @RigId
                                                          AND JobNo = @JobNo
                                                          AND ClientId = @ClientId
                                                          AND IsImageDownloadStarted = 1
                                                          AND IsImageDownloadCompleted = 0
                                                        ORDER BY SessionId DESC
                                                        LIMIT 1", p);

                if (dt.Rows.Count <= 0)
                {
                    return null;
                }

                return MapFetchSession(dt.Rows[0]);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike UpdateFetchSession, this always writes both flags and replaces LastError (a blank
        /// value becomes NULL), and it leaves Status, pages and CompletedOn unchanged. Returns the
        /// affected row count, or -1 after logging the error message.
        /// </summary>
        public int UpdateImageDownloadStatus(int sessionId, bool isStarted, bool isCompleted, string lastError = null)
        {
            try
            {
                string nowForDb = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

#pragma warning disable CS0618
                SQLiteParameter[] p =
                {
            new SQLiteParameter("@SessionId", sessionId),
            new SQLiteParameter("@IsImageDownloadStarted", isStarted ? 1 : 0),
            new SQLiteParameter("@IsImageDownloadCompleted", isCompleted ? 1 : 0),
            new SQLiteParameter("@LastError", string.IsNullOrWhiteSpace(lastError) ? (object)DBNull.Value : lastError),
            new SQLiteParameter("@UpdatedOn", nowForDb)
        };
#pragma warning restore CS0618

                return DALSQLite.ExecNonQuery(@"
                                                UPDATE FetchSession
                                                SET
                                                    IsImageDownloadStarted = @IsImageDownloadStarted,
                                                    IsImageDownloadCompleted = @IsImageDownloadCompleted,
                                                    LastError = @LastError,
                                                    UpdatedOn = @UpdatedOn
                                                WHERE SessionId = @SessionId", p);
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "FetchDataDetailsSession.UpdateImageDownloadStatus");
                return -1;
            }
        }
    }
}

/*
 * Moves job data between a remote service and a local SQLite store. Two methods pull active jobs
 * and job inspectors from the service. Two bulk methods upsert such lists into the JobInfo and
 * JobInspector tables, and two methods empty those tables. Each bulk upsert checks item by item
 * whether its key already exists, picks an UPDATE or an INSERT, and writes everything through one
 * command and one transaction on a single connection. Local reads build a job picker list for a
 * rig, and join FetchDataParam with rigs, clients and inspectors into one summary. Most methods
 * catch errors and fall back to -1 or an empty result, but the two deletes let exceptions through.
 */
using IxsaVo.Common;
using IxsaVo.DataModel;
using IxsaVo.enums;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;

namespace IxsaVo.DAL
{
    /// <summary>
    /// Holds no state of its own. Each call either opens and releases its own SQLite connection or
    /// goes through the shared DALSQLite and DOSApi helpers.
    /// </summary>
    public class Jobs
    {
        /// <summary>
        /// Upserts each JobInspector by JobInspectorId. A count query decides between INSERT and
        /// UPDATE, and the statement runs on a shared command inside one transaction that is
        /// committed only after the whole list has been written. Returns the rows affected by the
        /// last statement, 0 for an empty list, or -1 if anything throws; in that case the
        /// uncommitted transaction is discarded when it is disposed.
        /// </summary>
        public int BulkInsertUpdateJobInspectorSqlite(List<JobInspector> jobInspector)
        {
            int iResult = 0;

            using (var dbConnection = Common.Connections.GetSqliteConnection())
            {


                try
                {

                    using (var command = new System.Data.SQLite.SQLiteCommand(dbConnection))
                    {
                        using (var transaction = dbConnection.BeginTransaction())
                        {


                            // Counting rather than selecting the row always yields exactly one
                            // result row, so IsExists is 0 or the number of rows holding that id.
                            var existsQueryString = "SELECT count(*) As IsExists From JobInspector where JobInspectorId = @JobInspectorId";

                            string queryString = null;

                            foreach (var item in jobInspector)
                            {
                                var dt = new DataTable();
                                System.Data.SQLite.SQLiteCommand sqliteCommand = new System.Data.SQLite.SQLiteCommand(existsQueryString, dbConnection);
                                sqliteCommand.Parameters.AddWithValue("@JobInspectorId", item.JobInspectorId);

                                System.Data.SQLite.SQLiteDataAdapter dataAdapter = new System.Data.SQLite.SQLiteDataAdapter(sqliteCommand);
                                dataAdapter.Fill(dt);

                                if (dt.Rows.Count > 0)
                                {
                                    // Example: an id with no stored row gives IsExists 0, so the
                                    // INSERT text is chosen; an id already present gives 1, and
                                    // the UPDATE rewrites its InspectorId and JobNo.
                                    if (!(Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0))
                                    {
                                        queryString =
                                              @"INSERT INTO [JobInspector]
                                                        (JobInspectorId  ,[InspectorId] ,[JobNo])
                                                        VALUES(@JobInspectorId  ,@InspectorId  ,@JobNo)";
                                    }
                                    else
                                    {
                                        queryString =
                                       @"Update  [JobInspector]
                                                            SET
                                                            [InspectorId] = @InspectorId ,[JobNo]   = @JobNo
                                                      WHERE  JobInspectorId =  @JobInspectorId";
                                    }
                                }



                                // All three values are bound for both statements. The INSERT uses
                                // all of them, and the UPDATE uses the id in its WHERE clause.
                                var insertParams = new List<System.Data.SQLite.SQLiteParameter>();

                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@JobInspectorId", item.JobInspectorId));
                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@InspectorId", item.InspectorId));
                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@JobNo", item.JobNo));

                                var parameters = insertParams.ToArray();

                                command.CommandText = queryString;

                                if (parameters == null || parameters.Length == 0)
                                {
                                    iResult = command.ExecuteNonQuery();
                                }
                                else
                                {
                                    command.Parameters.AddRange(parameters);
                                    // iResult is overwritten on each pass, so after the loop it
                                    // holds the count for the final item only; three items that
                                    // each touch one row return 1, not 3.
                                    iResult = command.ExecuteNonQuery();
                                }

                            }


                            // Commit is reached only if every item ran without throwing. One
                            // failing item sends control to the catch, and nothing from this call
                            // is kept.
                            transaction.Commit();
                        }

                    }
                }

                catch (Exception ex)
                {
                    var message = ex.Message;
                    Common.CommonMethods.LogError(ex.Message, "Jobs.BulkInsert()", false);
                    // -1 marks failure to callers, distinct from the 0 an empty list returns.
                    iResult = -1;
                }

                finally
                {
                    // Runs after success and failure alike, and clears all pooled SQLite
                    // connections, not only this one.
                    System.Data.SQLite.SQLiteConnection.ClearAllPools();
                }

            }


            return iResult;

        }



        /// <summary>
        /// Same upsert pattern as the inspector method, keyed on JobNo for JobInfo rows. The INSERT
        /// also writes CreatedOn, CreatedBy and SyncId. The UPDATE rewrites only the descriptive,
        /// status and modification fields and leaves the creation columns and SyncId as stored.
        /// Returns the last statement's row count, 0 for an empty list, or -1 on any exception.
        /// </summary>
        public int BulkInsertUpdateJobSqlite(List<JobInfoModel> jobInfos)
        {

            int iResult = 0;


            using (var dbConnection = Common.Connections.GetSqliteConnection())
            {

                try
                {
                    using (var command = new System.Data.SQLite.SQLiteCommand(dbConnection))
                    {
                        using (var transaction = dbConnection.BeginTransaction())
                        {

                            var existsQueryString = "SELECT count(*) As IsExists From JobInfo where JobNo = @JobNo";

                            string queryString = null;

                            foreach (var item in jobInfos)
                            {
                                // Built anew for each item. CreatedOn and CreatedBy are added to
                                // it only when the INSERT text is chosen.
                                var insertParams = new System.Collections.Generic.List<System.Data.SQLite.SQLiteParameter>();

                                var dt = new DataTable();
                                System.Data.SQLite.SQLiteCommand sqliteCommand = new System.Data.SQLite.SQLiteCommand(existsQueryString, dbConnection);
                                sqliteCommand.Parameters.AddWithValue("@JobNo", item.JobNo);

                                System.Data.SQLite.SQLiteDataAdapter dataAdapter = new System.Data.SQLite.SQLiteDataAdapter(sqliteCommand);
                                dataAdapter.Fill(dt);
                                // The existence-check adapter and command are disposed at once,
                                // since a new pair is created for every item.
                                dataAdapter.Dispose();
                                sqliteCommand.Dispose();

                                if (dt.Rows.Count > 0)
                                {
                                    // Example: a JobNo already stored gives IsExists 1 and the
                                    // UPDATE; a JobNo not yet stored gives 0 and the INSERT with
                                    // its extra creation values.
                                    if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                    {
                                        //Update Case with jobno
                                        queryString =
                                           @"UPDATE  JobInfo
                                                            SET
                                                              RigID = @RigID , JobNumber = @JobNumber,
                                                              JobDescription = @JobDescription , InspectionDate = @InspectionDate,
                                                              NextInpsection = @NextInpsection , JobStauts = @JobStauts,
                                                              CurrentStage = @CurrentStage , JobStauts = @JobStauts,
                                                              ModifiedOn = @ModifiedOn , ModifiedBy = @ModifiedBy
                                                          WHERE JobNo  = @JobNo";

                                    }
                                    else
                                    {
                                        //Insert Case with jobno
                                        queryString =
                                     @"INSERT INTO [JobInfo]
                                                              ([JobNo]  ,[RigID]  ,[JobNumber]  ,[JobDescription]  ,[InspectionDate],[NextInpsection] ,[JobStauts]
                                                             ,[CurrentStage]  ,[CreatedOn] ,[ModifiedOn]  ,[CreatedBy]    ,[ModifiedBy] ,[SyncId])

                                                  VALUES(@JobNo ,@RigID ,@JobNumber  ,@JobDescription ,@InspectionDate  ,@NextInpsection  ,@JobStauts
                                                            ,@CurrentStage ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy ,@SyncId)";

                                        // The model's CreatedById fills the CreatedBy column, just
                                        // as ModifiedById fills ModifiedBy below.
                                        insertParams.Add(new System.Data.SQLite.SQLiteParameter("@CreatedOn", item.CreatedOn));
                                        insertParams.Add(new System.Data.SQLite.SQLiteParameter("@CreatedBy", item.CreatedById));

                                    }

                                }


                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@JobNo", item.JobNo));
                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@RigID", item.RigID));
                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@JobNumber", item.JobNumber));
                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@JobDescription", item.JobDescription));
                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@InspectionDate", item.InspectionDate));
                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@NextInpsection", item.NextInpsection));
                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@JobStauts", item.JobStauts));
                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@CurrentStage", item.CurrentStage));

                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@ModifiedBy", item.ModifiedById));
                                // SyncId is bound in both branches, but only the INSERT text
                                // references it.
                                insertParams.Add(new System.Data.SQLite.SQLiteParameter("@SyncId", item.SyncId));

                                var parameters = insertParams.ToArray();
                                command.CommandText = queryString;

                                if (parameters == null || parameters.Length == 0)
                                {
                                    iResult = command.ExecuteNonQuery();
                                }
                                else
                                {
                                    command.Parameters.AddRange(parameters);
                                    iResult = command.ExecuteNonQuery();
                                }

                            }


                            transaction.Commit();
                        }

                    }


                }

                catch (Exception ex)
                {
                    Common.CommonMethods.LogError(ex.Message, "Jobs.BulkInsertUpdateJobSqlite()", false);
                    iResult = -1;
                }

                finally
                {
                    System.Data.SQLite.SQLiteConnection.ClearAllPools();
                }

            }


            return iResult;

        }

        /// <summary>
        /// Removes every row from JobInfo, since no WHERE clause is applied. Exceptions from
        /// DALSQLite are not caught here.
        /// </summary>
        public int DeleteActiveJobsToSqlite()
        {
            SQLiteParameter[] dParams = new SQLiteParameter[0];
            int i = DALSQLite.ExecNonQuery("DELETE FROM JobInfo", dParams);
            return i;
        }

        /// <summary>
        /// Empties the whole JobInspector table with no parameters; errors propagate to the caller.
        /// </summary>
        public int DeleteJobInspectorToSqlite()
        {
            SQLiteParameter[] dParams = new SQLiteParameter[0];
            int i = DALSQLite.ExecNonQuery("DELETE FROM JobInspector", dParams);

            return i;
        }

        /// <summary>
        /// Requests one page of active jobs for a user from the remote service, up to 10000 records
        /// by default. The result is used only when the service reports Success. On failure, a null
        /// response or a swallowed exception, the caller gets a response whose Jobs list is empty
        /// rather than null.
        /// </summary>
        public JobsListResponse GetActiveJobs(string userId, int pagenumber = 1, int maxrecords = 10000)
        {


            int currentstages = Convert.ToInt32(JobStatus.Current.Value);


            JobsListResponse recordsListResponse = new JobsListResponse { Jobs = new List<JobInfoModel>() };

            DataSet ds = new DataSet();
            try
            {

                // The three values go to DOSApi.Execute under these key names, with an empty
                // string as the body argument.
                var parameters = new Dictionary<string, object>()
                {
                   {"userId", userId },   {"pagenumber", pagenumber }, {"maxrecords", maxrecords }
                };

                JobsListResponse _recordsListResponse = Common.DOSApi.Execute<JobsListResponse>(CommonMethods.GET_ACTIVE_JOBS, RestSharp.Method.GET, "", parameters);

                // A null response throws here and lands in the empty catch, leaving the default
                // result in place.
                if (_recordsListResponse.Success)
                {
                    recordsListResponse = _recordsListResponse;
                }



            }
            catch (Exception)
            {
            }


            return recordsListResponse;
        }

        /// <summary>
        /// Fetches the inspectors for a job on a rig from the remote service. Uses the same
        /// fallback as GetActiveJobs: the service result only on Success, otherwise a response with
        /// an empty JobInspList.
        /// </summary>
        public JobInspectorList GetAllJobsInspector(int rigId, int JobNo)
        {

            JobInspectorList recordsListResponse = new JobInspectorList { JobInspList = new List<JobInspector>() };

            DataSet ds = new DataSet();
            try
            {

                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                   {"RigId", rigId },
                   {"JobNo", JobNo }
                    
                };

                JobInspectorList _recordsListResponse = Common.DOSApi.Execute<JobInspectorList>(CommonMethods.GET_JOB_INSPECTORS, RestSharp.Method.GET, "", parameters);

                if (_recordsListResponse.Success)
                {
                    recordsListResponse = _recordsListResponse;
                }


            }
            catch (Exception)
            { }
            return recordsListResponse;
        }

        /// <summary>
        /// Builds a job picker list for one rig from the local JobInfo table. Index 0 always holds
        /// the placeholder Id 0 with Value "job", followed by the rig's jobs ordered by JobNumber.
        /// Example: rows (7, "A-1") and (3, "A-2") give [0 "job", 7 "A-1", 3 "A-2"]. If the query
        /// or a conversion throws, the placeholder and any rows already read are returned.
        /// </summary>
        public List<OptionSet> GetJobOptionSetByRigIdToSqlite(int rigId)
        {
            List<OptionSet> jobsList = new List<OptionSet>();
            OptionSet s = new OptionSet();
            s.Id = 0;
            s.Value = "job";
            jobsList.Insert(0, s);
            try
            {
                var parameters = new[]
               {
                  new  SQLiteParameter("@RigId", rigId)
                };
                DataTable dt = Common.DALSQLite.GetDataTable("Select JobNo,JobNumber from JobInfo where RigId = @RigId  order by JobNumber ", parameters);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // JobNo is converted through its string form; a NULL JobNo becomes an empty
                    // string, which Convert.ToInt32 rejects.
                    OptionSet obj = new OptionSet
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["JobNo"].ToString()),
                        Value = dt.Rows[i]["JobNumber"].ToString()
                    };
                    jobsList.Add(obj);
                }
            }
            catch (Exception)
            { }
            return jobsList;
        }

        /// <summary>
        /// Reads a summary of the selected job. FetchDataParam supplies the rig, job and client
        /// keys, inner joins pull their details, and left joins collect the job's inspector names.
        /// GROUP_CONCAT joins those names with a comma and a space into JobInspectors, which is
        /// NULL when the job has no inspectors.
        /// </summary>
        public JobDataModel GetJobInfo()
        {
            JobDataModel jobObject = new JobDataModel();
            try
            {
                SQLiteParameter[] parms = new SQLiteParameter[0];

                string query = @"SELECT
                                        fdp.RigId,
                                        r.RigName,
                                        r.RigLocation,
                                        j.JobNumber,
                                        j.JobDescription,
                                        j.InspectionDate,
                                        j.NextInpsection,
                                        c.ClientName,
                                        c.ClientAddress,
                                        c.Location,
                                        GROUP_CONCAT(insp.InspectorName, ', ') AS JobInspectors
                                            FROM FetchDataParam fdp
                                            INNER JOIN Rigs r  ON r.RigId = fdp.RigId
                                            INNER JOIN JobInfo j ON j.JobNo = fdp.JobNo
                                            INNER JOIN Clients c ON c.ClientId = fdp.ClientId
                                            LEFT JOIN JobInspector jbi  ON jbi.JobNo = j.JobNo
                                            LEFT JOIN Inspector insp  ON insp.InspectorId = jbi.InspectorId";
                DataTable dt = Common.DALSQLite.GetDataTable(query, parms);

                // An aggregate without GROUP BY makes SQLite return exactly one row even when
                // nothing matches, with the other columns NULL. So this check passes whenever the
                // query itself succeeds.
                if (dt.Rows.Count > 0)
                    jobObject = dt.Rows[0].GetItem<JobDataModel>();
            }
            catch (Exception ex)
            {
                // Errors are shown to the user in a message box rather than logged, and the empty
                // model is returned.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return jobObject;
        }

    }
}

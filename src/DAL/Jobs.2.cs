/*
 * Keeps a local SQLite copy of jobs and their inspector assignments in step with a remote service,
 * and reads that copy back for the user interface. GetActiveJobs and GetAllJobsInspector fetch
 * lists through DOSApi. The two bulk methods write each item as an insert or an update, chosen by
 * a count query on its key, inside one transaction per call. The two delete methods empty the same
 * tables. GetJobOptionSetByRigIdToSqlite and GetJobInfo read only the local tables; GetJobInfo
 * joins JobInfo and JobInspector with FetchDataParam, Rigs, Clients and Inspector. The bulk, fetch
 * and read methods catch exceptions and return -1, an empty list or an empty model instead of
 * throwing.
 */
using IxsaVo.Common;
using IxsaVo.DataModel;
using IxsaVo.Model;

using Newtonsoft.Json;

using RestSharp;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

using System.Windows.Forms;

namespace IxsaVo.DAL
{
    public class Jobs
    {
        /// <summary>
        /// Upserts each JobInspector row by JobInspectorId in a single transaction. It returns the
        /// rows affected by the last statement run (1 when it succeeds on a non-empty list) and 0
        /// for an empty list. If any step throws, it returns -1; the transaction is then disposed
        /// without Commit, so none of the rows are kept.
        /// </summary>
        public int BulkInsertUpdateJobInspectorSqlite(List<JobInspector> jobInspector)
        {
            int result = 0;
            using (var con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con))
                    {
                        // Begun before the loop so that every existence check and write of this
                        // call is committed together at the end.
                        using (SQLiteTransaction transaction = con.BeginTransaction())
                        {
                            // count(*) always returns exactly one row, so the Rows.Count check
                            // below always passes. IsExists is 0 for a new id and 1 or more for
                            // one already stored.
                            string Is_exists_Sql = "SELECT count(*) As IsExists From JobInspector where JobInspectorId = @JobInspectorId";
                            string sql = null;
                            foreach (JobInspector model in jobInspector)
                            {
                                // A separate command and adapter run the existence check for each
                                // item, while the outer command is kept for the write.
                                DataTable dt = new DataTable();
                                SQLiteCommand command1 = new SQLiteCommand(Is_exists_Sql, con);
                                command1.Parameters.AddWithValue("@JobInspectorId", model.JobInspectorId);
                                SQLiteDataAdapter da = new SQLiteDataAdapter(command1);
                                da.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    // Example: for JobInspectorId 7 with no stored row, IsExists
                                    // is 0 and the INSERT is chosen. When the row exists,
                                    // InspectorId and JobNo are overwritten and the id stays.
                                    if (Convert.ToInt32(dt.Rows[0]["IsExists"]) <= 0)
                                    {
                                        sql = @"INSERT INTO [JobInspector]
                                                        (JobInspectorId  ,[InspectorId] ,[JobNo])
                                                        VALUES(@JobInspectorId  ,@InspectorId  ,@JobNo)";
                                    }
                                    else
                                    {
                                        sql = @"Update  [JobInspector]
                                                            SET
                                                            [InspectorId] = @InspectorId ,[JobNo]   = @JobNo
                                                      WHERE  JobInspectorId =  @JobInspectorId";
                                    }
                                }

                                // The same three parameters serve both statements, since the
                                // INSERT and the UPDATE name the same placeholders.
                                List<SQLiteParameter> sqLiteParameters = new List<SQLiteParameter>
                                {
                                   new SQLiteParameter("@JobInspectorId", model.JobInspectorId),
                                   new SQLiteParameter("@InspectorId", model.InspectorId),
                                                            new SQLiteParameter("@JobNo", model.JobNo)
                                 };


                                SQLiteParameter[] parameters = sqLiteParameters.ToArray();


                                command.CommandText = sql;
                                // parameters always holds three entries at this point, so
                                // execution goes through the else branch.
                                if (parameters == null || parameters.Length == 0)
                                {
                                    result = command.ExecuteNonQuery();
                                }
                                else
                                {
                                    command.Parameters.AddRange(parameters);
                                    result = command.ExecuteNonQuery();
                                }
                            }
                            // Reached only after every item has been written; an exception jumps
                            // to the catch with the transaction still uncommitted.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception EX)
                {
                    var message = EX.Message;
                    CommonMethods.LogError(EX.Message, "Jobs.BulkInsert()", false);
                    result = -1;
                }
                finally
                {
                    // Runs whether or not the write succeeded, and clears every pooled SQLite
                    // connection in the process, not only the one used here.
                    SQLiteConnection.ClearAllPools();
                }
            }
            return result;
        }

        /// <summary>
        /// Upserts each JobInfoModel by JobNo in one transaction. The return rules match the
        /// inspector method: the last statement's row count, 0 for an empty list, and -1 on any
        /// exception, with nothing committed on failure and no error logged.
        /// </summary>
        public int BulkInsertUpdateJobSqlite(List<JobInfoModel> jobInfos)
        {
            int result = 0;
            using (var con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con))
                    {
                        using (SQLiteTransaction transaction = con.BeginTransaction())
                        {
                            string Is_exists_Sql = "SELECT count(*) As IsExists From JobInfo where JobNo = @JobNo";
                            string sql = null;
                            foreach (JobInfoModel model in jobInfos)
                            {
                                DataTable dt = new DataTable();
                                SQLiteCommand command1 = new SQLiteCommand(Is_exists_Sql, con);
                                command1.Parameters.AddWithValue("@JobNo", model.JobNo);
                                SQLiteDataAdapter da = new SQLiteDataAdapter(command1);
                                da.Fill(dt);
                                // Built fresh for each job so that the insert-only values of one
                                // item do not carry over to the next.
                                List<SQLiteParameter> sqLiteParameters = new List<SQLiteParameter>();

                                if (dt.Rows.Count > 0)
                                {
                                    // Here a count above zero picks the UPDATE and zero picks the
                                    // INSERT.
                                    if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                    {
                                        // The UPDATE keeps the stored JobNo, CreatedOn, CreatedBy
                                        // and SyncId, and rewrites only the descriptive, status
                                        // and modification columns.
                                        sql = @"UPDATE  JobInfo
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
                                        sql = @"INSERT INTO [JobInfo]
                                                              ([JobNo]  ,[RigID]  ,[JobNumber]  ,[JobDescription]  ,[InspectionDate],[NextInpsection] ,[JobStauts]
                                                             ,[CurrentStage]  ,[CreatedOn] ,[ModifiedOn]  ,[CreatedBy]    ,[ModifiedBy] ,[SyncId])

                                                  VALUES(@JobNo ,@RigID ,@JobNumber  ,@JobDescription ,@InspectionDate  ,@NextInpsection  ,@JobStauts
                                                            ,@CurrentStage ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy ,@SyncId)";
                                        // CreatedOn and CreatedBy are bound only for the INSERT,
                                        // so an existing row keeps its original creation values.
                                        sqLiteParameters.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                        sqLiteParameters.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                    }
                                }
                                // The remaining parameters are bound for both statements; the
                                // model's CreatedById and ModifiedById feed the CreatedBy and
                                // ModifiedBy columns.
                                sqLiteParameters.Add(new SQLiteParameter("@JobNo", model.JobNo));
                                sqLiteParameters.Add(new SQLiteParameter("@RigID", model.RigID));
                                sqLiteParameters.Add(new SQLiteParameter("@JobNumber", model.JobNumber));
                                sqLiteParameters.Add(new SQLiteParameter("@JobDescription", model.JobDescription));
                                sqLiteParameters.Add(new SQLiteParameter("@InspectionDate", model.InspectionDate));
                                sqLiteParameters.Add(new SQLiteParameter("@NextInpsection", model.NextInpsection));
                                sqLiteParameters.Add(new SQLiteParameter("@JobStauts", model.JobStauts));
                                sqLiteParameters.Add(new SQLiteParameter("@CurrentStage", model.CurrentStage));
                                sqLiteParameters.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                sqLiteParameters.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                                sqLiteParameters.Add(new SQLiteParameter("@SyncId", model.SyncId));


                                SQLiteParameter[] parameters = sqLiteParameters.ToArray();


                                command.CommandText = sql;
                                if (parameters == null || parameters.Length == 0)
                                {
                                    result = command.ExecuteNonQuery();
                                }
                                else
                                {
                                    command.Parameters.AddRange(parameters);
                                    result = command.ExecuteNonQuery();
                                }
                            }
                            // Commits all jobs of the call at once, only after the whole loop has
                            // finished without an exception.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    // The exception is discarded without logging, so callers see only -1.
                    result = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return result;
        }

        /// <summary>
        /// Removes every JobInfo row regardless of rig or status and returns whatever
        /// DALSQLite.ExecNonQuery reports; exceptions are not caught here.
        /// </summary>
        public int DeleteActiveJobsToSqlite()
        {
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
            };

            return DALSQLite.ExecNonQuery("DELETE FROM JobInfo", parameters);
        }
        /// <summary>
        /// Removes every JobInspector row in the same way, with an empty parameter array and no
        /// exception handling.
        /// </summary>
        public int DeleteJobInspectorToSqlite()
        {
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
            };
            return DALSQLite.ExecNonQuery("DELETE FROM JobInspector", parameters);

        }
        /// <summary>
        /// Requests a page of jobs for userId from the remote service. It starts from a response
        /// with an empty Jobs list and replaces it only when the call reports Success. A failed
        /// call, a null result (its Success access throws) or any other exception leaves the empty
        /// model, so the returned value is never null.
        /// </summary>
        public JobsListResponse GetActiveJobs(string userId, int pagenumber = 1, int maxrecords = 10000)
        {
            int statusCode = Convert.ToInt32(enums.JobStatus.Current.Value);
            JobsListResponse model = new JobsListResponse
            {
                Jobs = new List<JobInfoModel>()
            };
            DataSet dayJobs = new DataSet();
            try
            {
                // userId, pagenumber and maxrecords are passed to DOSApi.Execute as named values;
                // unless the caller overrides them, pagenumber is 1 and maxrecords is 10000.
                Dictionary<string, object> _object = new Dictionary<string, object>();
                _object.Add("userId", userId);
                _object.Add("pagenumber", pagenumber);
                _object.Add("maxrecords", maxrecords);

                var jobResults = DOSApi.Execute<JobsListResponse>(CommonMethods.GET_ACTIVE_JOBS,Method.GET, "", _object);



                if (jobResults.Success)
                {
                    model = jobResults;
                }
            }
            catch (Exception)
            {
            }

            return model;

        }
        /// <summary>
        /// Fetches the inspector assignments for one rig and job number from the remote service.
        /// Like GetActiveJobs, it returns a model with an empty JobInspList unless the call reports
        /// Success.
        /// </summary>
        public JobInspectorList GetAllJobsInspector(int rigId, int JobNo)
        {
            JobInspectorList model = new JobInspectorList
            {
                JobInspList = new List<JobInspector>()
            };
            DataSet dayJobs = new DataSet();
            try
            {

                Dictionary<string, object> _object = new Dictionary<string, object>();
                _object.Add("RigId", rigId);
                _object.Add("JobNo", JobNo);

                var jobResults = DOSApi.Execute<JobInspectorList>(CommonMethods.GET_JOB_INSPECTORS,Method.GET, "", _object);
                if (jobResults.Success)
                {
                    model = jobResults;
                }
            }
            catch (Exception)
            {
            }

            return model;

        }

        /// <summary>
        /// Builds the job choices for one rig from the local JobInfo table. The list always starts
        /// with a fixed entry (Id 0, Value "job"), followed by one entry per job sorted by
        /// JobNumber. For example, rows (5, "J-01") and (3, "J-02") give [(0, job), (5, J-01), (3,
        /// J-02)].
        /// </summary>
        public List<OptionSet> GetJobOptionSetByRigIdToSqlite(int rigId)
        {
            List<OptionSet> options = new List<OptionSet>();
            OptionSet opt = new OptionSet();

            opt.Id = 0;
            opt.Value = "job";
            options.Insert(0, opt);
            try
            {

                SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@RigId",rigId)
                };

                DataTable dt = DALSQLite.GetDataTable("Select JobNo,JobNumber from JobInfo where RigId = @RigId  order by JobNumber ", parameters);
                // JobNo goes through ToString before Convert.ToInt32, so a non-numeric or empty
                // value throws. The catch then logs the error and returns the entries added so
                // far, which always include the leading entry.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet opt1 = new OptionSet
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["JobNo"].ToString()),
                        Value = dt.Rows[i]["JobNumber"].ToString()
                    };
                    options.Add(opt1);
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Jobs.GetJobOptionSetByRigIdToSqlite()", false);


            }
            return options;
        }


        /// <summary>
        /// Returns the header details for the current job from the local tables, or an empty
        /// JobDataModel when the query fails.
        /// </summary>
        public JobDataModel GetJobInfo()
        {
            JobDataModel objJob = new JobDataModel();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                };
                // GROUP_CONCAT is used without GROUP BY, so SQLite collapses the result into a
                // single row. The inspector names of all matched rows become one comma-separated
                // JobInspectors string, and the other columns come from one of those rows. The
                // LEFT JOINs keep a job that has no inspectors, whose JobInspectors is then null.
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

                // Only the first row is mapped onto JobDataModel, by CommonMethods.GetItem.
                DataTable dt = DALSQLite.GetDataTable(query, parameters);
                if(dt.Rows.Count>0)
                objJob = CommonMethods.GetItem<JobDataModel>(dt.Rows[0]);

            }
            catch (Exception ex)
            {
                // Errors are shown to the user in a Windows Forms message box rather than logged,
                // and the empty model is returned.
                MessageBox.Show(ex.Message);
            }
            return objJob;
        }
    }
}

/*
 * Keeps the CorrectiveActionStatus table in SQLite and fetches the status list from a REST API.
 * BulkInsertCorrectiveActionStatusSqlite writes a list of models in one transaction,
 * DeleteCorrectiveActionStatusToSqlite empties the table, and GetCorrectiveActionStatus calls the
 * API and returns its response. The class has no fields, so the methods share only the database
 * and the login user id used for null audit fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using IxsaVo.Common;
using IxsaVo.Model;
using Newtonsoft.Json;
using RestSharp;
using System.Linq;

namespace IxsaVo.DAL
{
    public class CorrectiveActionStatus
    {
        /// <summary>
        /// Inserts every model with one reused command inside a single transaction and commits only
        /// after all rows succeed. It returns the affected-row count of the last insert, 0 for an
        /// empty list, and -1 if any insert throws. In the failure case Commit is never reached,
        /// and disposing the uncommitted transaction rolls back the rows already inserted.
        /// </summary>
        public int BulkInsertCorrectiveActionStatusSqlite(List<CorrectiveActionStatusModel> correctiveActionStatuses)
        {
            int result = 0;

            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction trans = conn.BeginTransaction())
                        {
                            string insertOrEditSql = @"INSERT INTO CorrectiveActionStatus
                                                                (Id  ,Name  ,CreatedOn  ,ModifiedOn  ,CreatedBy ,ModifiedBy)
                                                    VALUES(@Id ,@Name  ,@CreatedOn ,@ModifiedOn ,@CreatedBy ,@ModifiedBy)";
                            foreach (CorrectiveActionStatusModel correctiveActionStatusModel in correctiveActionStatuses)
                            {
                                List<SQLiteParameter> sqlparameters = new List<SQLiteParameter>();
                                sqlparameters.Add(new SQLiteParameter("@Id", correctiveActionStatusModel.Id));
                                sqlparameters.Add(new SQLiteParameter("@Name", correctiveActionStatusModel.Name));
                                sqlparameters.Add(new SQLiteParameter("@CreatedOn", correctiveActionStatusModel.CreatedOn));
                                sqlparameters.Add(new SQLiteParameter("@ModifiedOn", correctiveActionStatusModel.ModifiedOn));
                                // A null CreatedBy or ModifiedBy is replaced by the logged-in
                                // user's id, so inserted rows carry an author even when the model
                                // leaves those fields null.
                                sqlparameters.Add(new SQLiteParameter("@CreatedBy", correctiveActionStatusModel.CreatedBy == null ? GetLoginParameter.UserId : correctiveActionStatusModel.CreatedBy));
                                sqlparameters.Add(new SQLiteParameter("@ModifiedBy", correctiveActionStatusModel.ModifiedBy == null ? GetLoginParameter.UserId : correctiveActionStatusModel.ModifiedBy));
                                SQLiteParameter[] parameters = sqlparameters.ToArray();

                                // The same command object is reused for every row. The text is
                                // reset and the previous row's parameters are cleared here.
                                cmd.CommandText = insertOrEditSql;
                                cmd.Parameters.Clear();
                                if (parameters == null || parameters.Length == 0)
                                {
                                    result = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(parameters);
                                    result = cmd.ExecuteNonQuery();
                                }
                            }
                            // Commit runs once, after the loop, so the list is written all or
                            // nothing: a failure on row 3 of 5 discards rows 1 and 2 as well.
                            trans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // -1 marks the failure for the caller; the message is logged and not rethrown.
                    result = -1;
                    CommonMethods.LogError(ex.Message, "CorrectiveActionStatus.BulkInsert()", false);
                }
                finally
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Removes every row of the table with no filter and returns the count reported by
        /// DALSQLite.ExecNonQuery.
        /// </summary>
        public int DeleteCorrectiveActionStatusToSqlite()
        {
            SQLiteParameter[] parameters = new SQLiteParameter[]
            { };
            int affectedRows = DALSQLite.ExecNonQuery("DELETE FROM CorrectiveActionStatus", parameters);

            return affectedRows;
        }

        /// <summary>
        /// Sends maxRecords as a query parameter on a GET to the endpoint named by
        /// GET_CORRECTIVE_ACTION_STATUS. The API response is returned only when it reports Success;
        /// otherwise, or on any exception (including a null response), the caller gets the
        /// prefilled response.
        /// </summary>
        public CorrectiveActionStatusListResponse GetCorrectiveActionStatus(int pageNumber = 1, int maxRecords = 10, int statusId = 0)
        {
            // The response is prefilled with an empty list, so callers can iterate
            // CorrectiveActionStatuses without a null check when the call fails.
            CorrectiveActionStatusListResponse violationModelValue = new CorrectiveActionStatusListResponse()
            {
                CorrectiveActionStatuses = new List<CorrectiveActionStatusModel>()
            };
            DataSet dataSet = new DataSet();
            try
            {
               
                Dictionary<string, object> queryParameters = new Dictionary<string, object> { { "maxRecords", maxRecords } };
                CorrectiveActionStatusListResponse apiResponse = DOSApi.Execute<CorrectiveActionStatusListResponse>(CommonMethods.GET_CORRECTIVE_ACTION_STATUS, Method.GET, "", queryParameters);
                if (apiResponse.Success)
                {
                    violationModelValue = apiResponse;
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "CorrectiveActionStatus.GetCorrectiveActionStatus()", false);
            }

            return violationModelValue;
        }

    }
}

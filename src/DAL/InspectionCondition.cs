/*
 * Keeps a local SQLite table of inspection conditions (an id and a name each) and fetches the same
 * list from a remote API. Fetch returns the API result; a caller can then pass its list to
 * BulkInsertUpdate, which inserts or updates each row in one transaction. GetAll and GetById read
 * the table back. BulkInsertUpdate, GetAll and GetById call CreateTableIfNotExist first, so they
 * work on a fresh database; ClearTable does not. Failures are caught and turned into -1, false, an
 * empty list or a blank model instead of being thrown.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo.DAL
{
    public class InspectionCondition
    {
        /// <summary>
        /// Public and mutable; it is concatenated into every statement here, so changing it
        /// redirects all reads and writes.
        /// </summary>
        public string TABLE_NAME = "InspectionConditions";
        /// <summary>
        /// Used only for the existence check and its parameter name; the INSERT and UPDATE text and
        /// the readers hard-code ConditionId, so changing this alone splits them apart.
        /// </summary>
        public string COL_ID = "ConditionId";
        public string COL_NAME = "ConditionName";


        /// <summary>
        /// Upserts each row by ConditionId and returns the affected count of the last statement
        /// only: 0 for an empty list, -1 after any exception. Nothing is committed unless every row
        /// succeeds, because the transaction is disposed uncommitted when an exception jumps to the
        /// catch.
        /// </summary>
        public int BulkInsertUpdate(List<InspectionConditionModel> list)
        {
            int _res = 0;
            CreateTableIfNotExist();
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction dbTransaction = conn.BeginTransaction())
                        {
                            // count(*) with no GROUP BY always yields exactly one row, so the
                            // Rows.Count check passes and SQL is reassigned on every iteration.
                            string Qry = "SELECT count(*) As IsExists From " + TABLE_NAME + " where " + COL_ID + " = @" + COL_ID;
                            string SQL = null;
                            foreach (var row in list)
                            {
                                DataTable dtIsExists = new DataTable();
                                SQLiteCommand SqCoIsExists = new SQLiteCommand(Qry, conn);
                                SqCoIsExists.Parameters.AddWithValue("@" + COL_ID, row.ConditionId);

                                SQLiteDataAdapter SqDaIsExists = new SQLiteDataAdapter(SqCoIsExists);
                                SqDaIsExists.Fill(dtIsExists);
                                if (dtIsExists.Rows.Count > 0)
                                {
                                    // A count of 0 chooses INSERT; for example, id 7 absent gives
                                    // count 0 and a new row, while id 7 present gives count 1 and
                                    // an UPDATE of its name.
                                    if (Convert.ToInt32(dtIsExists.Rows[0]["IsExists"]) <= 0)
                                    {

                                        SQL = @"INSERT INTO [{0}]
                                                        (ConditionId  ,[ConditionName])
                                                        VALUES(@ConditionId  ,@ConditionName )";
                                    }
                                    else
                                    {

                                        SQL = @"Update  [{0}]
                                                            SET
                                                            [ConditionName] = @ConditionName 
                                                      WHERE  ConditionId =  @ConditionId";
                                    }
                                }
                                List<SQLiteParameter> lstParams = new List<SQLiteParameter>();

                                lstParams.Add(new SQLiteParameter("@ConditionId", row.ConditionId));
                                lstParams.Add(new SQLiteParameter("@ConditionName", row.ConditionName));
                                SQLiteParameter[] parmsBEX = lstParams.ToArray();

                                // The statements keep a [{0}] placeholder that is filled with
                                // TABLE_NAME here; only the values go through parameters.
                                cmd.CommandText = string.Format(SQL, TABLE_NAME);
                                if (parmsBEX == null || parmsBEX.Length == 0)
                                {
                                    _res = cmd.ExecuteNonQuery();

                                }
                                else
                                {
                                    cmd.Parameters.AddRange(parmsBEX);
                                    _res = cmd.ExecuteNonQuery();
                                }
                            }
                            // Commit happens once after the loop, so a failure on any row discards
                            // the earlier rows' changes as well.
                            dbTransaction.Commit();
                        }

                    }
                }
                catch (Exception ex)
                {
                    string strError = ex.Message;
                    //error logging
                    CommonMethods.LogError(ex.Message, "InspectionCondition.BulkInsertUpdate()", false);
                    // -1 signals failure to callers, distinct from the non-negative row counts
                    // returned on success.
                    _res = -1;
                }
                finally
                {

                }
            }

            return _res;
        }


        /// <summary>
        /// Detects the table by looking up its name in sqlite_master; it returns true when the
        /// table already exists or after it is created, and false if either step throws.
        /// </summary>
        public bool CreateTableIfNotExist()
        {
            try
            {
                using (SQLiteConnection conn = Connections.GetSqliteConnection())
                {
                    SQLiteCommand command = conn.CreateCommand();
                    command.CommandText = @"SELECT name FROM sqlite_master WHERE name='" + TABLE_NAME + "'";
                    var isExistTable = command.ExecuteScalar();
                    if (isExistTable != null && isExistTable.ToString() == TABLE_NAME)
                        return true;
                    command.CommandText = "CREATE TABLE " + TABLE_NAME + "(ConditionId INT, ConditionName VARCHAR(100))";

                    // Returns true once the CREATE TABLE statement has run. Callers
                    // ignore the result and rely on the table existing afterward.
                    command.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception)
            {

                return false;
            }
        }
        /// <summary>
        /// Deletes every row but keeps the table; it returns whatever DALSQLite.ExecNonQuery
        /// reports.
        /// </summary>
        public int ClearTable()
        {
            SQLiteParameter[] parmsBEX = new SQLiteParameter[] { };
            return DALSQLite.ExecNonQuery("DELETE FROM " + TABLE_NAME + "", parmsBEX);
        }
        /// <summary>
        /// Returns the API response only when Success is set; otherwise, or if the call throws, the
        /// caller gets a response with an empty, non-null InspecConditionsList.
        /// </summary>
        public InspectionConditionListResponse Fetch()
        {
            InspectionConditionListResponse apiRspTrnx = new InspectionConditionListResponse();
            apiRspTrnx.InspecConditionsList = new List<InspectionConditionModel>();
            DataSet dsLibLocations = new DataSet();
            try
            {
                InspectionConditionListResponse response = DOSApi.Execute<InspectionConditionListResponse>(CommonMethods.GET_INSPECTION_CONDITIONS, Method.GET, "", null);
                if (response.Success)
                {
                    apiRspTrnx = response;
                }

            }
            catch (Exception)
            {
            }
            return apiRspTrnx;
        }

        /// <summary>
        /// If reading or casting any row throws, the loop stops and the rows added so far are
        /// returned without error.
        /// </summary>
        public List<InspectionConditionModel> GetAll()
        {
            CreateTableIfNotExist();
            List<InspectionConditionModel> list = new List<InspectionConditionModel>();
            try
            {
                DataTable dt = new DataTable();
                dt = DALSQLite.GetDataTable("select * from " + TABLE_NAME, null);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    InspectionConditionModel rowData = new InspectionConditionModel();
                    rowData.ConditionId = (int)dt.Rows[i]["ConditionId"];
                    rowData.ConditionName = dt.Rows[i]["ConditionName"].ToString();
                    list.Add(rowData);
                }
            }
            catch (Exception ex)
            {
                var str = ex.Message;

            }

            return list;
        }
        /// <summary>
        /// Id is an int, so concatenating it yields only digits or a minus sign. If several rows
        /// share the id, the last one read wins; with no match the result is a new model with
        /// ConditionId 0 and a null name, never null.
        /// </summary>
        public InspectionConditionModel GetById(int Id)
        {
            CreateTableIfNotExist();
            InspectionConditionModel model = new InspectionConditionModel();
            try
            {
                DataTable dt = new DataTable();
                dt = DALSQLite.GetDataTable("select * from " + TABLE_NAME + " where ConditionId = " + Id.ToString(), null);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    model = new InspectionConditionModel();
                    model.ConditionId = (int)dt.Rows[i]["ConditionId"];
                    model.ConditionName = dt.Rows[i]["ConditionName"].ToString();

                }
            }
            catch (Exception)
            {
            }
            return model;
        }
    }
}

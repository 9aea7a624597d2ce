/*
 * Keeps a local SQLite Rigs table filled from server data and reads rigs for a chosen client.
 * BulkInsertUpdateRigSqlite upserts a batch by RigID in one transaction. DeleteRigToSqlite empties
 * the table. GetRigOptionSetByClientIdToSqlite builds a picker list from the stored rows, and
 * GetRigs fetches the list from the remote service.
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
    /// <summary>
    /// Stateless data-access class: every method opens its own connection or uses the DALSQLite and
    /// DOSApi helpers.
    /// </summary>
    public class Rigs
    {
        #region SQLite

        /// <summary>
        /// Upserts each rig by RigID in a single transaction, with no local sync flags. Returns the
        /// row count of the last statement, 0 for an empty list, or -1 if anything throws. In that
        /// case Commit is skipped and the whole batch rolls back.
        /// </summary>
        public int BulkInsertUpdateRigSqlite(List<Rig> riglist)
        {
            int retResult = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand insertCommand = new SQLiteCommand(conn))
                    {

                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {

                            #region PreprareQuery
                            string queryString = "SELECT count(*) As IsExists From Rigs where RigID = @RigID";
                            string queryStringInsert = null;
                            #endregion
                            foreach (Rig model in riglist)
                            {
                                List<SQLiteParameter> paraList = new List<SQLiteParameter>();
                                DataTable dataTable = new DataTable();
                                // The existence-check command and its adapter are created and
                                // disposed once for each rig, while the write command is shared by
                                // the whole loop.
                                using (SQLiteCommand existCommand = new SQLiteCommand(queryString, conn))
                                using (SQLiteDataAdapter existAdapter = new SQLiteDataAdapter(existCommand))
                                {
                                    existCommand.Parameters.AddWithValue("@RigID", model.RigID);
                                    existAdapter.Fill(dataTable);
                                }
                                if (dataTable.Rows.Count > 0)
                                {
                                    // A positive count means the rig is already stored, so its
                                    // descriptive fields are overwritten and the creation fields
                                    // are kept.
                                    if (Convert.ToInt32(dataTable.Rows[0]["IsExists"]) > 0)
                                    {
                                        queryStringInsert = @"Update Rigs
                                                            SET
                                                              ClientID = @ClientID , RigName = @RigName ,
                                                              RigLocation = @RigLocation, RigType = @RigType,
                                                              ModifiedOn = @ModifiedOn , ModifiedBy = @ModifiedBy
                                                          WHERE RigID = @RigID";

                                    }
                                    else
                                    {
                                        // Only new rigs receive CreatedOn and CreatedBy, which is
                                        // why those two parameters are added on this path alone.
                                        queryStringInsert = @"INSERT INTO [Rigs]
                                                            ([RigID]  ,[ClientID]   ,[RigName]  ,[RigLocation]
                                                            ,[RigType]  ,[CreatedOn]  ,[ModifiedOn] ,[CreatedBy],[ModifiedBy])
                                                VALUES (@RigID ,@ClientID  ,@RigName   ,@RigLocation
                                                            ,@RigType ,@CreatedOn ,@ModifiedOn ,@CreatedBy,@ModifiedBy)";
                                        paraList.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                        paraList.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                    }
                                }
                                // These seven parameters are bound for both statements. Together
                                // with the creation pair on the insert path, they cover every
                                // placeholder in either query.
                                paraList.Add(new SQLiteParameter("@RigID", model.RigID));
                                paraList.Add(new SQLiteParameter("@ClientID", model.ClientID));
                                paraList.Add(new SQLiteParameter("@RigName", model.RigName));
                                paraList.Add(new SQLiteParameter("@RigLocation", model.RigLocation));
                                paraList.Add(new SQLiteParameter("@RigType", model.RigType));
                                paraList.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                paraList.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));


                                SQLiteParameter[] paramsArray = paraList.ToArray();
                                insertCommand.CommandText = queryStringInsert;
                                if (paramsArray == null || paramsArray.Length == 0)
                                {
                                    retResult = insertCommand.ExecuteNonQuery();
                                }
                                else
                                {

                                    // The shared command's parameters are reset for each rig.
                                    insertCommand.Parameters.Clear();
                                    insertCommand.Parameters.AddRange(paramsArray);
                                    retResult = insertCommand.ExecuteNonQuery();
                                }
                            }
                            // Commit runs once after all rigs are written, so the batch is stored
                            // either in full or not at all.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    String errorMessage = ex.Message;
                    CommonMethods.LogError(errorMessage, "Rigs.BulkInsertUpdateRigSqlite()", false);
                    retResult = -1;
                }
                finally
                {
                    // Runs on success and on failure alike, releasing pooled connections after
                    // each call.
                    SQLiteConnection.ClearAllPools();

                }

            }
            return retResult;
        }
        /// <summary>
        /// Removes every stored rig and returns the helper's result. There is no try block here.
        /// </summary>
        public int DeleteRigToSqlite()
        {
            SQLiteParameter[] paramsArray = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery("DELETE FROM Rigs", paramsArray);
        }

        /// <summary>
        /// Builds a picker list for one client: a placeholder (Id 0, "Rig") comes first, followed
        /// by that client's rigs ordered by name. Any error is swallowed, so the caller always gets
        /// at least the placeholder.
        /// </summary>
        public List<OptionSet> GetRigOptionSetByClientIdToSqlite(int clientid)
        {
            List<OptionSet> options = new List<OptionSet>();
            OptionSet des = new OptionSet();
            des.Id = 0;
            des.Value = "Rig";

            options.Insert(0, des);

            try
            {
                var paramsArray = new SQLiteParameter[] { new SQLiteParameter("@ClientID", clientid) };
                var dataTable = DALSQLite.GetDataTable("Select RigId,RigName from Rigs where ClientID = @ClientID order by RigName", paramsArray);
                int counter = 0;
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    OptionSet option = new OptionSet();
                    // Both branches build the same option. A name already in the list only
                    // increments counter, so rigs with duplicate names are all still added.
                    if (options.Any(a => a.Value == dataTable.Rows[i]["RigName"].ToString()))
                    {
                        counter++;
                        option.Id = Convert.ToInt32(dataTable.Rows[i]["RigId"].ToString());
                        option.Value = dataTable.Rows[i]["RigName"].ToString();
                    }
                    else
                    {
                        option.Id = Convert.ToInt32(dataTable.Rows[i]["RigId"].ToString());
                        option.Value = dataTable.Rows[i]["RigName"].ToString();
                    }
                    options.Add(option);
                }
            }
            catch (Exception)
            {
            }
            return options;
        }

        #endregion

        #region Backup Q.C

        /// <summary>
        /// Fetches rigs from the remote service, sending userId and maxrecords as parameters.
        /// Returns the service response when Success is true, and otherwise a response with an
        /// empty Rigs list.
        /// </summary>
        public RigsListResponse GetRigs(string userId, int pagenumber = 1, int maxrecords = 10, int rigsId = 0)
        {
            RigsListResponse responseLIst = new RigsListResponse() { Rigs = new List<Rig>() };
            DataSet ds = new DataSet();
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "userId", userId },
                    { "maxrecords", maxrecords }
                };

                var response = DOSApi.Execute<RigsListResponse>(CommonMethods.GET_RIGS, RestSharp.Method.GET, "", parameters);
                // If Execute returns null, reading Success throws, and the catch block leaves the
                // empty list in place.
                if (response.Success)
                {
                    responseLIst = response;

                }

            }
            catch (Exception)
            {
            }
            return responseLIst;
        }

        #endregion
    }
}

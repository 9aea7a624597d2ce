/*
 * Keeps the local Rigs table in step with the server and builds rig pick lists per client. GetRigs
 * fetches rigs from the API, and BulkInsertUpdateRigSqlite stores them, updating rows whose RigID
 * already exists and inserting the rest. DeleteRigToSqlite clears the table, and
 * GetRigOptionSetByClientIdToSqlite reads one client's rigs back. Rig rows carry no sync flags, so
 * nothing in this class sends rig changes to the server.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Data.SQLite;


namespace IxsaVo.DAL
{
    public class Rigs
    {

        /// <summary>
        /// Bulk insert rig into Sqlite
        /// </summary>
        /// <param name="riglist">List of Rigs</param>
        /// <returns>number of rows affected</returns>
        public int BulkInsertUpdateRigSqlite(List<Rig> riglist)
        {
            // Upserts every rig in one transaction, checking each RigID first. An existing row
            // gets client, name, location, type and modified fields overwritten, and a missing one
            // is inserted with the created fields as well. The result is the row count of the last
            // statement, or 0 for an empty list. When anything throws, the error is logged, -1 is
            // returned and the uncommitted transaction leaves the table unchanged.
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            var queryCheck = @"SELECT count(*) As IsExists From Rigs where RigID = @RigID";
                            string sql = null;

                            foreach (var rig in riglist)
                            {
                                List<SQLiteParameter> para = new List<SQLiteParameter>();

                                DataTable dataTableCheck = new DataTable();
                                using (SQLiteCommand cmd = new SQLiteCommand(queryCheck, conn))
                                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
                                {
                                    cmd.Parameters.AddWithValue("@RigID", rig.RigID);
                                    // COUNT(*) always yields one row, so every rig goes through
                                    // exactly one of the two statements.
                                    adapter.Fill(dataTableCheck);
                                }
                                if (dataTableCheck.Rows.Count > 0)
                                {
                                    if (Convert.ToInt32(dataTableCheck.Rows[0]["IsExists"]) > 0)
                                    {
                                        sql = @"Update Rigs
                                                            SET
                                                              ClientID = @ClientID , RigName = @RigName ,
                                                              RigLocation = @RigLocation, RigType = @RigType,
                                                              ModifiedOn = @ModifiedOn , ModifiedBy = @ModifiedBy
                                                          WHERE RigID = @RigID";
                                    }
                                    else
                                    {
                                        sql = @"INSERT INTO [Rigs]
                                                            ([RigID]  ,[ClientID]   ,[RigName]  ,[RigLocation]
                                                            ,[RigType]  ,[CreatedOn]  ,[ModifiedOn] ,[CreatedBy],[ModifiedBy])
                                                VALUES (@RigID ,@ClientID  ,@RigName   ,@RigLocation
                                                            ,@RigType ,@CreatedOn ,@ModifiedOn ,@CreatedBy,@ModifiedBy)";

                                        // Created fields are bound only on insert, so an update
                                        // keeps the first CreatedOn and CreatedBy.
                                        para.Add(new SQLiteParameter("@CreatedOn", rig.CreatedOn));
                                        para.Add(new SQLiteParameter("@CreatedBy", rig.CreatedById));
                                    }
                                }

                                // Values are stored as given, without the trimming applied to
                                // RefCode in the reference-code methods.
                                para.Add(new SQLiteParameter("@RigID", rig.RigID));
                                para.Add(new SQLiteParameter("@ClientID", rig.ClientID));
                                para.Add(new SQLiteParameter("@RigName", rig.RigName));
                                para.Add(new SQLiteParameter("@RigLocation", rig.RigLocation));
                                para.Add(new SQLiteParameter("@RigType", rig.RigType));
                                para.Add(new SQLiteParameter("@ModifiedOn", rig.ModifiedOn));
                                para.Add(new SQLiteParameter("@ModifiedBy", rig.ModifiedById));

                                var mypara = para.ToArray();

                                command.CommandText = sql;
                                command.Parameters.Clear();
                                if (mypara == null || mypara.Length == 0)
                                {
                                    result = command.ExecuteNonQuery();
                                }
                                else
                                {
                                    command.Parameters.AddRange(mypara);
                                    result = command.ExecuteNonQuery();
                                }
                            }

                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                    CommonMethods.LogError(msg, "Rigs.BulkInsertUpdateRigSqlite()", false);
                    result = -1;

                }
                finally
                {
                    // Empties the connection pools after every call, whether it succeeded or not.
                    SQLiteConnection.ClearAllPools();
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes all rig into Sqlite
        /// </summary>
        /// <returns>number of rows affected</returns>
        public int DeleteRigToSqlite()
        {

            // Removes every rig of every client and returns the count DALSQLite.ExecNonQuery
            // reports.
            SQLiteParameter[] parameters = new SQLiteParameter[] { };
            int result = DALSQLite.ExecNonQuery("DELETE FROM Rigs", parameters);
            return result;
        }

        /// <summary>
        /// Gets Rig of Option set of Given Client Id from Sqlite
        /// </summary>
        /// <returns>list of rigs itionset of given client_id </returns>
        public List<OptionSet> GetRigOptionSetByClientIdToSqlite(int clientid)
        {

            // Index 0 holds a placeholder with Id 0 and the text "Rig", so the list is never
            // empty; query errors are swallowed and leave just this entry.
            List<OptionSet> optionsetList = new List<OptionSet>();
            OptionSet optionset = new OptionSet();
            optionset.Id = 0;
            optionset.Value = "Rig";
            optionsetList.Insert(0, optionset);
            try
            {

                SQLiteParameter[] parameters = new SQLiteParameter[] {
                   new SQLiteParameter("@ClientID",clientid)
                };

                // ORDER BY RigName uses SQLite's default binary collation, so uppercase names sort
                // before lowercase ones, e.g. "Zeta" before "alpha".
                DataTable dt = DALSQLite.GetDataTable("Select RigId,RigName from Rigs where ClientID = @ClientID order by RigName", parameters);

                int j = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet optionsetitem = new OptionSet();

                    // Both branches build the same item, so rigs sharing a name are all listed. j
                    // only counts how many names matched an earlier entry, the "Rig" placeholder
                    // included.
                    if (optionsetList.Any(a => a.Value == dt.Rows[i]["RigName"].ToString()))
                    {
                        j++;
                        optionsetitem.Id = Convert.ToInt32(dt.Rows[i]["RigId"].ToString());
                        optionsetitem.Value = dt.Rows[i]["RigName"].ToString();
                    }
                    else
                    {
                        optionsetitem.Id = Convert.ToInt32(dt.Rows[i]["RigId"].ToString());
                        optionsetitem.Value = dt.Rows[i]["RigName"].ToString();
                    }

                    optionsetList.Add(optionsetitem);
                }
            }
            catch (Exception exeption)
            {
            }
            return optionsetList;
        }


        /// <summary>
        /// Gets Rigs from Api Json response 
        /// </summary>
        /// <returns> Api Json response for Getting Rig response</returns>
        public RigsListResponse GetRigs(string userId, int pagenumber = 1, int maxrecords = 10, int rigsId = 0)
        {
            // Fetches rigs for a user from the API, sending only userId and maxrecords. The
            // server's response is returned only when Success is true; otherwise, or on any
            // exception, the caller gets an empty Rigs list.
            RigsListResponse result = new RigsListResponse() { Rigs = new List<Rig>() };

            DataSet set = new DataSet();

            try
            {
                Dictionary<String, Object> data_paramters = new Dictionary<string, object>();
                data_paramters.Add("userId", userId);
                data_paramters.Add("maxrecords", maxrecords);

                // A null response makes data.Success throw, and the catch then leaves the empty
                // default result in place.
                RigsListResponse data = DOSApi.Execute<RigsListResponse>(CommonMethods.GET_RIGS, Method.GET, "", data_paramters);

                if (data.Success)
                {
                    result = data;
                }

            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Rigs.GetRigs()", false);
            }


            return result;
        }
    }
}

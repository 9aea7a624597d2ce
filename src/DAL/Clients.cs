/*
 * Mirrors client records between a remote API and a local SQLite Clients table. Rows fetched
 * through DOSApi arrive as a ClientsListResponse whose Clients list has the same ClientModel shape
 * that the upsert method writes. The table those writes fill is what the option-set builder reads
 * back, sorted by name, into drop-down entries. Every method except the delete catches its own
 * failures and returns a -1 count, an empty response or a partial list instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using IxsaVo.Common;
using IxsaVo.Model;
using RestSharp;
using System.Windows;

namespace IxsaVo.DAL
{
    public class Clients
    {
        StringBuilder sb = new StringBuilder();

      

        #region "Sqlite Method"
       

        /// <summary>
        /// Upserts each client: a count query on ClientID decides between UPDATE and INSERT, then
        /// the chosen statement runs with that row's values. Returns the affected-row count of the
        /// last statement run, 0 for an empty list since nothing runs, or -1 if anything throws.
        /// </summary>
        public int BulkInsertUpdateClientSqlite(List<ClientModel> clientlist)
        {
            int iRtn = 0;
            using (SQLiteConnection  oSqliteCon = Connections.GetSqliteConnection())
            {
                try
                {
                   
                    // One shared command runs every upsert. Its parameters are cleared and added
                    // again on each pass, so every row binds its own values.
                    using (SQLiteCommand oSqliteCmd = new SQLiteCommand(oSqliteCon))
                    {
                        // All the writes share this transaction and land together at Commit. An
                        // exception skips Commit, and the using block then disposes the
                        // transaction uncommitted, which rolls back the rows already written in
                        // this batch.
                        using (SQLiteTransaction transaction = oSqliteCon.BeginTransaction())
                        {
                            string sqlCheck = "SELECT count(*) As IsExists From Clients where ClientID = @ClientID";
                            string sqlQuery = null;

                            foreach (var instance in clientlist)
                            {
                                var oSqliteParamsList = new List<SQLiteParameter>();

                                //Check whether client already exist or not
                                DataTable dtCheck = new DataTable();

                              
                                // The existence check gets its own short-lived command on the same
                                // connection and is disposed after filling dtCheck, leaving
                                // oSqliteCmd free for the write.
                                SQLiteCommand  sqliteCmd = new SQLiteCommand(sqlCheck, oSqliteCon);

                                sqliteCmd.Parameters.AddWithValue("@ClientID", instance.ClientID);

                                SQLiteDataAdapter oSqliteAdp = new SQLiteDataAdapter(sqliteCmd);
                                oSqliteAdp.Fill(dtCheck);
                                oSqliteAdp.Dispose();
                                sqliteCmd.Dispose();

                                if (dtCheck.Rows.Count > 0)
                                {
                                    // IsExists is the COUNT for this ClientID, so any value above
                                    // zero means the row is updated and zero means it is inserted.
                                    if (Convert.ToInt32(dtCheck.Rows[0]["IsExists"]) > 0)
                                    {
                                        sqlQuery = @"UPDATE
                                                               Clients
                                                                    SET
                                                                   ClientName =  @ClientName, ClientAddress = @ClientAddress,
                                                                   Location   = @Location, ModifiedOn = @ModifiedOn ,
                                                                   ModifiedBy = @ModifiedBy
                                                      WHERE ClientID = @ClientID";
                                    }
                                    else
                                    {
                                        sqlQuery = @"INSERT INTO [Clients]([ClientID] ,[ClientName]  ,[ClientAddress]
                                                                                        ,[Location],[CreatedOn]  ,[ModifiedOn]  ,[CreatedBy]
                                                                                        ,[ModifiedBy])
                                                                            VALUES(@ClientID ,@ClientName  ,@ClientAddress ,
                                                                                        @Location, @CreatedOn , @ModifiedOn, @CreatedBy
                                                                                      , @ModifiedBy)";
                                        // Only the INSERT names @CreatedOn and @CreatedBy, so they
                                        // are bound only on this branch, and an UPDATE leaves the
                                        // stored creation fields as they are.
                                        oSqliteParamsList.Add(new SQLiteParameter("@CreatedOn", instance.CreatedOn));
                                        oSqliteParamsList.Add(new SQLiteParameter("@CreatedBy", instance.CreatedById));
                                    }
                                }

                                // Both statements use these six parameters, so they are bound for
                                // every row whichever branch was taken.
                                oSqliteParamsList.Add(new SQLiteParameter("@ClientID", instance.ClientID));
                                oSqliteParamsList.Add(new SQLiteParameter("@ClientName", instance.ClientName));
                                oSqliteParamsList.Add(new SQLiteParameter("@ClientAddress", instance.ClientAddress));
                                oSqliteParamsList.Add(new SQLiteParameter("@Location", instance.Location));
                                oSqliteParamsList.Add(new SQLiteParameter("@ModifiedOn", instance.ModifiedOn));
                                oSqliteParamsList.Add(new SQLiteParameter("@ModifiedBy", instance.ModifiedById));

                                SQLiteParameter[] sqliteParamarray = oSqliteParamsList.ToArray();

                                oSqliteCmd.CommandText = sqlQuery;
                                oSqliteCmd.Parameters.Clear();
                                if (sqliteParamarray == null || sqliteParamarray.Length == 0)
                                    iRtn = oSqliteCmd.ExecuteNonQuery();
                                else
                                {
                                    oSqliteCmd.Parameters.AddRange(sqliteParamarray);
                                    iRtn = oSqliteCmd.ExecuteNonQuery();
                                }

                            }

                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The failure is logged and not rethrown, and -1 is what tells the caller it
                    // happened.
                    iRtn = -1;
                    CommonMethods.LogError(ex.Message, "Client.BulkInsert()", false);
                }
                finally
                {
                    
                }

            }

            return iRtn;
        }

       

        /// <summary>
        /// Removes every row from the local Clients table. The statement takes no parameters, so an
        /// empty array is passed.
        /// </summary>
        public int DeleteClientToSqlite()
        {
            SQLiteParameter[] arrays = new SQLiteParameter[0];

            return DALSQLite.ExecNonQuery("Delete From Clients",arrays);
        }

        #endregion

        #region "API Methods"

        /// <summary>
        /// Sends userId and maxRecords as request parameters. The result starts with an empty,
        /// non-null Clients list and is replaced by the API response only when that response
        /// reports Success, so after a failure callers get an empty list rather than null.
        /// </summary>
        public  ClientsListResponse GetClients(string userId,int pageNumber = 1, int maxRecords = 10,int clientId = 0)
        {
            ClientsListResponse clData = new ClientsListResponse()
            {
                Clients = new List<ClientModel>()
            };

            DataSet ds = new DataSet();

            try
            {
               
                Dictionary<string, object> dic = new Dictionary<string, object>();

                dic.Add("userId", userId);
                dic.Add("maxRecords", maxRecords);

                ClientsListResponse objData = DOSApi.Execute<ClientsListResponse>(CommonMethods.GET_CLIENTS, Method.GET, "", dic);   
                if (objData.Success)
                {
                    clData = objData;
                }

                
            }
            catch (Exception ex)
            {
                string sErrMessage = ex.Message;
                CommonMethods.LogError(sErrMessage, "Clients.GetClients()", false);
            }

            return clData;
        }

        #endregion

        #region "Get Option Sets"

        /// <summary>
        /// Builds drop-down entries: a fixed first entry (Id 0, Value "Client"), then one entry per
        /// stored client in ClientName order. A name already in the list gets "_" and a running
        /// count appended. The count is shared across all names, so rows "A","A","B","B" become
        /// "A","A_1","B","B_2". A client named "Client" also counts as a duplicate because it
        /// matches the fixed entry.
        /// </summary>
        public List<OptionSet> GetClientsOptionSetToSqlite()
        {
            List<OptionSet> lstOptSets = new List<OptionSet>();
            OptionSet os = new OptionSet();
            os.Id = 0;
            os.Value = "Client";
            // Inserting System Data at First Index
            lstOptSets.Insert(0, os);

            try
            {
                SQLiteParameter[] oSqliteParams = new SQLiteParameter[] { };

                var dt = DALSQLite.GetDataTable("Select ClientID,ClientName from Clients order by ClientName", oSqliteParams);

                int iCount = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet instance = new OptionSet();
                    if (lstOptSets.Any(a => a.Value == dt.Rows[i]["ClientName"].ToString()))
                    {
                        iCount++;
                        instance.Id = Convert.ToInt32(dt.Rows[i]["ClientID"].ToString());
                        instance.Value = dt.Rows[i]["ClientName"].ToString() + "_" + iCount.ToString();
                    }
                    else
                    {
                        instance.Id = Convert.ToInt32(dt.Rows[i]["ClientID"].ToString());
                        instance.Value = dt.Rows[i]["ClientName"].ToString();
                    }
                    lstOptSets.Add(instance);
                }
            }
            catch (Exception)
            {
            }

            // Errors while reading or converting rows are swallowed, so the list may stop partway,
            // but it always holds at least the fixed first entry.
            return lstOptSets;
        }


        #endregion


    }
}

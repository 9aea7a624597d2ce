/*
 * Stores inspector records in the local SQLite Inspector table and reads them back for a given
 * job. BulkInsertUpdatenspectorSqlite upserts a list, such as the one GetInpectors fetches from
 * the server API, inside one transaction, and DeleteInspectorToSqlite empties the table.
 * GetInspectorId and GetInspectorOptionSetByJobToSqlite only see inspectors linked to the job
 * through the JobInspector table. The methods that catch errors return a fallback value (-1, 0, or
 * an empty or partial list) instead of throwing.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using Microsoft.AspNet.SignalR.Client.Hubs;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using IxsaVo.RequestModel;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace IxsaVo.DAL
{
    class Inspector
    {
        /// <summary>
        /// Upserts each inspector by InspectorId within one transaction on one connection. For each
        /// item a count query chooses between INSERT and UPDATE, so an id already present keeps its
        /// row and takes the new name, qualification, email and signature url. Returns the
        /// affected-row count of the last statement run (normally 1), 0 for an empty list, or -1
        /// after a logged exception; in that case the uncommitted transaction is rolled back on
        /// disposal and no item is kept.
        /// </summary>
        public int BulkInsertUpdatenspectorSqlite(List<InspectorModel> inspectorList)
        {
            int ret = 0;
            using (var conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (var transaction = conn.BeginTransaction())
                        {
                            string existsSqlCmd = "SELECT count(*) As IsExists From Inspector where InspectorId = @InspectorId";
                            string satement = null;
                            // One shared command is reused for every item. Its parameter
                            // collection is cleared before each item's parameters are added.
                            foreach (var item in inspectorList)
                            {
                                // The existence check runs on its own command and adapter, so the
                                // shared cmd holds only the write statement. count(*) always
                                // yields exactly one row, so IsExists is 0 or the number of
                                // matching rows.
                                DataTable dt = new DataTable();
                                using (SQLiteCommand cmdd = new SQLiteCommand(existsSqlCmd, conn))
                                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmdd))
                                {
                                    cmdd.Parameters.AddWithValue("@InspectorId", item.InspectorId);

                                    adapter.Fill(dt);
                                }
                                if (dt.Rows.Count > 0)
                                {
                                    // Zero matches means a new inspector and an insert; any
                                    // positive count updates the existing row in place.
                                    if (Convert.ToInt32(dt.Rows[0]["IsExists"]) <= 0)
                                    {
                                        satement = @"INSERT INTO [Inspector]
                                                        ([InspectorId] ,[InspectorName]  ,[Qualification]
                                                        ,[EmailAddress]  ,[SignatureUrl])
                                                        VALUES(@InspectorId  ,@InspectorName  ,@Qualification
                                                        ,@EmailAddress ,@SignatureUrl)";
                                    }
                                    else
                                    {
                                        satement = @"Update
                                                        Inspector
                                                           SET
                                                        InspectorName = @InspectorName , Qualification = @Qualification,
                                                        EmailAddress =  @EmailAddress ,  SignatureUrl = @SignatureUrl
                                                     WHERE  InspectorId = @InspectorId";
                                    }
                                }

                                List<SQLiteParameter> list = new List<SQLiteParameter>();
                                list.Add(new SQLiteParameter("@InspectorId", item.InspectorId));
                                list.Add(new SQLiteParameter("@InspectorName", item.InspectorName));
                                list.Add(new SQLiteParameter("@Qualification", item.Qualification));
                                list.Add(new SQLiteParameter("@EmailAddress", item.EmailAddress));
                                list.Add(new SQLiteParameter("@SignatureUrl", item.SignatureUrl));

                                SQLiteParameter[] parameters = list.ToArray();
                                cmd.CommandText = satement;
                                cmd.Parameters.Clear();
                                if (parameters == null || parameters.Length == 0)
                                {
                                    ret = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(parameters);
                                    ret = cmd.ExecuteNonQuery();
                                }
                            }
                            // The commit comes only after every item has been written, so an
                            // exception earlier in the loop leaves nothing committed.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "Inspector.BulkInsert()");
                    ret = -1;
                }
                finally
                {
                    // ClearAllPools drops every pooled SQLite connection in the process, not just
                    // this one, and it runs whether the batch succeeded or failed.
                    SQLiteConnection.ClearAllPools();
                }
            }
            return ret;
        }

        /// <summary>
        /// Removes every row from Inspector. The statement takes no parameters, so an empty array
        /// is passed.
        /// </summary>
        public int DeleteInspectorToSqlite()
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] { };
            return DALSQLite.ExecNonQuery("DELETE FROM Inspector", parameters);
        }

        /// <summary>
        /// Fetches the inspector list from the server API through DOSApi, sending the single query
        /// value maxrecords = 1000. A reply whose Success is false, or any exception (which is
        /// logged), leaves the returned object holding an empty inspectorList rather than null.
        /// </summary>
        public InspectorList GetInpectors(int pageNumber = 1, int inspectorId = 0, int maxRecords = 1000,
            string orderBy = "CreatedOn", string sortMethod = "DESC", string searchWord = null)
        {
            var inspectorlist = new InspectorList()
            {
                inspectorList = new List<InspectorModel>()
            };
            DataSet ds = new DataSet();
            try
            {
                var parameter = new Dictionary<string, object>
                {
                    { "maxrecords", 1000 }
                };
                var apiResponse = DOSApi.Execute<InspectorList>(CommonMethods.GET_INSPECTORS, Method.GET, "", parameter);
                if (apiResponse.Success)
                    inspectorlist = apiResponse;
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Inspector.GetInpectors()");
            }

            return inspectorlist;
        }

        /// <summary>
        /// Looks up the id of an inspector assigned to the given job, matching names with case and
        /// spaces ignored, so a stored "Ab Cd" matches the input "abcd". Returns the first match's
        /// InspectorId, or 0 when nothing matches or the query fails; the failure is logged.
        /// </summary>
        public int GetInspectorId(string inspectorName, int jobno)
        {
            int inspectorId = 0;

            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@InspectorName", inspectorName),
                    new SQLiteParameter("@JobNo", jobno)
                };

                DataTable dt = DALSQLite.GetDataTable(@"Select Ins.InspectorId from Inspector Ins
                                                                        inner join JobInspector jpinsp on ins.InspectorId = jpinsp.InspectorId
                                                                        Where  REPLACE(LOWER(InspectorName), ' ', '') = REPLACE(LOWER(@InspectorName), ' ', '') AND JobNo = @JobNo", parameters);
                if (dt.Rows.Count > 0)
                {
                    inspectorId = Convert.ToInt32(dt.Rows[0]["InspectorId"].ToString());
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Inspector.GetInspectorId()");
            }
            return inspectorId;
        }

        /// <summary>
        /// Builds a selection list for one job. Index 0 is always a placeholder with Id 0 and Value
        /// "Inspector", followed by one entry per inspector linked to the job through JobInspector.
        /// Exceptions are caught without logging, so a failure returns the placeholder plus any
        /// entries added before it.
        /// </summary>
        public List<OptionSet> GetInspectorOptionSetByJobToSqlite(int jobno)
        {
            List<OptionSet> optionSetList = new List<OptionSet>();
            OptionSet optionSetItem = new OptionSet();

            optionSetItem.Id = 0;
            optionSetItem.Value = "Inspector";
            optionSetList.Insert(0, optionSetItem);
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@JobNo", jobno),
                };

                DataTable dt = DALSQLite.GetDataTable(@"Select Ins.InspectorId,Ins.InspectorName from Inspector Ins
                                                                                        inner join JobInspector jpinsp on ins.InspectorId = jpinsp.InspectorId
                                                                                        Where JobNo = @JobNo", parameters);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet optionset = new OptionSet()
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["InspectorId"].ToString()),
                        Value = dt.Rows[i]["InspectorName"].ToString()
                    };

                    optionSetList.Add(optionset);
                }
            }
            catch (Exception ex)
            {
            }
            return optionSetList;
        }
    }
}

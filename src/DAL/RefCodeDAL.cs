/*
 * Keeps a local SQLite ReferenceCode table of id and code pairs filled from a remote API and turns
 * it into dropdown options. Fetch empties the table, downloads the list and bulk inserts it in one
 * transaction, and GetOptionSet reads the table back. AddUpdateInspectionResultsSqlite writes a
 * single entry through the shared SQLite helper rather than its own transaction.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data;
using System.Linq;

namespace IxsaVo.DAL
{
    public class RefCodeDAL
    {
        #region Methods

        /// <summary>
        /// Updates the row with the given RefCodeId when the id is above 0. Otherwise it inserts a
        /// row with the supplied RefCodeId, so an id of 0 or below is stored as it is. Returns the
        /// value from GetSaclar converted to int, or -1 after logging an error.
        /// </summary>
        public int AddUpdateInspectionResultsSqlite(RefCodeModel results)
        {
            int retval = 0;
            try
            {


                string query = null;
                List<SQLiteParameter> param = new List<SQLiteParameter>();
                
                if (results.RefCodeId > 0)
                {
                    query = @"UPDATE [ReferenceCode]
                                     SET
                                        RefCode  = @RefCode WHERE RefCodeId = @RefCodeId ";
                }
                else
                {
                    query = @"INSERT INTO [ReferenceCode]
                                    (RefCodeId,RefCode)
                                    VALUES(@RefCodeId,@RefCode); ";
                }
                param.Add(new SQLiteParameter("@RefCodeId", results.RefCodeId));
                param.Add(new SQLiteParameter("@RefCode", results.RefCode));
                ;
                retval = Convert.ToInt32(DALSQLite.GetSaclar(query, param.ToArray()));

            }
            catch (Exception ex)
            {
                retval = -1;
                CommonMethods.LogError(ex.Message, "ReferenceCode.InsertUpdate()", false);
            }

            return retval;
        }

        /// <summary>
        /// Inserts every model in one transaction without checking for existing rows; Fetch empties
        /// the table before calling it. Returns the last insert's count, or -1 after logging an
        /// error, in which case no row is committed.
        /// </summary>
        public int BulkInsertInspectionResultsSqlite(List<RefCodeModel> inspection_Resultslist)
        {
            int retval = 0;
            using (var conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var cmd = new SQLiteCommand(conn))
                    {
                        using (var dbTrans = conn.BeginTransaction())
                        {
                            string query = @"INSERT INTO [ReferenceCode]
                                    (RefCodeId,RefCode)
                                    VALUES(@RefCodeId,@RefCode); ";

                            foreach (RefCodeModel model in inspection_Resultslist)
                            {


                                List<SQLiteParameter> param = new List<SQLiteParameter>();
                                param.Add(new SQLiteParameter("@RefCodeId", model.RefCodeId));
                                param.Add(new SQLiteParameter("@RefCode", model.RefCode));

                                SQLiteParameter[] parms = param.ToArray();
                                cmd.CommandText = query;
                                if (parms == null || parms.Length == 0)
                                {
                                    retval = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(parms);
                                    retval = cmd.ExecuteNonQuery();
                                }
                            }
                            dbTrans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "ReferenceCode.BulkInsert()", false);
                    retval = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return retval;
        }

        public int ClearTable()
        {
            SQLiteParameter[] targetCounts = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery("DELETE FROM ReferenceCode", targetCounts);
        }
        #endregion

        #region Fetch

        public List<RefCodeModel> Fetch( )
        {
          
            // The table is emptied before the request, so an exception or a response without
            // Success leaves it empty.
            ClearTable();
            try
            {

                RefCodeListResponse res = DOSApi.Execute<RefCodeListResponse>(CommonMethods.GET_REFCODE, RestSharp.Method.GET, "", null);
                if (res.Success == true)
                {
                    BulkInsertInspectionResultsSqlite(res.RefCodeList);
                }

                // The list is returned even when Success is false, but in that case it is not
                // stored. A null response throws on Success, and the catch returns null.
                return res.RefCodeList;
            }
            catch (Exception ex)
            {

                string errorMsg = ex.Message;
                CommonMethods.LogError(errorMsg, "ReferenceCode.Fetch()", false);

                return null;
            }
        }

        /// <summary>
        /// Starts with a fixed 'Ref Code' entry with Id 0, then adds every stored code in the order
        /// SQLite returns them, since there is no ORDER BY. An error is logged and the entries read
        /// so far are returned.
        /// </summary>
        public List<OptionSet> GetOptionSet()
        {
            List<OptionSet> data = new List<OptionSet>();
            OptionSet temp = new OptionSet();
            temp.Id = 0;
            temp.Value = "Ref Code";
            data.Insert(0, temp);
            try
            {
                SQLiteParameter[] targetCounts = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable("Select refcodeid,refcode from ReferenceCode ", targetCounts);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet t = new OptionSet { Id = Convert.ToInt32(dt.Rows[i]["refcodeid"].ToString()), Value = dt.Rows[i]["refcode"].ToString() };
                    data.Add(t);
                }

            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "ReferenceCode.GetOptionSet()", false);
            }



            return data;

        }
        #endregion
    }
}

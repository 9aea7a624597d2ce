/*
 * Keeps a local SQLite table of criticality records (id, name, colour code) and reads it back as
 * CriticalityModel objects. BulkInsertUpdate upserts a list inside one transaction: a count query
 * on each id decides between INSERT and UPDATE. ClearTable empties the table. Fetch asks the
 * remote API for the list and never touches the local table. GetAll and GetById map rows back to
 * models. BulkInsertUpdate logs errors and returns -1, while the read methods return an empty
 * list, an empty response or a default model.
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
    public class Criticality
    {
        /// <summary>
        /// Table name concatenated into the SQL text built by ClearTable, GetAll and GetById.
        /// </summary>
        private string TABLE_NAME = "Criticality";


        /// <summary>
        /// Upserts each item in list order. Returns the row count of the last executed statement
        /// (normally 1), 0 for an empty list, or -1 if any step throws. On a throw, Commit is never
        /// reached and the transaction is disposed without it.
        /// </summary>
        public int BulkInsertUpdate(List<CriticalityModel> list)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction tranSectionEntry = conn.BeginTransaction())
                        {
                            // count(*) always yields exactly one row, so IsExists is 0 for a new
                            // id and 1 or more for a stored one.
                            string strAlreadyExist = "SELECT count(*) As IsExists From Criticality where CriticalityId = @CriticalityId";
                            string strQuery = null;

                            foreach (var pValue in list)
                            {

                                DataTable dt = new DataTable();

                                // The existence check runs on the same connection through its own
                                // command and adapter, which are disposed on every iteration.
                                using (SQLiteCommand sqlComm = new SQLiteCommand(strAlreadyExist, conn))
                                using (SQLiteDataAdapter sqlAdapter = new SQLiteDataAdapter(sqlComm))
                                {
                                    sqlComm.Parameters.AddWithValue("@CriticalityId", pValue.CriticalityId);
                                    sqlAdapter.Fill(dt);
                                }

                                if (dt.Rows.Count > 0)
                                {
                                    // Example: for CriticalityId 3 with no stored row, IsExists is
                                    // 0 and the INSERT is chosen. Once that row exists, the UPDATE
                                    // rewrites only the name and colour code.
                                    if (Convert.ToInt32(dt.Rows[0]["IsExists"]) <= 0)
                                    {
                                        strQuery = @"INSERT INTO [Criticality]
                                                        (CriticalityId  ,[CriticalityName] ,[ColorCode])
                                                        VALUES(@CriticalityId  ,@CriticalityName  ,@ColorCode)";
                                    }
                                    else
                                    {
                                        strQuery = @"Update  [Criticality]
                                                            SET
                                                            [CriticalityName] = @CriticalityName, ColorCode = @ColorCode 
                                                      WHERE  CriticalityId =  @CriticalityId";
                                    }
                                }

                                // All three values are bound whichever statement was chosen,
                                // because the INSERT and the UPDATE use the same parameter names.
                                List<SQLiteParameter> Paralist = new List<SQLiteParameter>();
                                Paralist.Add(new SQLiteParameter("@CriticalityId", pValue.CriticalityId));
                                Paralist.Add(new SQLiteParameter("@CriticalityName", pValue.CriticalityName));
                                Paralist.Add(new SQLiteParameter("@ColorCode", pValue.ColorCode));

                                SQLiteParameter[] p = Paralist.ToArray<SQLiteParameter>();
                                // One shared command is reused for every item; only its text and
                                // parameters change per iteration.
                                cmd.CommandText = strQuery;

                                if (p == null || p.Length == 0)
                                {
                                    result = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(p);
                                    result = cmd.ExecuteNonQuery();
                                }
                            }
                            // Commit runs only after every item has been written, so the whole
                            // list is applied together.
                            tranSectionEntry.Commit();

                        }
                    }
                }
                catch (Exception ex)
                {
                    var ds = ex.Message;
                    CommonMethods.LogError(ex.Message, "Criticality.BulkInsertUpdate()");
                    result = -1;
                }
                finally
                { }
            }
            return result;
        }

        /// <summary>
        /// Deletes every row and returns the affected count from DALSQLite.ExecNonQuery; exceptions
        /// are not caught here.
        /// </summary>
        public int ClearTable()
        {
#pragma warning disable CS0618 // Type or member is obsolete
            SQLiteParameter[] p = { };
#pragma warning restore CS0618 // Type or member is obsolete
            return DALSQLite.ExecNonQuery("DELETE FROM " + TABLE_NAME, p);
        }
        /// <summary>
        /// Calls the remote list endpoint through DOSApi. If the call throws or reports Success
        /// false, the caller gets a fresh response with an empty CriticalityList instead of an
        /// exception.
        /// </summary>
        public CriticalityListResponse Fetch()
        {
            CriticalityListResponse response = new CriticalityListResponse();
            response.CriticalityList = new List<CriticalityModel>();
            DataSet ds = new DataSet();
            try
            {
                CriticalityListResponse serverResponse = DOSApi.Execute<CriticalityListResponse>(CommonMethods.GET_CRITICALITY_LIST, RestSharp.Method.GET, "", null);
                if (serverResponse.Success)
                {
                    response = serverResponse;
                }
            }
            catch (Exception)
            {

            }
            return response;
        }
        public List<CriticalityModel> GetAll()
        {

            List<CriticalityModel> CriticalityList = new List<CriticalityModel>();

            try
            {

                DataTable dtcCriticality = new DataTable();


#pragma warning disable CS0618 // Type or member is obsolete
                dtcCriticality = DALSQLite.GetDataTable("select * from " + TABLE_NAME,null);
#pragma warning restore CS0618 // Type or member is obsolete
                // Each row becomes one model. CriticalityId is unboxed straight to int, so if a
                // row cannot be mapped, the catch returns only the models built before it.
                for (var i = 0; i < dtcCriticality.Rows.Count; i++)
                {
                    CriticalityModel p = new CriticalityModel
                    {
                        CriticalityId = (int)dtcCriticality.Rows[i]["CriticalityId"],
                        CriticalityName = dtcCriticality.Rows[i]["CriticalityName"].ToString(),
                        ColorCode = dtcCriticality.Rows[i]["ColorCode"].ToString()
                    };
                    CriticalityList.Add(p);
                }
            }
            catch (Exception ex)
            {
                var dsr = ex.Message;
            }
            return CriticalityList;
        }

        public CriticalityModel GetById(int Id)
        {

            CriticalityModel crtitical = new CriticalityModel();

            try
            {

                DataTable dtcCriticality = new DataTable();


#pragma warning disable CS0618 // Type or member is obsolete
                // The int id is formatted directly into the WHERE text.
                dtcCriticality = DALSQLite.GetDataTable("select * from " + TABLE_NAME + " where CriticalityId = " + Id.ToString(),null);
#pragma warning restore CS0618 // Type or member is obsolete
                // With no matching row, the default model created above is returned; if several
                // rows match, the last one wins.
                for (var i = 0; i < dtcCriticality.Rows.Count; i++)
                {
                    crtitical = new CriticalityModel
                    {
                        CriticalityId = (int)dtcCriticality.Rows[i]["CriticalityId"],
                        CriticalityName = dtcCriticality.Rows[i]["CriticalityName"].ToString(),
                        ColorCode = dtcCriticality.Rows[i]["ColorCode"].ToString()
                    };
                }
            }
            catch (Exception)
            {

            }
            return crtitical;
        }

    }
}

/*
 * Mirrors organization settings from the remote service into the local OrganizationSetting table
 * and reads them back. Fetch downloads the list, empties the table and upserts each entry through
 * InsertUpdateOrganizationSettingSqlite. That method picks UPDATE or INSERT by OrganizationId
 * inside its own transaction. The readers return the client name, the first logo URL, and a
 * case-insensitive check for an organization name. Most failures are logged or shown and turned
 * into -1, null or an empty result, but ClearTable and IsExists let exceptions through.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxsaVo.DAL
{
    public class OrganizationSettingDAL
    {
        /// <summary>
        /// Upserts a single setting by OrganizationId. A count query picks UPDATE or INSERT, the
        /// same four parameters serve both, and the write commits in one transaction. Returns the
        /// affected row count (1 for a new id), or -1 after logging when anything throws.
        /// </summary>
        public int InsertUpdateOrganizationSettingSqlite(OrganizationSetting model)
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

                            var existsQueryString = "SELECT count(*) As IsExists From OrganizationSetting where OrganizationId = @OrganizationId";

                            string queryString = null;


                            var insertParams = new List<System.Data.SQLite.SQLiteParameter>();

                            var dt = new DataTable();
                            // The check command and adapter sit in using blocks, so both are
                            // disposed before the write runs.
                            using (System.Data.SQLite.SQLiteCommand sqliteCommand = new System.Data.SQLite.SQLiteCommand(existsQueryString, dbConnection))
                            {
                                sqliteCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@OrganizationId", model.OrganizationId));

                                using (System.Data.SQLite.SQLiteDataAdapter dataAdapter = new System.Data.SQLite.SQLiteDataAdapter(sqliteCommand))
                                {
                                    dataAdapter.Fill(dt);
                                }
                            }

                            if (dt.Rows.Count > 0)
                            {
                                // Example: if id 5 is stored, IsExists is 1 and the UPDATE
                                // rewrites the name, logo URL and client name, setting
                                // OrganizationId to its own value; otherwise the row is inserted.
                                if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                {
                                    //Update Case
                                    queryString =
                                              @"Update OrganizationSetting
                                                            SET
                                                              OrganizationId = @OrganizationId , OrganizationName =  @OrganizationName ,
                                                              OrganiztionLogo1URL =  @OrganiztionLogo1URL , ClientName = @ClientName
                                                         WHERE OrganizationId = @OrganizationId";

                                }
                                else
                                {
                                    //Insert Case
                                    queryString =
                                   @"INSERT INTO OrganizationSetting
                                                                        (OrganizationId ,OrganizationName , OrganiztionLogo1URL ,ClientName)
                                                           VALUES (@OrganizationId ,@OrganizationName , @OrganiztionLogo1URL ,@ClientName)";


                                }

                            }


                            insertParams.Add(new System.Data.SQLite.SQLiteParameter("@OrganizationId", model.OrganizationId));
                            insertParams.Add(new System.Data.SQLite.SQLiteParameter("@OrganizationName", model.OrganizationName));
                            insertParams.Add(new System.Data.SQLite.SQLiteParameter("@OrganiztionLogo1URL", model.OrganiztionLogo1URL));
                            insertParams.Add(new System.Data.SQLite.SQLiteParameter("@ClientName", model.ClientName));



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

                            transaction.Commit();

                        }

                    }

                }

                catch (Exception ex)
                {
                    iResult = -1;
                    CommonMethods.LogError(ex.Message, "OrganizationSetting.Insert()", false);
                }

                finally
                {
                    // Clears every pooled SQLite connection, whether or not the write succeeded.
                    System.Data.SQLite.SQLiteConnection.ClearAllPools();

                }

            }


            return iResult;

        }




        /// <summary>
        /// Compares names case-insensitively by upper-casing both the argument and the stored
        /// names, so "acme" matches a stored "Acme". The argument must not be null, because ToUpper
        /// is called on it unchecked, and database errors are not caught. A null scalar gives
        /// false; any positive count gives true.
        /// </summary>
        public bool IsExists(string name)
        {

            var parameterToken = new System.Data.SQLite.SQLiteParameter[1];
            parameterToken[0] = new System.Data.SQLite.SQLiteParameter("@OrganizationName", name.ToUpper());

            object result = Common.DALSQLite.GetSaclar("SELECT count(*) FROM OrganizationSetting WHERE Upper(OrganizationName) = @OrganizationName", parameterToken);
            if (result != null)
                return Convert.ToBoolean(Convert.ToInt32(result));

            return false;
        }


        /// <summary>
        /// Deletes all rows, passing null rather than an empty parameter array to ExecNonQuery;
        /// errors propagate.
        /// </summary>
        public int ClearTable()
        {

            int iResult = Common.DALSQLite.ExecNonQuery("DELETE FROM OrganizationSetting", null);

            return iResult;
        }

        /// <summary>
        /// Returns ClientName from the first row the query yields, or null when the table is empty
        /// or after a logged error. A stored NULL comes back as DBNull, whose ToString gives an
        /// empty string.
        /// </summary>
        public string Get()
        {
            string clientName = null;
            using (var dbConnection = Common.Connections.GetSqliteConnection())
            {
                try
                {
                    string queryString =
                        @"SELECT ClientName FROM OrganizationSetting ";


                    using (var command = new System.Data.SQLite.SQLiteCommand(queryString, dbConnection))
                    {
                        object result = command.ExecuteScalar();
                        if (result != null)
                        {
                            clientName = result.ToString();
                        }

                    }

                }
                catch (Exception ex)
                {

                    CommonMethods.LogError(ex.Message, "OrganizationSetting.Get", false);
                }
                finally
                {
                    // Closes the connection even when the read throws; the using block then
                    // disposes it.
                    dbConnection.Close();
                }

            }
            return clientName;

        }


        /// <summary>
        /// On Success, the local table is emptied and then refilled with every setting in the
        /// response, so it mirrors the server's list. If two entries share an OrganizationId, the
        /// second updates the row the first inserted. Per-item results are not checked, so a
        /// failing item is only logged inside the upsert. Without Success, the table is left as it
        /// was and the returned response has an empty list.
        /// </summary>
        public OrganizationSettingsResponse Fetch()
        {

            OrganizationSettingsResponse os = new OrganizationSettingsResponse { OrganizationSettings = new List<OrganizationSetting>() };

            try
            {
                OrganizationSettingsResponse _org = Common.DOSApi.Execute<OrganizationSettingsResponse>(CommonMethods.GET_ORGANIZATION_SETTING, RestSharp.Method.GET, "", null);

                if (_org.Success)
                {
                    this.ClearTable();
                    os = _org;
                    foreach (var item in os.OrganizationSettings)
                    {
                        this.InsertUpdateOrganizationSettingSqlite(item);
                    }
                }

            }
            catch (Exception ex)
            {
                string message = ex.Message;
                CommonMethods.LogError(message, "OrganizationSetting.Fetch", false);
            }

            return os;

        }

        /// <summary>
        /// Returns the logo URL from the first row, or an empty string when the table is empty, the
        /// value is NULL or the read fails. Errors go to a message box instead of the log.
        /// </summary>
        public string GetOrganizationLogoUrl()
        {
            string logoUrl = "";
            string query = "SELECT OrganiztionLogo1URL FROM OrganizationSetting LIMIT 1"; // Fetching the first logo entry

            try
            {
                using (var dbConnection = Common.Connections.GetSqliteConnection())
                {

                    using (var command = new System.Data.SQLite.SQLiteCommand(query, dbConnection))
                    {
                        object result = command.ExecuteScalar();
                        if (result != null && result != DBNull.Value)
                        {
                            logoUrl = result.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error fetching logo URL: " + ex.Message);
            }

            return logoUrl;
        }
    }
}

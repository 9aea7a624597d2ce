/*
 * Mirrors the organization settings from the remote service into the local OrganizationSetting
 * table and reads single values back. Fetch empties the table, calls the service and, on success,
 * upserts each returned setting through InsertUpdateOrganizationSettingSqlite. Get,
 * GetOrganizationLogoUrl and IsExists then query that local copy. Because the table is cleared
 * before the remote call, a failed fetch leaves it empty.
 */
using IxsaVo.Common;
using IxsaVo.Model;

using RestSharp;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Windows.Controls;

namespace IxsaVo.DAL
{
    public class OrganizationSettingDAL
    {
        /// <summary>
        /// Upserts one setting keyed by OrganizationId inside a transaction. Returns the affected
        /// row count (1 on success), or -1 after logging any exception, in which case nothing is
        /// committed.
        /// </summary>
        public int InsertUpdateOrganizationSettingSqlite(OrganizationSetting model)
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
                            // count(*) yields exactly one row, so the branch below always runs; a
                            // count of zero means the id is new and the INSERT is chosen.
                            string Is_exists_Sql = "SELECT count(*) As IsExists From OrganizationSetting where OrganizationId = @OrganizationId";
                            string sql = null;
                            DataTable dt = new DataTable();
                            List<SQLiteParameter> sqLiteParameters = new List<SQLiteParameter>();

                            SQLiteCommand command1 = new SQLiteCommand(Is_exists_Sql, con);
                            command1.Parameters.Add(new SQLiteParameter("@OrganizationId", model.OrganizationId));
                            SQLiteDataAdapter da = new SQLiteDataAdapter(command1);
                            da.Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                {
                                    // The UPDATE also assigns OrganizationId the same value it
                                    // matches on, so the key stays unchanged.
                                    sql = @"Update OrganizationSetting
                                                            SET
                                                              OrganizationId = @OrganizationId , OrganizationName =  @OrganizationName ,
                                                              OrganiztionLogo1URL =  @OrganiztionLogo1URL , ClientName = @ClientName
                                                         WHERE OrganizationId = @OrganizationId";
                                }
                                else
                                {
                                    sql = @"INSERT INTO OrganizationSetting
                                                                        (OrganizationId ,OrganizationName , OrganiztionLogo1URL ,ClientName)
                                                           VALUES (@OrganizationId ,@OrganizationName , @OrganiztionLogo1URL ,@ClientName)";
                                }
                            }


                            // These four parameters match the placeholders of both statements.
                            sqLiteParameters.Add(new SQLiteParameter("@OrganizationId", model.OrganizationId));
                            sqLiteParameters.Add(new SQLiteParameter("@OrganizationName", model.OrganizationName));
                            sqLiteParameters.Add(new SQLiteParameter("@OrganiztionLogo1URL", model.OrganiztionLogo1URL));
                            sqLiteParameters.Add(new SQLiteParameter("@ClientName", model.ClientName));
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
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception EX)
                {
                    result = -1;
                    CommonMethods.LogError(EX.Message, "OrganizationSetting.Insert()", false);
                }
                finally
                {
                    // Clears every pooled SQLite connection in the process, whether or not the
                    // write succeeded.
                    SQLiteConnection.ClearAllPools();
                }
            }
            return result;
        }

        /// <summary>
        /// Compares names case-insensitively by upper-casing both the argument and the stored
        /// OrganizationName, so "abc" matches a stored "ABC". A null name throws before the query
        /// runs. Any non-zero count converts to true.
        /// </summary>
        public bool IsExists(string name)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@OrganizationName",name.ToUpper())
            };

            var result = DALSQLite.GetSaclar("SELECT count(*) FROM OrganizationSetting WHERE Upper(OrganizationName) = @OrganizationName", parameters);
            if (result != null)
                return Convert.ToBoolean(Convert.ToInt32(result));
            return false;
        }

        /// <summary>
        /// Deletes every settings row, passing null instead of a parameter array.
        /// </summary>
        public int ClearTable()
        {
            var result = DALSQLite.ExecNonQuery("DELETE FROM OrganizationSetting", null);
            return result;
        }

        /// <summary>
        /// Returns ClientName from the first row ExecuteScalar reads, or null when the table is
        /// empty or an error is logged. A stored NULL comes back as an empty string, because
        /// DBNull.Value.ToString() is empty.
        /// </summary>
        public string Get()
        {
            string name = null;
            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    string selectQuery = @"SELECT ClientName FROM OrganizationSetting ";

                    using (SQLiteCommand command = new SQLiteCommand(selectQuery, connection))
                    {

                        object result = command.ExecuteScalar();

                        if (result != null)
                        {
                            name = result.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "OrganizationSetting.Get", false);
                }
                finally
                {
                    connection.Close();
                }
            }
            return name;

        }

        /// <summary>
        /// Because the table is cleared first, the local rows afterwards are exactly those of this
        /// call's successful response, or none. Returns that response on success and an empty
        /// settings list otherwise.
        /// </summary>
        public OrganizationSettingsResponse Fetch()
        {
            ClearTable();
            OrganizationSettingsResponse settingsResponse = new OrganizationSettingsResponse
            {
                OrganizationSettings = new List<OrganizationSetting>()
            };

            try
            {

                var apiResponse = DOSApi.Execute<OrganizationSettingsResponse>(CommonMethods.GET_ORGANIZATION_SETTING,Method.GET, "", null);
                if (apiResponse.Success)
                {
                    settingsResponse = apiResponse;

                    // Each setting is written in its own transaction; a failure on one is logged
                    // inside InsertUpdateOrganizationSettingSqlite, its -1 is ignored, and the
                    // loop continues with the next setting.
                    foreach (OrganizationSetting organizationSetting in settingsResponse.OrganizationSettings)
                    {
                        InsertUpdateOrganizationSettingSqlite(organizationSetting);
                    }
                }

            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "OrganizationSetting.Fetch", false);
            }
            return settingsResponse;
        }
        /// <summary>
        /// Reads OrganiztionLogo1URL from at most one row. Returns an empty string when there are
        /// no rows or the value is NULL, and shows a WPF message box on error instead of logging.
        /// </summary>
        public string GetOrganizationLogoUrl()
        {
            string logoUrl = "";

            string query = "SELECT OrganiztionLogo1URL FROM OrganizationSetting LIMIT 1";
            try
            {
                using (SQLiteConnection connection = Connections.GetSqliteConnection())
                {
                    using (SQLiteCommand command = new SQLiteCommand(query, connection))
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
                System.Windows.MessageBox.Show("Error fetching logo URL: " + ex.Message);
            }

            return logoUrl;
        }
    }
}

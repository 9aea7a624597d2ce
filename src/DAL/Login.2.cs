/*
 * Handles sign-in. ValidateUser posts the credentials as JSON to the remote login endpoint and
 * returns the SystemUser it sends back. The other methods keep a local session in the SQLite Login
 * table: AddLoginSession stores the user's name, password, Id and Email, IsAvailableLoginSession
 * reads the stored Id back, and LoginClearSession deletes all rows.
 */
using IxsaVo.Common;
using IxsaVo.Model;

using Newtonsoft.Json;

using RestSharp;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace IxsaVo.DAL
{
    public class Login
    {
        /// <summary>
        /// Returns an empty SystemUser, never null, when the call returns null or throws; otherwise
        /// the service's response is returned unchanged.
        /// </summary>
        public SystemUser ValidateUser(LoginModel loginData)
        {
            SystemUser model = new SystemUser();
            try
            {
                var json = JsonConvert.SerializeObject(loginData);

                var result = DOSApi.Execute<SystemUser>(CommonMethods.VALIDATE_LOGIN,Method.POST, json, null);

                if (result != null)
                    model = result;
            }
            catch (Exception)
            {
                return model;
            }
            return model;
        }

        /// <summary>
        /// Appends one Login row without removing earlier ones. Returns the ExecNonQuery result, or
        /// -1 if anything throws.
        /// </summary>
        public int AddLoginSession(SystemUser systemUser)
        {

            try
            {
                List<SQLiteParameter> sqLiteParameters = new List<SQLiteParameter>
                                {
                                   new SQLiteParameter("@UserName", systemUser.UserName),
                                   new SQLiteParameter("@Password", systemUser.Password),
                                   new SQLiteParameter("@Id", systemUser.Id),
                                   new SQLiteParameter("@Email", systemUser.Email),

                            };
                int result = DALSQLite.ExecNonQuery(@"INSERT INTO Login
                                                                ([UserName],[Password],[Id],[Email])
                                                    VALUES(@UserName, @Password, @Id, @Email)", sqLiteParameters.ToArray());
                return result;

            }
            catch (Exception)
            {

                return -1;
            }
        }

        /// <summary>
        /// Despite the local variable's name, returns the Id column of the first Login row as a
        /// string, or null when the table is empty or the query fails.
        /// </summary>
        public string IsAvailableLoginSession()
        {
            string userName = null;
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                };

                DataTable dt = DALSQLite.GetDataTable("select Id from Login", parameters);
                if (dt.Rows.Count > 0)
                {
                    userName = dt.Rows[0]["Id"].ToString();
                }
            }
            catch (Exception)
            {
            }
            return userName;
        }

        /// <summary>
        /// Deletes every Login row; exceptions are not caught here.
        /// </summary>
        public int LoginClearSession()
        {
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
            };
            int result = DALSQLite.ExecNonQuery("Delete from Login", parameters);
            return result;
        }
    }
}

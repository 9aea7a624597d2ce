/*
 * Keeps the signed-in user in a local SQLite Login table and checks credentials against the remote
 * service. ValidateUser posts the login data as JSON and returns the service's SystemUser.
 * AddLoginSession stores a user as a row, IsAvailableLoginSession reads it back and sets the
 * shared FetchDataParam.inspectorId, and LoginClearSession deletes every stored session.
 * IsAvailableLoginSession finds a user only after AddLoginSession has written one.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxsaVo.DAL
{
    public class Login
    {

        /// <summary>
        /// Writes one row with the user's name, password, id, email and inspector id. Returns
        /// DALSQLite's result, or -1 on any exception.
        /// </summary>
        public int AddLoginSession(SystemUser model)
        {

            try
            {
                var parameters = new List<System.Data.SQLite.SQLiteParameter>();

                parameters.Add(new System.Data.SQLite.SQLiteParameter("@UserName", model.UserName));
                parameters.Add(new System.Data.SQLite.SQLiteParameter("@Password", model.Password));
                parameters.Add(new System.Data.SQLite.SQLiteParameter("@Id", model.Id));
                parameters.Add(new System.Data.SQLite.SQLiteParameter("@Email", model.Email));
                parameters.Add(new System.Data.SQLite.SQLiteParameter("@InspectorId", model.InspectorId));

                int result = DALSQLite.ExecNonQuery(
                    @"INSERT INTO Login
                                                                ([UserName],[Password],[Id],[Email],[InspectorId])
                                                    VALUES(@UserName, @Password, @Id, @Email,@InspectorId)", parameters.ToArray());

                return result;

            }
            catch (Exception)
            {
                return -1;
            }

        }

        /// <summary>
        /// Returns the Id of the first Login row as text, or null when the table is empty or the
        /// read fails. It also copies a non-NULL InspectorId into the static
        /// FetchDataParam.inspectorId; a NULL leaves that field unchanged.
        /// </summary>
        public string IsAvailableLoginSession()
        {
            string userId = null;
            try
            {
                var parameters = new System.Data.SQLite.SQLiteParameter[0];

                DataTable dt = DALSQLite.GetDataTable("select Id,InspectorId from Login", parameters);

                if (dt.Rows.Count > 0)
                {
                    userId = dt.Rows[0]["Id"].ToString();
                    if (dt.Rows[0]["InspectorId"] != DBNull.Value)
                        FetchDataParam.inspectorId = Convert.ToInt32(dt.Rows[0]["InspectorId"]);
                }
            }
            catch (Exception)
            {
            }
            return userId;
        }

        /// <summary>
        /// Removes all stored sessions; unlike the other methods here, it does not catch
        /// exceptions.
        /// </summary>
        public int LoginClearSession()
        {
            var parameters = new System.Data.SQLite.SQLiteParameter[0];

            int result = DALSQLite.ExecNonQuery(
                  @"Delete from Login", parameters);

            return result;
        }

        /// <summary>
        /// A null reply and any exception both yield a new empty SystemUser, so callers never get
        /// null; exceptions are also logged.
        /// </summary>
        public SystemUser ValidateUser(LoginModel loginData)
        {
            SystemUser response = new SystemUser();
            try
            {

                string parameters = JsonConvert.SerializeObject(loginData);
                SystemUser user = Common.DOSApi.Execute<SystemUser>(CommonMethods.VALIDATE_LOGIN, RestSharp.Method.POST, parameters, null);

                if (user != null)
                    response = user;

            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Login.ValidateUser()", false);
            }
            return response;


        }

    }
}

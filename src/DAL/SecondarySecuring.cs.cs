/*
 * Stores secondary securing entries in the local SQLite table SecondarySecuring and moves them to
 * and from the server. Rows with Id = 0 are local entries the server has not yet acknowledged.
 * Each carries a SyncId that comes back in the server's results, so UpdateSyncResultSqlite can
 * write the server Id onto the matching row. Server lists come in through
 * GetAllPrimarySecuringForMobile and are written with BulkInsertUpdateSecondarySecuringSqlite. New
 * local entries go through InsertUpdateSecondarySecuringSqlite, are collected by
 * GetUnSyncSecondarySecuring and are posted by Sync, while GetList and
 * GetSecondarySecuringOptionSetToSqlite read only rows with mSSId > 0.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using IxsaVo.RequestModel;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace IxsaVo.DAL
{
    public class SecondarySecuring
    {
		/// <summary>
		/// Writes each entry inside one transaction, choosing insert or update by a name match that
		/// ignores case and surrounding spaces. Returns the row count of the last statement run. It
		/// returns 0 for an empty list or when every name is blank, and -1 when any step throws, in
		/// which case the transaction is never committed.
		/// </summary>
		public int BulkInsertUpdateSecondarySecuringSqlite(List<SecondarySecuringModel> secondarySecuringList)
		{
			int results = 0;
			using (SQLiteConnection conn = Connections.GetSqliteConnection())
			{
				try
				{
					using (SQLiteCommand cmd = new SQLiteCommand(conn))
					{
						using (SQLiteTransaction transaction = conn.BeginTransaction())
						{
							string szTestSQL = "SELECT count(*) As IsExists From SecondarySecuring where UPPER(TRIM(Name)) = UPPER(TRIM(@Name))";

							string szSQL = null;

							foreach (SecondarySecuringModel model in secondarySecuringList)
							{
								// Entries with a null or empty name are skipped, so they are never
								// written.
								if (!string.IsNullOrEmpty(model.Name))
								{
									DataTable timeLineData = new DataTable();
									SQLiteCommand cmdTest = new SQLiteCommand(szTestSQL, conn);

									// A missing SyncId falls back to the entry's Id as text, e.g.
									// Id 17 gives SyncId "17".
									if (string.IsNullOrEmpty(model.SyncId))
										model.SyncId = model.Id.ToString();

									cmdTest.Parameters.AddWithValue("@Name", model.Name);
									using (cmdTest) using (SQLiteDataAdapter daTest = new SQLiteDataAdapter(cmdTest)) daTest.Fill(timeLineData);
									// count(*) always yields one row. A count of 0 means no stored
									// name matches, so the entry is inserted. Otherwise an UPDATE
									// keyed on the entry's Id runs and leaves CreatedOn and
									// CreatedBy as stored.
									if (timeLineData.Rows.Count > 0)
									{
										if (Convert.ToInt32(timeLineData.Rows[0]["IsExists"]) <= 0)
										{
											szSQL = @"INSERT INTO SecondarySecuring
                                                                    (Id ,Name,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId)
                                                         VALUES(@Id ,@Name,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
										}
										else
										{
											szSQL = @"Update
                                                        SecondarySecuring
                                                          SET
                                                            Name = @Name ,  ModifiedOn = @ModifiedOn , SyncId = @SyncId,
                                                           ModifiedBy = @ModifiedBy
                                                        WHERE  Id = @Id";
										}
									}


									List<SQLiteParameter> parameters = new List<SQLiteParameter>();
									parameters.Add(new SQLiteParameter("@Id", model.Id));
									// The name is trimmed before storing, in line with the TRIM
									// applied on both sides of the lookup.
									parameters.Add(new SQLiteParameter("@Name", model.Name.Trim()));
									parameters.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
									parameters.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
									parameters.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
									parameters.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
									parameters.Add(new SQLiteParameter("@SyncId", model.SyncId));


									SQLiteParameter[] prms = parameters.ToArray();
									cmd.CommandText = szSQL;
									if (prms == null || prms.Length == 0)
									{
										results = cmd.ExecuteNonQuery();
									}
									else
									{
										cmd.Parameters.AddRange(prms);
										results = cmd.ExecuteNonQuery();
									}
								}
							}

							transaction.Commit();
						}
					}

				}
				catch (Exception ex)
				{
					string s = ex.Message;
					CommonMethods.LogError(ex.Message, "SecondarySecurings.BulkInsert()", false);

					results = -1;
				}
				finally
				{
					// Runs whether the batch succeeded or failed and drops all pooled SQLite
					// connections.
					SQLiteConnection.ClearAllPools();
				}
			}
			return results;
		}
		/// <summary>
		/// Produces a local key: the highest stored Id plus the number of pending rows (Id = 0)
		/// plus one. For example, a max Id of 40 with 2 pending rows gives 43. Any failure returns
		/// 0.
		/// </summary>
		private int GetNewID()
		{
			try
			{
				int newid = Convert.ToInt32(DALSQLite.GetSaclar("SELECT IFNULL(MAX(Id), 0) AS MaxId FROM SecondarySecuring;", null));
				int queuePatients = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from SecondarySecuring where id = 0", null));
				return newid + queuePatients + 1;
			}
			catch (Exception ex)
			{
				return 0;
			}
		}
		/// <summary>
		/// Saves one locally created entry as a pending row. The generated or given Id becomes the
		/// SyncId and Id is reset to 0, so GetUnSyncSecondarySecuring will pick the row up.
		/// Creator, modifier and both timestamps are set to the current user and local time.
		/// Returns the affected row count, or -1 on failure.
		/// </summary>
		public int InsertUpdateSecondarySecuringSqlite(SecondarySecuringModel model)
		{
			int results = 0;
			if (model.Id == 0)
				model.Id = GetNewID();

			// Example: with a max Id of 40 and no pending rows, a new entry gets SyncId "41" and
			// is stored with Id 0.
			model.SyncId = model.Id.ToString();
			model.Id = 0;
			model.CreatedBy = GetLoginParameter.UserId;
			model.ModifiedBy = GetLoginParameter.UserId;
			model.CreatedOn = DateTime.Now;
			model.ModifiedOn = DateTime.Now;

			using (SQLiteConnection conn = Connections.GetSqliteConnection())
			{
				try
				{
					using (SQLiteCommand cmd = new SQLiteCommand(conn))
					{
						using (SQLiteTransaction transaction = conn.BeginTransaction())
						{
							string szTestSQL = "SELECT count(*) As IsExists From SecondarySecuring where UPPER(Name) = UPPER(@Name)";

							string szSQL = null;
							DataTable timeLineData = new DataTable();
							SQLiteCommand cmdTest = new SQLiteCommand(szTestSQL, conn);

							cmdTest.Parameters.AddWithValue("@Name", model.Name);
							new SQLiteDataAdapter(cmdTest).Fill(timeLineData);
							List<SQLiteParameter> parameters = new List<SQLiteParameter>();
							// A zero count selects an INSERT with Id 0. A non-zero count selects
							// an UPDATE of the name and modified fields, keyed on the
							// upper-cased name.
							if (timeLineData.Rows.Count > 0)
							{
								if (Convert.ToInt32(timeLineData.Rows[0]["IsExists"]) <= 0)
								{
									szSQL = @"INSERT INTO SecondarySecuring
                                                                    (Id ,Name,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId)
                                                         VALUES(@Id ,@Name,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
									parameters.Add(new SQLiteParameter("@Id", model.Id));
								}
								else
								{
									szSQL = @"Update
                                                        SecondarySecuring
                                                          SET
                                                            Name = @Name ,  ModifiedOn = @ModifiedOn ,
                                                           ModifiedBy = @ModifiedBy
                                                        WHERE  UPPER(Name) = UPPER(@Name)";
									parameters.Add(new SQLiteParameter("@mSSId", model.Id));
								}
							}


							parameters.Add(new SQLiteParameter("@Name", model.Name));
							parameters.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
							parameters.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
							parameters.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
							parameters.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
							parameters.Add(new SQLiteParameter("@SyncId", model.SyncId));


							SQLiteParameter[] prms = parameters.ToArray();
							cmd.CommandText = szSQL;
							if (prms == null || prms.Length == 0)
							{
								results = cmd.ExecuteNonQuery();
							}
							else
							{
								cmd.Parameters.AddRange(prms);
								results = cmd.ExecuteNonQuery();
							}

							transaction.Commit();
						}
					}

				}
				catch (Exception ex)
				{
					results = -1;
				}
				finally
				{
					SQLiteConnection.ClearAllPools();
				}
			}
			return results;
		}
		/// <summary>
		/// Matches upper-cased names, so "abc" and "ABC" count as the same entry. A null scalar
		/// counts as not found. A null name throws at ToUpper.
		/// </summary>
		public bool IsExists(string name)
		{
			SQLiteParameter[] parameters = new SQLiteParameter[1];
			parameters[0] = new SQLiteParameter("@Name", name.ToUpper());
			object cnt = DALSQLite.GetSaclar(@"SELECT count(*) FROM SecondarySecuring WHERE Upper(Name) = @Name", parameters);
			if (cnt != null)
				return Convert.ToBoolean(Convert.ToInt32(cnt));
			else
				return false;
		}
		/// <summary>
		/// Removes every row, whether pending or synced, and returns whatever ExecNonQuery reports.
		/// </summary>
		public int DeleteSecondarySecuringToSqlite()
		{
			SQLiteParameter[] para = new SQLiteParameter[0];
			return DALSQLite.ExecNonQuery("DELETE FROM SecondarySecuring", para);
		}
		/// <summary>
		/// Fetches the full list from the server. On an unsuccessful response or any exception, the
		/// caller gets the empty list built above rather than null.
		/// </summary>
		public SecondarySecuringlistResponse GetAllPrimarySecuringForMobile()
		{
			SecondarySecuringlistResponse lstSecondarySecuring = new SecondarySecuringlistResponse { secondarySecuringlist = new List<SecondarySecuringModel>() };
			DataSet dsResult = new DataSet();
			try
			{
				Dictionary<string, object> data = new Dictionary<string, object>();

				SecondarySecuringlistResponse apiresp = DOSApi.Execute<SecondarySecuringlistResponse>(CommonMethods.GET_SECONDARY_SECURINGS, Method.GET, "", data);
				if (apiresp.Success)
				{
					lstSecondarySecuring = apiresp;
				}

			}
			catch (Exception ex)
			{
			}
			return lstSecondarySecuring;
		}

		/// <summary>
		/// Returns rows with mSSId &gt; 0, sorted by upper-cased name. A non-blank filter adds a
		/// substring match, e.g. "bar" becomes the pattern %bar%. Returns null when the query
		/// throws.
		/// </summary>
		public DataTable GetList(string name = "")
		{
			try
			{
				SQLiteParameter[] parameters = new SQLiteParameter[0];
				string szSQL = "Select mSSId,Id,Name from SecondarySecuring where mSSId > 0  order by Upper(Name)";
				if (!string.IsNullOrWhiteSpace(name))
				{
					szSQL = "Select mSSId,Id,Name from SecondarySecuring where mSSId > 0 and Name like @Name  order by Upper(Name)";
					parameters = new SQLiteParameter[] { new SQLiteParameter("@Name", "%" + name + "%") };
				}
				DataTable dt = DALSQLite.GetDataTable(szSQL, parameters);
				return dt;
			}
			catch(Exception ex)
			{ return null; }
		}

		/// <summary>
		/// Builds a pick list whose first item is a placeholder with Id 0 and the label text,
		/// followed by each stored entry keyed by mSSId. If reading fails, the list still holds the
		/// placeholder plus any rows added before the error.
		/// </summary>
		public List<OptionSet> GetSecondarySecuringOptionSetToSqlite()
		{
			List<OptionSet> SecondarySecuringModelList = new List<OptionSet>();
			OptionSet Select = new OptionSet();
			Select.Id = 0;
			Select.Value = "Secondary Securing";
			SecondarySecuringModelList.Insert(0, Select);
			try
			{
				SQLiteParameter[] parameters = new SQLiteParameter[0];
				DataTable dt = DALSQLite.GetDataTable("Select mSSId,Id,Name from SecondarySecuring where mSSId > 0 order by Upper(Name)", parameters);

				for (int i = 0; i < dt.Rows.Count; i++)
				{
					OptionSet disp = new OptionSet
					{
						Id = Convert.ToInt32(dt.Rows[i]["mSSId"].ToString()),
						Value = dt.Rows[i]["Name"].ToString()
					};
					SecondarySecuringModelList.Add(disp);
				}
			}
			catch (Exception ex)
			{
			}
			return SecondarySecuringModelList;
		}

		/// <summary>
		/// Reads every pending row (Id = 0) and maps its columns onto PrimarySecuringRequestModel,
		/// the type that Sync posts. Returns an empty list when nothing is pending or the read
		/// fails, and logs the error in the second case.
		/// </summary>
		public static List<PrimarySecuringRequestModel> GetUnSyncSecondarySecuring()
		{
			List<PrimarySecuringRequestModel> allpendingSecondarySecuringSync = new List<PrimarySecuringRequestModel>();
			try
			{
				System.Data.SQLite.SQLiteParameter[] parameters = new System.Data.SQLite.SQLiteParameter[0];
				System.Data.DataTable dts = DALSQLite.GetDataTable("Select * from SecondarySecuring Where id = 0", parameters);
				if (dts.Rows.Count > 0)
				{
					allpendingSecondarySecuringSync = CommonMethods.ToList<PrimarySecuringRequestModel>(dts);
				}
			}
			catch (Exception ex)
			{
				string s = ex.Message;
				CommonMethods.LogError(ex.Message, "SecondarySecuring.GetUnSyncSecondarySecuring()", false);
			}
			return allpendingSecondarySecuringSync;
		}
		/// <summary>
		/// Writes server Ids onto pending rows in one transaction. Each result without an error
		/// sets Id to EntityId on the row whose SyncId matches and whose Id is still 0, so rows
		/// that were already synced are left alone. Results flagged with an error are skipped.
		/// Returns the row count of the last update, or -1 on failure with nothing committed.
		/// </summary>
		public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
		{
			int results = 0;
			using (SQLiteConnection conn = Connections.GetSqliteConnection())
			{
				try
				{
					using (SQLiteCommand cmd = new SQLiteCommand(conn))
					{
						using (SQLiteTransaction transaction = conn.BeginTransaction())
						{
							foreach (SyncResult sycnResult in sycnResultlist)
							{
								if (!sycnResult.ErrorOccured)
								{
									List<SQLiteParameter> parameters = new List<SQLiteParameter>();
									// Both values are converted to integers; a conversion error
									// jumps to the catch block, so the batch is not committed.
									parameters.Add(new SQLiteParameter("@ID", Convert.ToInt32(sycnResult.EntityId)));
									parameters.Add(new SQLiteParameter("@SyncID", Convert.ToInt32(sycnResult.SyncId)));
									SQLiteParameter[] prms = parameters.ToArray();
									cmd.CommandText = @"
                                                                            Update
                                                                               SecondarySecuring
                                                                              Set
                                                                                Id = @ID
                                                                             where SyncID = @SyncId and Id = 0;";
									if (prms == null || prms.Length == 0)
									{
										results = cmd.ExecuteNonQuery();
										continue;
									}
									else
									{
										cmd.Parameters.AddRange(prms);
										results = cmd.ExecuteNonQuery();
									}
								}
							}
							transaction.Commit();
						}
					}

				}
				catch (Exception ex)
				{
					results = -1;
				}
				finally
				{
					SQLiteConnection.ClearAllPools();
				}
			}
			return results;
		}

		/// <summary>
		/// Posts the pending entries as a JSON object under the key secondarySecuringlist and reads
		/// back a list of SyncResult. Results flagged with an error are saved through
		/// SyncResult.Save, and then the whole list goes to UpdateSyncResultSqlite, which applies
		/// only the successful ones. Returns -1 only when an exception reaches this method,
		/// otherwise 0.
		/// </summary>
		public int Sync(List<IxsaVo.RequestModel.PrimarySecuringRequestModel> list)
		{
			int result = 0;
			try
			{
				Dictionary<string, List<PrimarySecuringRequestModel>> dictRequest = new Dictionary<string, List<PrimarySecuringRequestModel>>();
				dictRequest.Add("secondarySecuringlist", list);
				string serilizedUsers = JsonConvert.SerializeObject(dictRequest);
				// A null response makes the loop below throw; the error is then logged and the
				// method returns -1.
				List<SyncResult> retFailedIds = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_SECONDARY_SECURING, Method.POST, serilizedUsers, null);
				foreach (SyncResult syncres in retFailedIds)
				{
					if (syncres.ErrorOccured)
						syncres.Save();
				}
				UpdateSyncResultSqlite(retFailedIds);
			}
			catch (Exception ex)
			{
				string s = ex.Message;
				CommonMethods.LogError(ex.Message, "PrimarySecuring.Sync()", false);
				result = -1;
			}
			return result;
		}
	}
}

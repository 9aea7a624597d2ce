/*
 * Translates keys between paired id columns in a local SQLite database, one table per method. Each
 * lookup creates its own connection, binds the given id as a parameter, reads at most the first
 * matching row and converts the other column to int. Methods whose names start with Getm return
 * the m-prefixed column for a plain id; the ByPK and bymPK methods go the other way. The class
 * keeps no state, so calls can come in any order. Every method turns a missing row or any
 * exception into a return of 0 and writes the exception message to the console.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Data.SQLite;

namespace IxsaVo.DAL
{
    internal static class CommonDAL
    {
        /// <summary>
        /// Reads mItemTypeID from the ItemType row whose ItemTypeID equals the argument;
        /// GetItemTypeIdByPK below maps back.
        /// </summary>
        public static int GetmItemTypeIdByItemTypeId(int ItemTypeID)
        {
            // The result starts at 0 and is only overwritten when a row is read, so 0 can mean no
            // match, a failed read, or a stored 0. The same pattern holds in every method of this
            // class.
            int zoneId = 0;

            try
            {
                // A fresh connection is built inside using for each call, so it is disposed when
                // the lookup ends, even if the query throws.
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT mItemTypeID FROM ItemType WHERE ItemTypeID = @ItemTypeID";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        // The id is bound as a parameter instead of being pasted into the SQL, so
                        // the query text stays fixed. The placeholder name here must match the one
                        // in the query string exactly.
                        cmd.Parameters.AddWithValue("@ItemTypeID", ItemTypeID);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            // Read is called once, so if several rows share the id only the first
                            // is used. Without ORDER BY, SQLite decides which row that is.
                            if (reader.Read())
                            {
                                // Convert.ToInt32 throws InvalidCastException on a NULL column
                                // (DBNull) and OverflowException on a stored value outside the int
                                // range. Both land in the catch and leave the result at 0.
                                zoneId = Convert.ToInt32(reader["mItemTypeID"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only written to the console and not rethrown, so the caller
                // sees the same 0 as for a missing row.
                Console.WriteLine("An error occurred while retrieving the zone ID by name: " + ex.Message);
            }

            // Example: for a row with ItemTypeID 5 and mItemTypeID 12, passing 5 returns 12;
            // passing 6 with no such row returns 0.
            return zoneId;

        }

        /// <summary>
        /// Reverse of the method above: given an mItemTypeID, it returns the ItemTypeID of the
        /// first matching ItemType row, or 0. Feeding a nonzero result of one method into the other
        /// gets back the starting id when each id appears in just one row.
        /// </summary>
        public static int GetItemTypeIdByPK(int mItemTypeID)
        {
            int zoneId = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT ItemTypeID FROM ItemType WHERE mItemTypeID = @mItemTypeID";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@mItemTypeID", mItemTypeID);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                zoneId = Convert.ToInt32(reader["ItemTypeID"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the zone ID by name: " + ex.Message);
            }

            return zoneId;
        }


        /// <summary>
        /// Reads minspectionpromptID from Item_Inspection_Prompt for a given inspectionpromptID.
        /// GetInsppromptIDByPK below is its reverse.
        /// </summary>
        public static int GetmInsppromptIDBypromptID(int promptID)
        {
            int zoneId = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT minspectionpromptID FROM Item_Inspection_Prompt WHERE inspectionpromptID = @inspectionpromptID";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@inspectionpromptID", promptID);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                zoneId = Convert.ToInt32(reader["minspectionpromptID"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the minspectionpromptID by name: " + ex.Message);
            }

            return zoneId;
        }

        /// <summary>
        /// Maps an mInspectionpromptID back to inspectionpromptID. SQLite compares column names
        /// without regard to case, so mInspectionpromptID here and minspectionpromptID above name
        /// the same column.
        /// </summary>
        public static int GetInsppromptIDByPK(int mpromptID)
        {
            int zoneId = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT inspectionpromptID FROM Item_Inspection_Prompt WHERE mInspectionpromptID = @mpromptID";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@mpromptID", mpromptID);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                zoneId = Convert.ToInt32(reader["inspectionpromptID"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the minspectionpromptID by name: " + ex.Message);
            }

            return zoneId;
        }

        /// <summary>
        /// Gives the mLevelId of the Inspection_Levels row with the given LevelId; GetLevelIdByPK
        /// is its reverse.
        /// </summary>
        public static int GetmLevelIdByLevelId(int LevelId)
        {
            int LevelID = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT mLevelId FROM Inspection_Levels WHERE LevelId = @LevelId";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@LevelId", LevelId);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                LevelID = Convert.ToInt32(reader["mLevelId"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the zone ID by name: " + ex.Message);
            }

            return LevelID;
        }

        /// <summary>
        /// Gives the mStandardID of the Standard row whose StandardID matches; GetStandardIdIDByPK
        /// maps back.
        /// </summary>
        public static int GetmStandardIDByStandardID(int StandardID)
        {
            int zoneId = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT mStandardID FROM Standard WHERE StandardID = @StandardID";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@StandardID", StandardID);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                zoneId = Convert.ToInt32(reader["mStandardID"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the zone ID by name: " + ex.Message);
            }

            return zoneId;
        }

        /// <summary>
        /// Reads from the StandardType table, whose queried columns are also named StandardID and
        /// mStandardID. The column names alone don't set this apart from the Standard lookup above;
        /// only the table name does.
        /// </summary>
        public static int GetmStandardTypeIDByStandardTypeID(int StandardTypeID)
        {
            int zoneId = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT mStandardID FROM StandardType WHERE StandardID = @StandardTypeID";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@StandardTypeID", StandardTypeID);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                zoneId = Convert.ToInt32(reader["mStandardID"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the StandardType by name: " + ex.Message);
            }

            return zoneId;
        }

        /// <summary>
        /// Reverse of the StandardType lookup: it returns StandardID from StandardType for a given
        /// mStandardID. GetStandardIdIDByPK reads the same column names from the Standard table, so
        /// mixing up the two would return an id from the wrong table.
        /// </summary>
        public static int GetStandardTypeIDByPK(int mStandardTypeID)
        {
            int zoneId = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    // The placeholder is spelled differently from the column it is compared with.
                    // It only has to match the name passed to AddWithValue below.
                    string query = "SELECT StandardID FROM StandardType WHERE mStandardID = @mStandardtypeid";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@mStandardtypeid", mStandardTypeID);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                zoneId = Convert.ToInt32(reader["StandardID"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the StandardType by name: " + ex.Message);
            }

            return zoneId;
        }

        /// <summary>
        /// Looks up ZoneID in Inspection_Zones for an mZoneID, giving 0 on no row or on error.
        /// </summary>
        public static int GetZoneIdIDByPK(int mZoneId)
        {
            int zoneId = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT ZoneID FROM Inspection_Zones WHERE mZoneID = @mZoneID";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@mZoneID", mZoneId);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                zoneId = Convert.ToInt32(reader["ZoneID"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the ZoneID by name: " + ex.Message);
            }

            return zoneId;
        }

        /// <summary>
        /// Returns StandardID from the Standard table for an mStandardID, the reverse of
        /// GetmStandardIDByStandardID.
        /// </summary>
        public static int GetStandardIdIDByPK(int mStandardID)
        {
            int ststandardid = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT StandardID FROM Standard WHERE mStandardID = @mStandardID";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@mStandardID", mStandardID);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                ststandardid = Convert.ToInt32(reader["StandardID"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the StandardID by name: " + ex.Message);
            }

            return ststandardid;
        }

        /// <summary>
        /// Looks up AreaId in Inspection_Areas by mAreaId. Returns 0 when nothing matches.
        /// </summary>
        public static int GetAreaIdByPK(int mAreaId)
        {
            int mareaid = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT AreaId FROM Inspection_Areas WHERE mAreaId = @mAreaId";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@mAreaId", mAreaId);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                mareaid = Convert.ToInt32(reader["AreaId"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Besides a missing match, any exception here also ends in a return of 0.
                Console.WriteLine("An error occurred while retrieving the AreaId by name: " + ex.Message);
            }

            return mareaid;
        }

        /// <summary>
        /// Maps an mLevelId back to LevelId in Inspection_Levels, the reverse of
        /// GetmLevelIdByLevelId.
        /// </summary>
        public static int GetLevelIdByPK(int mLevelId)
        {
            int id = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT LevelId FROM Inspection_Levels WHERE mLevelId = @mLevelId";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@mLevelId", mLevelId);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                id = Convert.ToInt32(reader["LevelId"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the mLevelId by name: " + ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Returns the Id column of the PrimarySecuring row with the given mPSId. PrimarySecuring
        /// and SecondarySecuring key on Id, while SafetySecuring keys on SSId, so the securing
        /// lookups read different column names.
        /// </summary>
        public static int GetPSIdByPK(int mPSId)
        {
            int id = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT Id FROM PrimarySecuring WHERE mPSId = @mPSId";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@mPSId", mPSId);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                id = Convert.ToInt32(reader["Id"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the mLevelId by name: " + ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Maps an mSID to the server SSId in SafetySecuring. Returns 0 when there is no match or the
        /// read fails.
        /// </summary>
        public static int GetSIdByPK(int mSID)
        {
            int id = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT SSId FROM SafetySecuring WHERE mSID = @mSID";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@mSID", mSID);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // The SSId column belongs to SafetySecuring, whereas GetSSIdByPK
                                // below queries SecondarySecuring. Choose between these methods by
                                // the table they read, not by the letters in their names.
                                id = Convert.ToInt32(reader["SSId"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the mLevelId by name: " + ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Returns Id from SecondarySecuring for the given mSSId. The mSSId column of this table is
        /// separate from SafetySecuring's mSID.
        /// </summary>
        public static int GetSSIdByPK(int mSSId)
        {
            int id = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "SELECT Id FROM SecondarySecuring WHERE mSSId = @mSSId";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {

                        cmd.Parameters.AddWithValue("@mSSId", mSSId);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                id = Convert.ToInt32(reader["Id"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the mLevelId by name: " + ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Finds the m-prefixed key in one of three securing tables. The first positive argument
        /// picks the table: PSId selects PrimarySecuring, then SCSId selects SecondarySecuring,
        /// then SSId selects SafetySecuring, and later arguments are ignored. Example: (0, 7, 3)
        /// reads mSSId where SecondarySecuring.Id is 7 and never touches SafetySecuring.
        /// </summary>
        public static int GetmPrimeryKeyforSecurings(int PSId, int SCSId, int SSId)
        {
            int id = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "";
                    // Each branch aliases its column as mSPK, so one reader line below serves all
                    // three tables. If no argument is positive, the query text stays empty and the
                    // method returns 0.
                    if (PSId > 0)
                    {
                        query = "SELECT mPSId as mSPK FROM PrimarySecuring WHERE Id = @PSId";
                    }
                    else if (SCSId > 0)
                    {
                        query = "SELECT mSSId as mSPK FROM SecondarySecuring WHERE Id = @SCSId";
                    }
                    else if (SSId > 0)
                    {
                        query = "SELECT mSID as mSPK FROM SafetySecuring WHERE SSId = @SSId";
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {
                        // This chain tests the arguments in the same order as the one that chose
                        // the query. If that order changes, the bound parameter would no longer be
                        // the one the chosen SQL names.
                        if (PSId > 0)
                        {
                            cmd.Parameters.AddWithValue("@PSId", PSId);
                        }
                        else if (SCSId > 0)
                        {
                            cmd.Parameters.AddWithValue("@SCSId", SCSId);
                        }
                        else if (SSId > 0)
                        {
                            cmd.Parameters.AddWithValue("@SSId", SSId);
                        }
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // The alias is read rather than a real column name, because the
                                // real column differs per table.
                                id = Convert.ToInt32(reader["mSPK"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the Securing mKeys-GetmPrimeryKeyforSecurings: " + ex.Message);
            }

            // Returns 0 when all three arguments are 0 or negative, when no row matches, or on any
            // exception.
            return id;
        }

        /// <summary>
        /// Inverse of GetmPrimeryKeyforSecurings: it takes an m-prefixed key and returns the
        /// table's own key, checking mPSId first, then mSCSId, then mSSId. Example: (0, 0, 12)
        /// reads SSId from the SafetySecuring row whose mSID is 12.
        /// </summary>
        public static int GetSecuringKeysbymPK(int mPSId, int mSCSId, int mSSId)
        {
            int id = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
                {
                    string query = "";
                    if (mPSId > 0)
                    {
                        query = "SELECT Id as mSPK FROM PrimarySecuring WHERE mPSId = @mPSId";
                    }
                    else if (mSCSId > 0)
                    {
                        // For SecondarySecuring, the caller's mSCSId is compared with that table's
                        // mSSId column.
                        query = "SELECT Id as mSPK FROM SecondarySecuring WHERE mSSId = @mSCSId";
                    }
                    else if (mSSId > 0)
                    {
                        // For SafetySecuring, the caller's mSSId is compared with mSID, and the
                        // returned column is SSId rather than Id.
                        query = "SELECT SSId as mSPK FROM SafetySecuring WHERE mSID = @mSSId";
                    }

                    // As in the method above, this chain must follow the same order as the query
                    // choice, so that the bound name matches the selected SQL.
                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                    {
                        if (mPSId > 0)
                        {
                            cmd.Parameters.AddWithValue("@mPSId", mPSId);
                        }
                        else if (mSCSId > 0)
                        {
                            cmd.Parameters.AddWithValue("@mSCSId", mSCSId);
                        }
                        else if (mSSId > 0)
                        {
                            cmd.Parameters.AddWithValue("@mSSId", mSSId);
                        }
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                id = Convert.ToInt32(reader["mSPK"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the Securing mKeys-GetmPrimeryKeyforSecurings: " + ex.Message);
            }

            // As with the other lookups, 0 comes back when no argument is positive, when nothing
            // matches, or when an exception occurred.
            return id;
        }
    }
}

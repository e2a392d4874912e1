/*
 * Stores bootprojects and one web visualisation archive in a SQLite file named WTCData.db in the
 * application's base directory. Every public method first calls GetConnection, which creates the
 * file and both tables when missing and hands back a new, unopened connection; the method then
 * opens it, runs one statement, and closes it, so no connection is shared between calls. Any
 * database error is shown to the user in a localized message box instead of being thrown, and the
 * method returns its fallback value. The two small classes at the end are the row shapes read from
 * and written to the tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using System.Windows;
using TelecontrolCore.Data.Language;

namespace TelecontrolCore.Data.SQL
{
    public static class CDBConnector
    {
        #region Connection
        //------------------------------------------------------------------
        /// <summary>
        /// Get a connection to the database
        /// </summary>
        //------------------------------------------------------------------
        private static SQLiteConnection GetConnection()
        {
            try
            {
                // The file name is appended to BaseDirectory directly, so the database sits beside
                // the application.
                string sFileNamePath = Thread.GetDomain().BaseDirectory + @"WTCData.db";

                if (!string.IsNullOrEmpty(sFileNamePath))
                {
                    if (!System.IO.File.Exists(sFileNamePath))
                        SQLiteConnection.CreateFile(sFileNamePath);

                    // This first connection is used only to create missing tables and is closed
                    // again before returning.
                    SQLiteConnection Connection = new SQLiteConnection($"Data Source={sFileNamePath}");
                    Connection.Open();

                    SQLiteCommand Command = Connection.CreateCommand();
                    // TableExists and "IF NOT EXISTS" both guard the creation, so calling this on
                    // every database access leaves existing tables and rows untouched.
                    if (!TableExists("Bootproject", Connection))
                    {
                        // ID is the primary key, which is what REPLACE INTO in Add_ProjectEntry
                        // keys on.
                        Command.CommandText = "CREATE TABLE IF NOT EXISTS Bootproject (ID TEXT, Name TEXT, OrderNum TEXT, Version TEXT, Firmware TEXT, Project BLOB, ProjectCRC BLOB, CONSTRAINT ID PRIMARY KEY (ID));";
                        Command.ExecuteNonQuery();
                    }
                    if (!TableExists("Visu", Connection))
                    {
                        Command.CommandText = "CREATE TABLE IF NOT EXISTS Visu (ID TEXT, Name TEXT, ZIP BLOB, CONSTRAINT ID PRIMARY KEY (ID));";
                        Command.ExecuteNonQuery();
                    }

                    Connection.Close();
                    // The caller gets a fresh connection that is not yet open and must call Open
                    // itself.
                    return new SQLiteConnection($"Data Source={sFileNamePath}");
                }
                else
                    return null;
            }
            catch (Exception)
            {
                // Any failure, such as a file that cannot be created or opened, turns into null,
                // and every caller treats null as "no database" and skips its work.
                return null;
            }
        }
        #endregion

        #region Bootproject
        //------------------------------------------------------------------
        /// <summary>
        /// Return the Project-overview from the database
        /// </summary>
        //------------------------------------------------------------------
        public static List<CSQLBootproject> Get_Overview()
        {
            List<CSQLBootproject> lOverview = new List<CSQLBootproject>();
            SQLiteConnection Connection = GetConnection();

            if (Connection != null)
            {
                try
                {
                    Connection.Open();

                    DataTable dtTable = new DataTable();
                    // Only four columns are read, so ID keeps the new Guid from the class
                    // initializer and both blobs stay null.
                    SQLiteDataAdapter sda = new SQLiteDataAdapter("SELECT OrderNum, Name, Version, Firmware FROM Bootproject", Connection);
                    sda.Fill(dtTable);

                    var result = from r in dtTable.AsEnumerable()
                                   select new CSQLBootproject
                                   {
                                       // Field<string> yields null for a NULL column.
                                       OrderNum = r.Field<string>("OrderNum"),
                                       Name = r.Field<string>("Name"),
                                       Version = r.Field<string>("Version"),
                                       Firmware = r.Field<string>("Firmware")
                                   };

                    Connection.Close();

                    lOverview = result.ToList();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(CLanguageModel.GetText("msgDBError_Get",    //ID in Language-File
                                                            ex.Message,         //{0}
                                                            "",                 //{1}
                                                            "",                 //{2}
                                                            ""),                //{3}
                                    CLanguageModel.GetText("msgError"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                }
            }

            // Without a connection or after an error the list is empty, never null.
            return lOverview;
        }
        //------------------------------------------------------------------
        /// <summary>
        /// Return the last uploaded bootproject to the device from the database
        /// </summary>
        //------------------------------------------------------------------
        public static CSQLBootproject Get_ProjectEntry(string sOrderNum, string sFirmware)
        {
            // Returns null when no connection could be made, an empty CSQLBootproject when an
            // error occurs before the search, and otherwise the search result, which may be null.
            CSQLBootproject cDBEntry = null;
            SQLiteConnection Connection = GetConnection();

            if (Connection != null)
            {
                cDBEntry = new CSQLBootproject();
                try
                {
                    Connection.Open();

                    DataTable dtTable = new DataTable();
                    SQLiteCommand sqlComm = Connection.CreateCommand();
                    sqlComm.CommandText = "SELECT * FROM Bootproject WHERE OrderNum = @sOrderNum;";
                    // A null order number is sent as "", so it matches rows stored with an empty
                    // string and not rows where OrderNum is NULL.
                    sqlComm.Parameters.Add(new SQLiteParameter("@sOrderNum", sOrderNum ?? ""));
                    SQLiteDataAdapter sda = new SQLiteDataAdapter(sqlComm);
                    sda.Fill(dtTable);

                    Connection.Close();

                    var result = from r in dtTable.AsEnumerable()
                                 select new CSQLBootproject
                                 {
                                     ID = r.Field<string>("ID"),
                                     Name = r.Field<string>("Name"),
                                     OrderNum = r.Field<string>("OrderNum"),
                                     Version = r.Field<string>("Version"),
                                     Firmware = r.Field<string>("Firmware"),
                                     Bootproject = r.Field<byte[]>("Project"),
                                     BootprojectCRC = r.Field<byte[]>("ProjectCRC")
                                 };

                    // All rows for the order number are loaded first, and version and firmware are
                    // chosen in memory.
                    List<CSQLBootproject> lDBProjects = result.ToList();

                    // Versions are compared as numbers, so "1.10" ranks above "1.9"; a version that
                    // is no number ranks lowest. When a firmware is given, the newest version of
                    // that firmware is taken.
                    string sMaxVersion = lDBProjects.Where(x => string.IsNullOrEmpty(sFirmware) || x.Firmware == sFirmware)
                                                   .OrderBy(x => Version.TryParse(x.Version, out Version xVersion) ? xVersion : new Version()).LastOrDefault()?.Version;

                    // With no matching rows, sMaxVersion is null and Find returns null as well.
                    if (!string.IsNullOrEmpty(sFirmware))
                        cDBEntry = lDBProjects.Find(x => x.Version == sMaxVersion && x.Firmware == sFirmware);
                    else
                        cDBEntry = lDBProjects.Find(x => x.Version == sMaxVersion);

                }
                catch (Exception e)
                {
                    MessageBox.Show(CLanguageModel.GetText("msgDBError_Get",    //ID in Language-File
                                                            e.Message,          //{0}
                                                            "",                 //{1}
                                                            "",                 //{2}
                                                            ""),                //{3}
                                    CLanguageModel.GetText("msgError"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                }
            }
            return cDBEntry;
        }
        //------------------------------------------------------------------
        /// <summary>
        /// Add an Entry to the database
        /// </summary>
        //------------------------------------------------------------------
        public static bool Add_ProjectEntry(CSQLBootproject cProjectEntry)
        {
            // Turns true only when the statement ran without an exception.
            bool bSuccsess = false;

            SQLiteConnection Connection = GetConnection();

            if (Connection != null)
            {
                try
                {
                    Connection.Open();

                    SQLiteCommand sqlComm = Connection.CreateCommand();

                    // In SQLite REPLACE INTO deletes any row with the same primary key ID and
                    // inserts this one. A CSQLBootproject built with new gets a new Guid, so it
                    // adds a row; only an object that carries a stored ID, as returned by
                    // Get_ProjectEntry, overwrites.
                    sqlComm.CommandText = @"REPLACE INTO Bootproject (ID, Name, OrderNum, Version, Firmware, Project, ProjectCRC) VALUES (@sID, @sName, @sOrderNum, @sVersion, @sFirmware, @aProject, @aProjectCRC);";

                    sqlComm.Parameters.Add(new SQLiteParameter("@sID", cProjectEntry.ID));
                    sqlComm.Parameters.Add(new SQLiteParameter("@sName", cProjectEntry.Name));
                    sqlComm.Parameters.Add(new SQLiteParameter("@sOrderNum", cProjectEntry.OrderNum));
                    sqlComm.Parameters.Add(new SQLiteParameter("@sVersion", cProjectEntry.Version));
                    sqlComm.Parameters.Add(new SQLiteParameter("@sFirmware", cProjectEntry.Firmware));
                    sqlComm.Parameters.Add(new SQLiteParameter("@aProject", cProjectEntry.Bootproject));
                    sqlComm.Parameters.Add(new SQLiteParameter("@aProjectCRC", cProjectEntry.BootprojectCRC));

                    sqlComm.ExecuteNonQuery();

                    Connection.Close();

                    bSuccsess = true;

                }
                catch (Exception e)
                {
                    MessageBox.Show(CLanguageModel.GetText("msgDBError_Add",    //ID in Language-File
                                                            e.Message,          //{0}
                                                            "",                 //{1}
                                                            "",                 //{2}
                                                            ""),                //{3}
                                    CLanguageModel.GetText("msgError"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                }
            }
            return bSuccsess;
        }
        //------------------------------------------------------------------
        /// <summary>
        /// Remove an Entry from the database
        /// </summary>
        //------------------------------------------------------------------
        public static void Remove_ProjectEntry(CSQLBootproject cProjectEntry)
        {
            // Nothing is deleted when no connection could be made, and no result is reported.
            SQLiteConnection Connection = GetConnection();

            if (Connection != null)
            {
                try
                {
                    Connection.Open();
                    SQLiteCommand cmd = Connection.CreateCommand();

                    // Every row with this order number is removed, whatever its ID, version or
                    // firmware.
                    cmd.CommandText = "DELETE FROM Bootproject WHERE OrderNum = @sOrderNum;";
                    // As in Get_ProjectEntry, null becomes "" and matches only rows with an empty
                    // order number.
                    cmd.Parameters.Add(new SQLiteParameter("@sOrderNum", cProjectEntry.OrderNum ?? ""));

                    cmd.ExecuteNonQuery();
                    Connection.Close();

                }
                catch (Exception e)
                {
                    MessageBox.Show(CLanguageModel.GetText("msgDBError_Get",    //ID in Language-File
                                                            e.Message,          //{0}
                                                            "",                 //{1}
                                                            "",                 //{2}
                                                            ""),                //{3}
                                    CLanguageModel.GetText("msgError"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                }
            }
        }
        #endregion

        #region Webvisu
        //------------------------------------------------------------------
        /// <summary>
        /// Return the Webvisu-Entry from the database
        /// </summary>
        //------------------------------------------------------------------
        public static CSQLWebvisu Get_Webvisu()
        {
            // Null without a connection, an empty CSQLWebvisu when an error occurs before the read
            // finishes, and otherwise the first row or null for an empty table.
            CSQLWebvisu cDBEntry = null;
            SQLiteConnection Connection = GetConnection();

            if (Connection != null)
            {
                cDBEntry = new CSQLWebvisu();
                try
                {
                    Connection.Open();

                    DataTable dtTable = new DataTable();
                    // There is no ORDER BY, so with several rows the one taken below follows
                    // SQLite's row order.
                    SQLiteDataAdapter sda = new SQLiteDataAdapter("SELECT * FROM Visu", Connection);
                    sda.Fill(dtTable);
                    Connection.Close();

                    var result = from r in dtTable.AsEnumerable()
                                 select new CSQLWebvisu
                                 {
                                     ID = r.Field<string>("ID"),
                                     Name = r.Field<string>("Name"),
                                     ZIP = r.Field<byte[]>("ZIP")
                                 };

                    List<CSQLWebvisu> lDBEntries = result.ToList();

                    // Only one entry is returned even if Add_Webvisu has stored several under
                    // different IDs.
                    cDBEntry = lDBEntries.FirstOrDefault();

                }
                catch (Exception e)
                {
                    MessageBox.Show(CLanguageModel.GetText("msgDBError_Get",    //ID in Language-File
                                                            e.Message,          //{0}
                                                            "",                 //{1}
                                                            "",                 //{2}
                                                            ""),                //{3}
                                    CLanguageModel.GetText("msgError"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                }
            }
            return cDBEntry;
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Add the Webvisu-Entry to the database
        /// </summary>
        //------------------------------------------------------------------
        public static bool Add_Webvisu(CSQLWebvisu cWebvisu)
        {
            bool bSuccsess = false;
            SQLiteConnection Connection = GetConnection();

            if (Connection != null)
            {
                try
                {
                    Connection.Open();

                    SQLiteCommand sqlComm = Connection.CreateCommand();

                    // Replacement is by ID, so the stored entry is overwritten only when the
                    // object passed in has the ID read by Get_Webvisu; a new CSQLWebvisu adds
                    // another row.
                    sqlComm.CommandText = @"REPLACE INTO Visu (ID, Name, ZIP) VALUES (@sID, @sName, @aZIP);";

                    sqlComm.Parameters.Add(new SQLiteParameter("@sID", cWebvisu.ID));
                    sqlComm.Parameters.Add(new SQLiteParameter("@sName", cWebvisu.Name));
                    sqlComm.Parameters.Add(new SQLiteParameter("@aZIP", cWebvisu.ZIP));

                    sqlComm.ExecuteNonQuery();

                    Connection.Close();

                    bSuccsess = true;
                }
                catch (Exception e)
                {
                    MessageBox.Show(CLanguageModel.GetText("msgDBError_Add",    //ID in Language-File
                                                            e.Message,          //{0}
                                                            "",                 //{1}
                                                            "",                 //{2}
                                                            ""),                //{3}
                                    CLanguageModel.GetText("msgError"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                }
            }
            return bSuccsess;
        }
        #endregion

        #region Help
        //------------------------------------------------------------------
        /// <summary>
        /// Checks if a Table exsist
        /// </summary>
        //------------------------------------------------------------------
        private static bool TableExists(string tableName, SQLiteConnection connection)
        {
            SQLiteCommand command = connection.CreateCommand();

            // sqlite_master lists every schema object; filtering on type keeps indexes or views of
            // the same name from counting.
            command.CommandText = "SELECT * FROM sqlite_master WHERE type = 'table' AND name = @name";

            command.Parameters.Add("@name", DbType.String).Value = tableName;

            // ExecuteScalar returns null when the query finds no row, so any non-null value means
            // the table exists.
            return command.ExecuteScalar() != null;
        }
        #endregion
    }

    /// <summary>
    /// One Bootproject row; Get_Overview fills only OrderNum, Name, Version and Firmware, while
    /// Get_ProjectEntry fills all fields.
    /// </summary>
    public class CSQLBootproject
    {
        /// <summary>
        /// Each new instance gets its own Guid text as ID, which decides whether REPLACE INTO adds
        /// or overwrites a row.
        /// </summary>
        public string ID { get; set; } = Guid.NewGuid().ToString();
        public string Name{ get; set; }
        public string OrderNum { get; set; }
        /// <summary>
        /// Held as text; Get_ProjectEntry parses it with Version.TryParse to find the newest entry.
        /// </summary>
        public string Version { get; set; }
        public string Firmware { get; set; }
        /// <summary>
        /// Stored in the Project blob column and BootprojectCRC in ProjectCRC, both written and
        /// read unchanged as bytes.
        /// </summary>
        public byte[] Bootproject { get; set; }
        public byte[] BootprojectCRC { get; set; }
    }

    /// <summary>
    /// One row of the Visu table, holding a named archive as a blob.
    /// </summary>
    public class CSQLWebvisu
    {
        /// <summary>
        /// As for bootprojects, a new instance gets a new Guid and so becomes a new row when added.
        /// </summary>
        public string ID { get; set; } = Guid.NewGuid().ToString();
        public string Name { get; set; }
        public byte[] ZIP { get; set; }
    }
}

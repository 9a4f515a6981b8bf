/*
 * Wraps one SQLite database connection and provides helpers for transactions, integrity checks,
 * attaching databases, schema queries, table and index creation, and inserts. The constructors
 * build a connection string from a ConnectionClass and open the connection at once, so every later
 * call runs on an open connection. Every statement is built through SQLiteCommandEx, which ties it
 * to the transaction currently held in m_Transaction, if there is one. Tables and indexes are
 * described by a TableInformation: CreateTable and CreateIndex turn its field list into DDL text.
 * InsertData reuses one cached parameterized command per table name. Dispose commits any pending
 * transaction before it closes the connection.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using System.Data.SQLite;
using System.Collections.Generic;
using System.Globalization;

namespace SQLite.UtilityClass
{
	#region Archiv
    /// <summary>
    /// FLOAT - Sqlite-Typeaffinity: REAL (LocaleSettings: en-US)
    /// INTEGER - Sqlite-Typeaffinity: INTEGER
    /// VARCHAR - Sqlite-Typeaffinity: TEXT
    /// CHAR - Sqlite-Typeaffinity: TEXT
    /// DATE - Sqlite-Typeaffinity: TEXT (ISO8601: yyyy-mm-dd)
    /// DATETIME - Sqlite-Typeaffinity: TEXT (ISO8601: yyyy-mm-dd HH:mm:ss)
    /// BOOLEAN - Sqlite-Typeaffinity: INTEGER (TRUE/FALSE)
    /// BLOB - Sqlite-Typeaffinity: BLOB
    /// </summary>
	#endregion
    [Serializable()]
    public class SQLiteUtil : IDisposable
    {
        #region Variable
        /// <summary>
        /// The single connection every command runs on; it is opened by the constructor and set
        /// back to null by Dispose.
        /// </summary>
        private SQLiteConnection m_Connection = null;
        /// <summary>
        /// The open transaction, or null when none is open; SQLiteCommandEx binds each new command
        /// to it while it is set.
        /// </summary>
        private SQLiteTransaction m_Transaction = null;
        /// <summary>
        /// Cache of insert commands keyed by table name, created on the first InsertData call and
        /// reused after that.
        /// </summary>
        private Dictionary<string, SQLiteCommand> m_SQLiteCommand = null;
        /// <summary>
        /// Number format used when InsertData converts Double field values, so a string such as
        /// "1.5" is read as 1.5 whatever the machine's culture is.
        /// </summary>
        private NumberFormatInfo m_EnglishNumberFormat = new CultureInfo("en-US").NumberFormat;
        public NumberFormatInfo NumberFormat
        {
            get { return m_EnglishNumberFormat; }
            set { m_EnglishNumberFormat = value; }
        }
        #endregion

        #region Const
        public SQLiteUtil(string dbFile)
        {
			// Uses a freshly constructed ConnectionClass for every connection setting.
			this.CreateSQLiteConnection(dbFile, new ConnectionClass()); 
        }

        public SQLiteUtil(string dbFile, ConnectionClass connectionProperty)
        {
			this.CreateSQLiteConnection(dbFile, connectionProperty); 
		}
		
		/// <summary>
		/// Adds each ConnectionClass setting to the builder and then opens the connection, so a
		/// constructed instance is already connected, or the constructor throws.
		/// </summary>
		private void CreateSQLiteConnection(string dbFile, ConnectionClass connectionProperty)
		{
			SQLiteConnectionStringBuilder lConnStringBuilder = new SQLiteConnectionStringBuilder();
            lConnStringBuilder.Add("Data Source", dbFile);
            lConnStringBuilder.Add("Version", connectionProperty.Version);
            lConnStringBuilder.Add("New", connectionProperty.New);
            lConnStringBuilder.Add("UseUTF16Encoding", connectionProperty.UseUTF16Encoding);
            lConnStringBuilder.Add("Compress", connectionProperty.Compress);
            lConnStringBuilder.Add("Synchronous", connectionProperty.Synchronous);
            lConnStringBuilder.Add("Cache Size", connectionProperty.CacheSize);
            lConnStringBuilder.Add("Page Size", connectionProperty.PageSize);
            lConnStringBuilder.Add("Read Only", connectionProperty.ReadOnly);
            // With an empty password the Password key is left out of the connection string
            // entirely.
            if(connectionProperty.Password.Length != 0)
                lConnStringBuilder.Add("Password", connectionProperty.Password);

			m_Connection = new SQLiteConnection(lConnStringBuilder.ToString());
            m_Connection.Open();
        }
        #endregion

        #region DesContruct
        /// <summary>
        /// Runs the same steps as Dispose when the object is collected without an explicit Dispose
        /// call.
        /// </summary>
        ~SQLiteUtil()
        {
            this.Dispose();
        }
        #endregion

        #region Connection
        /// <summary>
        /// Treats both Open and Connecting as connected; after Dispose the field is null, so this
        /// returns false.
        /// </summary>
        public bool ConnectedWithDatabase()
        {
            if (m_Connection == null)
                return false;
			return (m_Connection.State == System.Data.ConnectionState.Open) || (m_Connection.State == System.Data.ConnectionState.Connecting);
        }

        /// <summary>
        /// Returns null instead of a closed or disposed connection, so callers must check the
        /// result.
        /// </summary>
        public SQLiteConnection GetConnection()
        {
            if (!this.ConnectedWithDatabase())
                return null;
            return m_Connection;
        }

        /// <summary>
        /// Changes the key of the already open main database through the provider's ChangePassword.
        /// </summary>
        public void ChangePassword(string Password)
        {
            m_Connection.ChangePassword(Password);
        }

        public void ChangePassword(byte[] Password)
        {
            m_Connection.ChangePassword(Password);
        }

        /// <summary>
        /// Passes an empty string to the same ChangePassword call that the string overload uses.
        /// </summary>
        public void RemovePassword()
        {
            m_Connection.ChangePassword("");
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Commits any pending transaction first, then closes and disposes the connection and nulls
        /// the field so a second call skips that block. Finally it clears every connection pool.
        /// </summary>
        public void Dispose()
        {
            this.TransactionCommit();
            if (m_Connection != null)
            {
                m_Connection.Close();
                m_Connection.Dispose();
                m_Connection = null;
            }
            SQLiteConnection.ClearAllPools();
        }
        #endregion

        #region Vacuum/Analyze
        /// <summary>
        /// ANALYZE gathers the statistics used by the SQLite query planner; it goes through
        /// SQLiteCommandEx, so it joins an open transaction.
        /// </summary>
        public void AnalyzeDatabase()
        {
            this.SQLiteCommandEx("ANALYZE", m_Connection).ExecuteNonQuery();
        }

        /// <summary>
        /// VACUUM rebuilds the database file; it is built through SQLiteCommandEx like every other
        /// statement.
        /// </summary>
        public void VacuumDatabase()
        {
            this.SQLiteCommandEx("VACUUM", m_Connection).ExecuteNonQuery();
        }
        #endregion

        #region Check Integrity
        public bool IntegrityCheck(out List<string> errors)
        {
            return this.IntegrityCheck("MAIN", false, out errors);
        }

        public bool IntegrityCheck(string databaseName, out List<string> errors)
        {
            return this.IntegrityCheck(databaseName, false, out errors);
        }

        public bool IntegrityCheck(bool quickTest, out List<string> errors)
        {
            return this.IntegrityCheck("MAIN", quickTest, out errors);
        }

        public bool IntegrityCheck(string databaseName, bool quickTest, out List<string> errors)
        {
            string command = String.Empty;
            List<string> logResult = new List<string>();

            if (quickTest)
                command = string.Format("PRAGMA {0}.quick_check;", databaseName);
            else
                command = string.Format("PRAGMA {0}.integrity_check;", databaseName);

            SQLiteDataReader rdr = this.ReadData(command);

            while (rdr.Read())
            {
                logResult.Add(rdr[0].ToString());
            }

            // Assigned before the success check so a passing check still returns an empty list and
            // not null.
            errors = new List<string>();

            if (logResult.Count == 1)
            {
                if (String.Compare(logResult[0], "OK", true) == 0)
                {
                    return true;
                }
            }

            errors = logResult;
            return false;
        }
        #endregion

        #region Transaction
        /// <summary>
        /// Beginnt eine SQLite Transaction. Alle Datenänderungen werden in dieser Transaction durchgeführt und können, falls erforderlich, über ein Rollback zurückgeschrieben werden.
        /// </summary>
        public void TransactionBeginn()
        {
            // Starting while a transaction is open commits it first, so transactions never nest
            // and the earlier changes become permanent.
            if (m_Transaction != null)
                this.TransactionCommit();
            m_Transaction = m_Connection.BeginTransaction();
        }

        /// <summary>
        /// Erstellt einen Transaction Commit. Die bisher durchgeführten Datenänderungen werden abgeschlossen und in die Datenbanktabellen für neue Transaktions verfügbar gemacht.
        /// </summary>
        public void TransactionCommit()
        {
            // A failed commit rolls the changes back, clears the transaction and is passed to the
            // caller.
            if (m_Transaction != null)
            {
                try
                {
                    // After a successful commit the transaction is disposed and cleared, so later
                    // commands from SQLiteCommandEx run outside any transaction.
                    m_Transaction.Commit();
                    m_Transaction.Dispose();
                    m_Transaction = null;
                }
                catch (Exception)
                {
                    // Rolls back and clears the transaction, then rethrows the original commit
                    // exception.
                    this.TransactionRollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Erstellt einen Transaction Rollback. Alle bisher durchgeführten Datenänderungen werden zurück gesetzt und in den Urzustand zurückversetzt.
        /// </summary>
        public void TransactionRollback()
        {
            if (m_Transaction != null)
            {
                // Errors from the rollback are swallowed so that the transaction is still disposed
                // and the field is cleared.
                try { m_Transaction.Rollback(); }
                catch (Exception) { }
                m_Transaction.Dispose();
                m_Transaction = null;
            }
        }
        #endregion

        #region AttachDatabase/DetachDatabase
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example
        /// O'Brien becomes O''Brien. Null stays null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Hangt die angegebene Datenbankdatei ein, so dass sie anschließend bearbeitet bzw. gelesen werden kann.
        /// </summary>
        /// <param name="dbPathFile">Pfad- und Dateiname der einzuhängenden Datenbankdatei</param>
        /// <param name="databaseName">Name der Datenbank mit dem auf die Tabellen zugegriffen bzw. geschaut wird.</param>
        public void AttachDatabase(string dbPathFile, string databaseName)
        {
            // The file path goes into a quoted literal after escaping; the schema name is placed
            // unquoted as an identifier.
            string sqlCommandAttach = string.Format("ATTACH DATABASE '{0}' AS {1};", EscapeLiteral(dbPathFile), databaseName);
            this.ExecuteData(sqlCommandAttach);
        }
        
        /// <summary>
        /// Hangt die angegebene Datenbankdatei ein, so dass sie anschließend bearbeitet bzw. gelesen werden kann.
        /// </summary>
        /// <param name="dbPathFile">Pfad- und Dateiname der einzuhängenden Datenbankdatei</param>
        /// <param name="databaseName">Name der Datenbank mit dem auf die Tabellen zugegriffen bzw. geschaut wird.</param>
        /// <param name="databasePassword">Passwort der Datenbank, welche eingehängt werden soll.</param>
        public void AttachDatabase(string dbPathFile, string databaseName, string databasePassword)
        {
            // The password is passed as a quoted text key, escaped the same way as the path.
            string sqlCommandAttach = string.Format("ATTACH DATABASE '{0}' AS {1} KEY '{2}';", EscapeLiteral(dbPathFile), databaseName, EscapeLiteral(databasePassword));
            this.ExecuteData(sqlCommandAttach);
        }


        /// <summary>
        /// Hangt die angegebene Datenbankdatei ein, so dass sie anschließend bearbeitet bzw. gelesen werden kann.
        /// </summary>
        /// <param name="dbPathFile">Pfad- und Dateiname der einzuhängenden Datenbankdatei</param>
        /// <param name="databaseName">Name der Datenbank mit dem auf die Tabellen zugegriffen bzw. geschaut wird.</param>
        /// <param name="databasePassword">Passwort der Datenbank, welche eingehängt werden soll.</param>
        public void AttachDatabase(string dbPathFile, string databaseName, byte[] databasePassword)
        {
            // BitConverter gives hex pairs joined by dashes, such as "0A-FF" for bytes 0x0A and
            // 0xFF. Removing the dashes gives "0AFF", which is then written as the blob literal
            // X'0AFF'.
            string byteToHex = BitConverter.ToString(databasePassword).Replace("-", string.Empty);;
            string sqlCommandAttach = string.Format("ATTACH DATABASE '{0}' AS {1} KEY X'{2}';", EscapeLiteral(dbPathFile), databaseName, byteToHex);
			this.ExecuteData(sqlCommandAttach);
        }

        /// <summary>
        /// Entfernt die angegebene Datenbankdatei. Anschließend kann nicht mehr auf sie zugegriffen werden.
        /// </summary>
        /// <param name="databaseName">Name der Datenbank, welche entfernt werden soll.</param>
        public void DetachDatabase(string databaseName)
        {
            // Uses the same schema name that was given as the alias to AttachDatabase.
            string sqlCommandDetach = string.Format("DETACH DATABASE {0};", databaseName);
            this.ExecuteData(sqlCommandDetach);
        }
        #endregion

        #region Execute & Read data
        public Dictionary<string, string> GetListOfFields(string tableName)
        {
            return this.GetListOfFields(tableName, "MAIN");
        }

        public Dictionary<string, string> GetListOfFields(string tableName, string databaseName)
        {
            string query = string.Format("PRAGMA {0}.TABLE_INFO('{1}');", databaseName, EscapeLiteral(tableName));
            Dictionary<string, string> lListOfFields = new Dictionary<string, string>();

            // exec query 
            using (SQLiteDataReader rdr = this.ReadData(query))
            {
                while (rdr.Read())
                {
                    lListOfFields.Add(rdr["NAME"].ToString(), rdr["TYPE"].ToString());
                }
            }

            return lListOfFields;
        }

        public List<string> GetListOfTables()
        {
            return this.GetListOfTables("MAIN");
        }

        public List<string> GetListOfTables(string databaseName)
        {
            // LIKE compares without regard to ASCII case, so it matches the lowercase 'table' type
            // stored in the schema table. The names come back sorted alphabetically, and SQLite's
            // own tables such as sqlite_sequence are listed when they exist.
            string query = String.Format("SELECT * FROM {0}.SQLITE_MASTER WHERE TYPE LIKE 'TABLE' ORDER BY NAME;", databaseName);
            List<string> lListOfTables = new List<string>();

            // exec query 
            using (SQLiteDataReader rdr = this.ReadData(query))
            {
                while (rdr.Read())
                {
                    lListOfTables.Add(rdr["NAME"].ToString());
                }
            }

            return lListOfTables;
        }

        public bool ExistTable(string tableName)
        {
            return this.ExistTable(tableName, "MAIN");
        }

        public bool ExistTable(string tableName, string databaseName)
        {
            // Both the stored type and name and the parameters are uppercased, so the match
            // ignores case; for example "Orders" matches a table named ORDERS. Any count above
            // zero means the table exists.
            string query = string.Format("SELECT COUNT(*) FROM {0}.SQLITE_MASTER WHERE UPPER(type) = @Type AND UPPER(name) = @Table;", databaseName);
            SQLiteCommand myCommand = this.SQLiteCommandEx(query, m_Connection);
            myCommand.Parameters.Add("@Type", System.Data.DbType.String).Value = "TABLE";
            myCommand.Parameters.Add("@Table", System.Data.DbType.String).Value = tableName.ToUpper();
            return (System.Convert.ToInt32(myCommand.ExecuteScalar())) == 0 ? false : true;
        }

        public void DeleteTable(string tableName)
        {
            this.DeleteTable(tableName, "MAIN");
        }

        /// <summary>
        /// Drops the table only after ExistTable finds it in the same schema.
        /// </summary>
        public void DeleteTable(string tableName, string databaseName)
        {
            if (this.ExistTable(tableName, databaseName))
            {
                string sqlRemoveTable = string.Format("DROP TABLE IF EXISTS {0}.{1};", databaseName, tableName);
                this.SQLiteCommandEx(sqlRemoveTable, m_Connection).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Every helper in the class creates its commands here, so each statement automatically
        /// joins the open transaction, if there is one.
        /// </summary>
        private SQLiteCommand SQLiteCommandEx(string commandText, SQLiteConnection connection)
        {
            if (m_Transaction != null)
                return new SQLiteCommand(commandText, connection, m_Transaction);
            return new SQLiteCommand(commandText, connection);
        }

        /// <summary>
        /// The caller owns the returned reader and must dispose it; the connection stays open after
        /// reading.
        /// </summary>
        public SQLiteDataReader ReadData(string commandText)
        {
            return this.SQLiteCommandEx(commandText, m_Connection).ExecuteReader();
        }

        /// <summary>
        /// Parameters are added in list order, each with its name, DbType and value; each name must
        /// match a placeholder in the command text.
        /// </summary>
        public SQLiteDataReader ReadData(string commandText, List<ParameterInfo> paramterInfos)
        {
            SQLiteCommand lSQLiteCommand = this.SQLiteCommandEx(commandText, m_Connection);
            foreach (ParameterInfo lParamInfo in paramterInfos)
                lSQLiteCommand.Parameters.Add(lParamInfo.ParameterName, lParamInfo.ParameterDbType).Value = lParamInfo.ParameterValue;
            return lSQLiteCommand.ExecuteReader();
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the query returns no rows.
        /// </summary>
        public object GetScalar(string commandText)
        {
            return this.SQLiteCommandEx(commandText, m_Connection).ExecuteScalar();
        }

        public object GetScalar(string commandText, List<ParameterInfo> paramterInfos)
        {
            SQLiteCommand lSQLiteCommand = this.SQLiteCommandEx(commandText, m_Connection);
            foreach (ParameterInfo lParamInfo in paramterInfos)
                lSQLiteCommand.Parameters.Add(lParamInfo.ParameterName, lParamInfo.ParameterDbType).Value = lParamInfo.ParameterValue;
            return lSQLiteCommand.ExecuteScalar();
        }

        /// <summary>
        /// Returns the number of rows changed that ExecuteNonQuery reports.
        /// </summary>
        public int ExecuteData(string commandText)
        {
            return this.SQLiteCommandEx(commandText, m_Connection).ExecuteNonQuery();
        }

        public int ExecuteData(string commandText, List<ParameterInfo> paramterInfos)
        {
            SQLiteCommand lSQLiteCommand = this.SQLiteCommandEx(commandText, m_Connection);
            foreach (ParameterInfo lParamInfo in paramterInfos)
                lSQLiteCommand.Parameters.Add(lParamInfo.ParameterName, lParamInfo.ParameterDbType).Value = lParamInfo.ParameterValue;
            return lSQLiteCommand.ExecuteNonQuery();
        }
        #endregion

        #region CreateTable

        /// <summary>
        /// Checks only the main database. An existing table is left unchanged unless
        /// deleteExistingTable is true, in which case it is dropped and then created again.
        /// </summary>
        public void CreateTable(TableInformation tableInformation, bool deleteExistingTable)
        {
            if (this.ExistTable(tableInformation.TableName))
            {
                if (deleteExistingTable)
                    DeleteTable(tableInformation.TableName); 
                else
                    return;
            }
            ExecuteData(Build_CreateTableStatement(tableInformation));
        }

        /// <summary>
        /// The number of primary key fields decides the key syntax. With exactly one, the key is
        /// marked inline, as in "CREATE TABLE [T] ([A] INTEGER NOT NULL PRIMARY KEY, [B]
        /// VARCHAR(10) NULL);". With two or more, a table constraint is appended, as in "CREATE
        /// TABLE [T] (..., CONSTRAINT [PK_ON_T] PRIMARY KEY ([A], [B]));". With none, no key is
        /// written.
        /// </summary>
        private string Build_CreateTableStatement(TableInformation tableInformation)
        {
            StringBuilder lTextSqlStatement = new StringBuilder();

            int lPrimaryKeyCount = this.CountPrimaryKeys(tableInformation);

            lTextSqlStatement.AppendFormat("CREATE TABLE [{0}] (", tableInformation.TableName);
            if (tableInformation.AutoIncrementField)
                lTextSqlStatement.Append("[ID] INTEGER AUTOINCREMENT NOT NULL, ");
            foreach (TableInformation.FieldInformation lFieldInfo in tableInformation.FieldList.Values)
            {
                if (lPrimaryKeyCount == 1 && lFieldInfo.FieldPrimary)
                    lTextSqlStatement.AppendFormat("{0} PRIMARY KEY, ", this.Build_CreateFieldParam(lFieldInfo));
                else
                    lTextSqlStatement.AppendFormat("{0}, ", this.Build_CreateFieldParam(lFieldInfo));
            }
            // Removes the trailing ", " left after the last column and closes the column list.
            lTextSqlStatement.Remove(lTextSqlStatement.Length - 2, 2).Append(")");
            if(lPrimaryKeyCount > 1)
            {
                // Reopens the column list by dropping the ")" just added, so the key constraint
                // can go inside the parentheses before they are closed again.
                lTextSqlStatement.Remove(lTextSqlStatement.Length - 1, 1);
                lTextSqlStatement.Append(", ");
                this.Build_CreatePrimaryStatement(tableInformation, ref lTextSqlStatement);
                lTextSqlStatement.Append(")");
            }
            lTextSqlStatement.Append(";");
            return lTextSqlStatement.ToString();

        }

        /// <summary>
        /// Lists every field marked primary, uppercased, in FieldList order, then replaces the
        /// trailing ", " with the closing parenthesis.
        /// </summary>
        private void Build_CreatePrimaryStatement(TableInformation tableInformation, ref StringBuilder sqlStatement)
        {
            sqlStatement.AppendFormat("CONSTRAINT [PK_ON_{0}] PRIMARY KEY (", tableInformation.TableName.ToUpper());
            foreach (TableInformation.FieldInformation lFieldInfo in tableInformation.FieldList.Values)
            {
                if (lFieldInfo.FieldPrimary)
                    sqlStatement.AppendFormat("[{0}], ", lFieldInfo.FieldName.ToUpper());
            }
            sqlStatement.Remove(sqlStatement.Length - 2, 2).Append(")");
        }

        /// <summary>
        /// Counts the fields marked primary; Build_CreateTableStatement uses this count to choose
        /// between an inline key and a table constraint.
        /// </summary>
        private int CountPrimaryKeys(TableInformation tableInformation)
        {
            int lCount = 0;
            foreach (TableInformation.FieldInformation lFieldInfo in tableInformation.FieldList.Values)
            {
                if (lFieldInfo.FieldPrimary)
                    lCount++;
            }
            return lCount;
        }

        /// <summary>
        /// Maps a DbType to a column declaration. For example, a String field "Name" with size 50
        /// that is not nullable becomes "[Name] VARCHAR(50) NOT NULL". Int16 and Int32 both map to
        /// INTEGER, and any DbType not listed throws an ArgumentException.
        /// </summary>
        private string Build_CreateFieldParam(TableInformation.FieldInformation fieldInfo)
        {
            string lFieldName = fieldInfo.FieldName;
            string lDataTyp;
            switch (fieldInfo.FieldTyp)
            {
                case DbType.Double:
                    lDataTyp = "FLOAT";
                    break;
                case DbType.Int16:
                case DbType.Int32:
                    lDataTyp = "INTEGER";
                    break;
                case DbType.String:
                    lDataTyp = "VARCHAR(" + fieldInfo.FieldSize + ")";
                    break;
                case DbType.StringFixedLength:
                    lDataTyp = "CHAR(" + fieldInfo.FieldSize + ")";
                    break;
                case DbType.Date:
                    lDataTyp = "DATE";
                    break;
                case DbType.DateTime:
                    lDataTyp = "DATETIME";
                    break;
                case DbType.Boolean:
                    lDataTyp = "BOOLEAN";
                    break;
                case DbType.Binary:
                    lDataTyp = "BLOB";
                    break;
                default:
                    throw new ArgumentException("Unknown data type for the field!");
            }
            string lNotNull;
            if (fieldInfo.NotNull)
                lNotNull = "NOT NULL";
            else
                lNotNull = "NULL";
            return string.Format("[{0}] {1} {2}", lFieldName, lDataTyp, lNotNull);
        }

        /// <summary>
        /// Each ListOfFieldIndex entry holds an index suffix as the key and a list of column names
        /// as the value. Null lists and lists with only blank names are skipped. The table is
        /// created first if it is missing, without dropping anything, and then the index is
        /// created.
        /// </summary>
        public void CreateIndex(TableInformation tableInformation)
        {
            if (tableInformation.ListOfFieldIndex == null)
                return;
            foreach (KeyValuePair<string, List<string>> lFieldIndex in tableInformation.ListOfFieldIndex)
            {
                if (lFieldIndex.Value != null)
                {
                    if (this.TestOnIndex(lFieldIndex.Value))
                    {
                        if (!this.ExistTable(tableInformation.TableName))
                            this.CreateTable(tableInformation, false);
                        ExecuteData(Build_CreateIndexStatement(tableInformation.TableName, lFieldIndex.Value, lFieldIndex.Key));
                    }
                }
            }
        }

        /// <summary>
        /// A list passes when at least one name contains text other than whitespace.
        /// </summary>
        private bool TestOnIndex(List<string> listFieldName)
        {
            foreach (string FieldName in listFieldName)
            {
                if (FieldName.Trim().Length > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The uppercased table name appears both in the index name and after ON. For example,
        /// table "Orders", key "1" and fields "id", "date" give "CREATE INDEX [IDX_ORDERS_1] ON
        /// [ORDERS] ([ID], [DATE]);".
        /// </summary>
        private string Build_CreateIndexStatement(string tabelleName, List<string> listFieldNames, string key)
        {
            StringBuilder lTextSqlStatement = new StringBuilder();

            lTextSqlStatement.AppendFormat("CREATE INDEX [IDX_{0}_{1}] ON [{0}] (", tabelleName.ToUpper(), key);
            foreach (string Field in listFieldNames)
            {
                lTextSqlStatement.AppendFormat("[{0}], ", Field.ToUpper());
            }
            lTextSqlStatement.Remove(lTextSqlStatement.Length - 2, 2).Append(");");
            return lTextSqlStatement.ToString();
        }

		#endregion

        #region Insert

		
        /// <summary>
        /// On the first insert for a table name, this builds the statement and its parameters once
        /// and caches the command. Later inserts for that name only set new values. SetParameters
        /// assigns values by position, so every later TableInformation for that table must list the
        /// same fields in the same order.
        /// </summary>
        public void InsertData(TableInformation tableInformation)
        {
            // The cache is created lazily, on the first insert.
            if (m_SQLiteCommand == null)
            {
                m_SQLiteCommand = new Dictionary<string, SQLiteCommand>();
            }

            SQLiteCommand mySQLCommand;
            if (m_SQLiteCommand.ContainsKey(tableInformation.TableName))
            {
                mySQLCommand = m_SQLiteCommand[tableInformation.TableName];
            }
            else
            {
                string lInsertStatement = Build_InsertStatement(tableInformation);
                mySQLCommand = SQLiteCommandEx(lInsertStatement, m_Connection);
                AddParamters(tableInformation, mySQLCommand);
                m_SQLiteCommand.Add(tableInformation.TableName, mySQLCommand);
            }

            SetParameters(tableInformation, ref mySQLCommand);
            mySQLCommand.ExecuteNonQuery();
        }

        private string Build_InsertStatement(TableInformation tableInformation)
        {
            StringBuilder lRetvalue = new StringBuilder();
            StringBuilder lFieldNames = new StringBuilder();
            StringBuilder lFieldValues = new StringBuilder();
            foreach (TableInformation.FieldInformation lFieldInformation in tableInformation.FieldList.Values)
            {
                lFieldNames.AppendFormat("[{0}], ", lFieldInformation.FieldName);
                lFieldValues.AppendFormat("@{0}, ", lFieldInformation.FieldName);
            }
            lFieldNames.Remove(lFieldNames.Length - 2, 2).Append(") Values(");
            lFieldValues.Remove(lFieldValues.Length - 2, 2).Append(");");;

            lRetvalue.AppendFormat("INSERT INTO [{0}] (", tableInformation.TableName);
            lRetvalue.Append(lFieldNames.ToString());
            lRetvalue.Append(lFieldValues.ToString());

            return lRetvalue.ToString();
        }

        /// <summary>
        /// Adds one parameter per field, named "@" plus the field name and typed with the field's
        /// DbType, in the same order as the placeholders.
        /// </summary>
        private static void AddParamters(TableInformation tableInformation, SQLiteCommand cmdInsert)
        {
            foreach (TableInformation.FieldInformation lFieldInformation in tableInformation.FieldList.Values)
            {
                switch (lFieldInformation.FieldTyp)
                {
                    case DbType.Double:
                        cmdInsert.Parameters.Add("@" + lFieldInformation.FieldName, lFieldInformation.FieldTyp);
                        break;
                    default:
                        cmdInsert.Parameters.Add("@" + lFieldInformation.FieldName, lFieldInformation.FieldTyp);
                        break;
                }
            }
        }

        /// <summary>
        /// The index i walks the fields in the same order in which AddParamters created the
        /// parameters. Double fields are converted with NumberFormat, and null or DBNull becomes
        /// DBNull.Value. Values of every other type are passed through unchanged.
        /// </summary>
        private void SetParameters(TableInformation tableInformation, ref SQLiteCommand command)
        {
            int i = 0;
            foreach (TableInformation.FieldInformation lFieldInformation in tableInformation.FieldList.Values)
            {
                switch (lFieldInformation.FieldTyp)
                {
                    case DbType.Double:
                        if (lFieldInformation.FieldValue == null || System.Convert.IsDBNull(lFieldInformation.FieldValue))
                            command.Parameters[i].Value = DBNull.Value;
                        else
                            command.Parameters[i].Value = System.Convert.ToDouble(lFieldInformation.FieldValue, NumberFormat);
                        break;
                    default:
                        command.Parameters[i].Value = lFieldInformation.FieldValue;
                        break;
                }
                i++;
            }
        }

        #endregion

        #region Interface | IDisposable
        /// <summary>
        /// The explicit interface implementation forwards to the public Dispose, so a using block
        /// and a direct call perform the same cleanup.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }
        #endregion
    }
}

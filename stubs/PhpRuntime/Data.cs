// Stand-in for the Phalanger runtime's PHP.Library.Data: PHP's mysql_ and mssql_ functions, with only
// the members that src/ calls. Both run on MySqlConnector against MariaDB. SQL Server can't run here:
// the mssql_ functions run on a MariaDB database of the same name, in sql_mode=MSSQL (which takes
// [name] quoting) with NO_BACKSLASH_ESCAPES (a backslash is no escape in T-SQL's literals), and turn
// into MariaDB's the few T-SQL forms that otoreporter sends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using MySqlConnector;
using PHP.Core;

namespace PHP.Library.Data
{
	/// <summary>A link to the server; the error of its last statement.</summary>
	public sealed class DbLink : PhpResource
	{
		internal MySqlConnection Connection;
		internal string Error = "";
		internal long InsertId;

		/// <summary>mysql_connect()/mssql_connect(): the link, or false with the error in <paramref name="error"/>.</summary>
		internal static object Connect(string server, string user, string password, string sqlMode, out string error)
		{
			MySqlConnectionStringBuilder settings = new MySqlConnectionStringBuilder { Server = server, UserID = user, Password = password, TreatTinyAsBoolean = false };
			DbLink link = new DbLink { Connection = new MySqlConnection(settings.ConnectionString) };
			error = "";
			try
			{
				link.Connection.Open();
				if (sqlMode != null) new MySqlCommand("SET SESSION sql_mode='" + sqlMode + "'", link.Connection).ExecuteNonQuery();
				return link;
			}
			catch (MySqlException e)
			{
				error = e.Message;
				return false;
			}
		}

		/// <summary>A result resource for a statement that gives rows, true for any other, false on an error.</summary>
		internal object Query(string sql)
		{
			Error = "";
			try
			{
				using (MySqlCommand command = new MySqlCommand(sql, Connection))
				using (MySqlDataReader reader = command.ExecuteReader())
				{
					DbResult result = reader.FieldCount > 0 ? new DbResult(reader) : null;
					reader.Close();
					InsertId = command.LastInsertedId;
					return result ?? (object)true;
				}
			}
			catch (MySqlException e)
			{
				Error = e.Message;
				return false;
			}
		}
	}

	/// <summary>The rows of a result, each value a string as PHP fetches it (dates as Y-m-d H:i:s), NULL as null.</summary>
	public sealed class DbResult : PhpResource
	{
		readonly string[] names;
		readonly List<object[]> rows = new List<object[]>();
		int position;

		internal DbResult(MySqlDataReader reader)
		{
			names = new string[reader.FieldCount];
			for (int i = 0; i < names.Length; i++) names[i] = reader.GetName(i);
			while (reader.Read())
			{
				object[] row = new object[names.Length];
				for (int i = 0; i < row.Length; i++)
				{
					object value = reader.IsDBNull(i) ? null : reader.GetValue(i);
					row[i] = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
						: value == null ? null : PHP.Core.Convert.ObjectToString(value);
				}
				rows.Add(row);
			}
		}

		/// <summary>The next row with numeric keys, column keys or both; false after the last row.</summary>
		internal static object Fetch(PhpResource result, bool numeric, bool associative)
		{
			DbResult rs = result as DbResult;
			if (rs == null || rs.position >= rs.rows.Count) return false;
			object[] row = rs.rows[rs.position++];
			PhpArray array = new PhpArray();
			for (int i = 0; i < row.Length; i++)
			{
				if (numeric) array[i] = row[i];
				if (associative) array[rs.names[i]] = row[i];
			}
			return array;
		}
	}

	/// <summary>The mysql_ functions; a call without a link uses the last link opened, as in PHP.</summary>
	public static class MySql
	{
		static DbLink lastLink;
		static string connectError = "";

		public static object Connect(string server, string user, string password)
		{
			object link = DbLink.Connect(server, user, password, null, out connectError);
			if (link is DbLink) lastLink = (DbLink)link;
			return link;
		}

		public static bool SelectDb(string database)
		{
			return Query("USE `" + database.Replace("`", "``") + "`") is bool b && b;
		}

		public static object Query(string query)
		{
			if (lastLink == null)
			{
				connectError = "No MySQL link: mysql_connect() was not called";
				return false;
			}
			return lastLink.Query(query);
		}

		public static object FetchArray(PhpResource result) { return DbResult.Fetch(result, true, true); }

		/// <summary>mysql_real_escape_string(): MySqlConnector's escaping of the quotes and backslashes in a literal.</summary>
		public static string EscapeString(string str) { return MySqlHelper.EscapeString(str); }

		public static string LastErrorMessage() { return lastLink != null && connectError == "" ? lastLink.Error : connectError; }

		public static object GetLastInsertedId() { return lastLink != null ? lastLink.InsertId : (object)false; }
	}

	/// <summary>The mssql_ functions on the SQL Server stand-in; a call without a link uses the last link opened.</summary>
	public static class MsSql
	{
		static DbLink lastLink;
		static string lastMessage = "";

		public static object Connect(string server, string user, string password)
		{
			object link = DbLink.Connect(server, user, password, "MSSQL,NO_BACKSLASH_ESCAPES", out lastMessage);
			if (link is DbLink) lastLink = (DbLink)link;
			return link;
		}

		public static object Query(string query, PhpResource link)
		{
			DbLink db = (link as DbLink) ?? lastLink;
			if (db == null)
			{
				lastMessage = "No SQL Server link: mssql_connect() was not called";
				return false;
			}
			object result = db.Query(ToMariaDb(query));
			lastMessage = db.Error;
			if (db.Error != "") PhpException.Throw("mssql_query(): " + db.Error);
			return result;
		}

		public static object FetchArray(PhpResource result) { return DbResult.Fetch(result, true, true); }

		public static object FetchAssoc(PhpResource result) { return DbResult.Fetch(result, false, true); }

		public static string GetLastMessage() { return lastMessage; }

		/// <summary>[db].[dbo].[table] becomes [db].[table], GETDATE() NOW(), and an INSERT ... OUTPUT Inserted.col
		/// into a table variable an INSERT ... RETURNING, whose column is named as the table variable's.</summary>
		internal static string ToMariaDb(string sql)
		{
			sql = Regex.Replace(sql, @"^\s*declare @(\w+) table \((\w+) [^;]*\);\s*(INSERT INTO .*?) OUTPUT Inserted\.(\w+) into @\1 (VALUES .*?);\s*select \* from @\1;?\s*$",
				"$3 $5 RETURNING $4 AS $2", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			sql = Regex.Replace(sql, @"\]\.\[dbo\]\.\[", "].[", RegexOptions.IgnoreCase);
			return Regex.Replace(sql, @"\bGETDATE\(\)", "NOW()", RegexOptions.IgnoreCase);
		}
	}
}

/*
 * Copies unsent rows from a fixed list of SQL Server tables to a remote URL and records each copy
 * in a matching MySQL wr_c_ table. The entry routine @i loads otoreporter.ini from the working
 * directory into script constants and opens both connections from them. It then posts every row
 * whose wrkirim is NULL and upserts a key record stamped with the time. On a MySQL error,
 * proses_mysql_error can drop and recreate a damaged table and clear wrkirim on SQL Server so its
 * rows are sent again. Every end of a run goes through keluar, which prints and pauses five
 * seconds.
 */
using System;
using System.Linq;
using System.ComponentModel;
using PHP.Core;
using PHP.Core.Reflection;
namespace Messaging.Data
{
#pragma warning disable 109
	[PHP.Core.ScriptAttribute(637324069026554964L,@"otoreporter.php")]
	[PHP.Core.ScriptDeclares(new int[] { 33554436 })]
	[global::System.Runtime.CompilerServices.SpecialName]
	public sealed class OtoReporterScript : PHP.Core.IPhpScript
	{
		// Descriptor cached once per process and shared by every ScriptContext that Declare is run
		// on; null until the first Declare.
		static PHP.Core.Reflection.PhpRoutineDesc keluarRoutine = null;
		static PHP.Core.Reflection.PhpRoutineDesc prosesMysqlErrorRoutine = null;

		internal OtoReporterScript()
		{
		}

		/// <summary>
		/// Declares the script's routines and types in the given script context.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		static void Declare(PHP.Core.ScriptContext context)
		{
			// The descriptor and its PurePhpFunction are built only on the first call, but the
			// function is declared in each context passed in, so a second context reuses the same
			// descriptor.
			if (keluarRoutine == null)
			{
				keluarRoutine = new PHP.Core.Reflection.PhpRoutineDesc(PHP.Core.Reflection.PhpMemberAttributes.Static, new RoutineDelegate(keluar), true);
				// Pairs the descriptor with the PHP name and the MethodInfo of the typed
				// two-argument overload, not the stack-based one the delegate wraps.
				new PurePhpFunction(keluarRoutine, "keluar", new Func<PHP.Core.ScriptContext, object, object>(keluar).Method);
			}
			context.DeclareFunction(keluarRoutine, "keluar");
			if (prosesMysqlErrorRoutine == null)
			{
				prosesMysqlErrorRoutine = new PHP.Core.Reflection.PhpRoutineDesc(PHP.Core.Reflection.PhpMemberAttributes.Static, new RoutineDelegate(proses_mysql_error), true);
				new PurePhpFunction(prosesMysqlErrorRoutine, "proses_mysql_error", new Func<PHP.Core.ScriptContext, object, object, object, object>(proses_mysql_error).Method);
			}
			context.DeclareFunction(prosesMysqlErrorRoutine, "proses_mysql_error");
			// The cFunction type is declared alongside the two functions, because @i creates a
			// cFunction and calls its methods.
			context.DeclareType(cFunction.TypeDesc, "cFunction");
		}
		/// <summary>The tables whose unsent rows are reported, each with the key columns of its wr_c_ table.</summary>
		static readonly string[][] reportedTables = new string[][] {
			new string[] { "level", "kode" }, new string[] { "operator", "kode" }, new string[] { "parameter", "grup", "nama" },
			new string[] { "pengirim", "pengirim", "tipe_pengirim" }, new string[] { "produk", "kode" }, new string[] { "produk_level", "kode_level", "kode_produk" },
			new string[] { "reseller", "kode" }, new string[] { "hlr", "kode" }, new string[] { "tiket_deposit", "kode" }, new string[] { "penukaran_poin", "kode" },
			new string[] { "mutasi_poin", "kode_reseller", "waktu" }, new string[] { "auto_respon", "kode" }, new string[] { "markup_produk", "kode_reseller", "kode_produk" } };

		// Reads a constant that @i defined from the ini file and converts it to a string, so
		// connection settings reach the drivers as strings.
		static string Setting(PHP.Core.ScriptContext _ctx, string name)
		{
			return PHP.Core.Convert.ObjectToString(_ctx.GetConstantValue(name, null));
		}

		/// <summary>
		/// The main body of otoreporter.php: one report pass over the unsent rows of the reported tables.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object @i(PHP.Core.ScriptContext _ctx)
		{
			// Each ini key becomes a constant, such as SQL_SERVER, MYSQL_DATABASE, SQL_DATABASE or
			// URL, that Setting and the queries below read by name.
			object settings = PHP.Library.PhpIni.ParseFile(System.IO.Path.Combine(_ctx.WorkingDirectory, "otoreporter.ini"));
			PHP.Core.IPhpEnumerable enumerable = settings as PHP.Core.IPhpEnumerable;
			// If parsing yields nothing enumerable, a foreach warning is raised and no constants
			// are defined, but the run still goes on to connect.
			if (enumerable == null)
				PhpException.InvalidForeachArgument();
			else
			{
				System.Collections.IDictionaryEnumerator enumerator = enumerable.GetForeachEnumerator(true, false, null);
				while (enumerator.MoveNext())
					_ctx.DefineConstant(PHP.Core.Convert.ObjectToString(enumerator.Key), enumerator.Value);
			}
			// SQL Server is opened first; its link is kept in conn and passed to every SQL Server
			// query, including the resets in proses_mysql_error.
			object conn = PHP.Library.Data.MsSql.Connect(Setting(_ctx, "SQL_SERVER"), Setting(_ctx, "SQL_USER"), Setting(_ctx, "SQL_PASSWORD"));
			if (!PHP.Core.Convert.ObjectToBoolean(conn))
			{
				// keluar prints the driver message and waits five seconds before @i returns, so a
				// failed connect still pauses.
				keluar(_ctx, PHP.Core.Operators.Concat("SQL Server: ", PHP.Library.Data.MsSql.GetLastMessage(), "\n"));
				return null;
			}
			// Either a failed connect or a failed database selection stops the run with the MySQL
			// error text. The MySQL link is not stored, so later MySQL calls use the library's
			// current link.
			if (!PHP.Core.Convert.ObjectToBoolean(PHP.Library.Data.MySql.Connect(Setting(_ctx, "MYSQL_SERVER"), Setting(_ctx, "MYSQL_USER"), Setting(_ctx, "MYSQL_PASSWORD"))) || !PHP.Library.Data.MySql.SelectDb(Setting(_ctx, "MYSQL_DATABASE")))
			{
				keluar(_ctx, PHP.Core.Operators.Concat("MySQL: ", PHP.Library.Data.MySql.LastErrorMessage(), "\n"));
				return null;
			}
			cFunction f = new cFunction(_ctx, true);
			// Counts rows handled across all tables. For example, two level rows and one produk
			// row give "Selesai: 3 data terkirim." at the end.
			object sent = 0;
			foreach (string[] keys in reportedTables)
			{
				object table = keys[0];
				// Only rows with wrkirim NULL are read. This column is what ResetSentFlag sets
				// back to NULL to make rows eligible again.
				object result = PHP.Library.Data.MsSql.Query(PHP.Core.Operators.Concat("SELECT * FROM [", _ctx.GetConstantValue("SQL_DATABASE", null), "].[dbo].[", table, "] WHERE [wrkirim] IS NULL"), conn as PhpResource);
				object row;
				// FetchAssoc returns a falsy value when the result has no more rows, which ends
				// the loop for this table.
				while (PHP.Core.Convert.ObjectToBoolean(row = PHP.Library.Data.MsSql.FetchAssoc(result as PhpResource)))
				{
					object data = StringCallSites.StripSlashesCall.Target(StringCallSites.StripSlashesCall, f, _ctx, row);
					// Adds the source table name under the key "tabel", so the posted data says
					// which table the row came from.
					PHP.Core.Operators.SetItem(table, "tabel", ref data);
					object reply = f.curl_post(_ctx, _ctx.GetConstantValue("URL", null), data);
					// A reply that begins with "cURL Error" (case-insensitive, at position 0) ends
					// the whole pass. The current row and all later rows are left for the next
					// run, and the count so far is not printed.
					if (PHP.Library.PhpStrings.Stripos(PHP.Core.Convert.ObjectToString(reply), "cURL Error") == 0)
					{
						keluar(_ctx, reply);
						return null;
					}
					// Two parallel clauses are built from the same key values. where is escaped
					// through the MsSqlEscapeCall site for SQL Server, and myWhere through
					// MySql.EscapeString for the wr_c_ table.
					object where = "", myWhere = "";
					object record = new PHP.Core.PhpArray();
					// Starts at 1 because keys[0] is the table name. For produk_level with values
					// A and B, myWhere becomes "kode_level='A' AND kode_produk='B'" and record
					// gets both columns.
					for (int k = 1; k < keys.Length; k++)
					{
						// FetchAssoc returned a truthy row, which is indexed here as an
						// associative array by column name.
						object value = ((PHP.Core.PhpArray)row)[keys[k]];
						// " AND " is inserted only between conditions, so a single-key table such
						// as reseller gives just "kode='…'".
						if (k > 1) { where = PHP.Core.Operators.Append(where, " AND "); myWhere = PHP.Core.Operators.Append(myWhere, " AND "); }
						where = PHP.Core.Operators.Append(where, PHP.Core.Operators.Concat(keys[k], "='", StringCallSites.MsSqlEscapeCall.Target(StringCallSites.MsSqlEscapeCall, f, _ctx, value), "'"));
						myWhere = PHP.Core.Operators.Append(myWhere, PHP.Core.Operators.Concat(keys[k], "='", PHP.Library.Data.MySql.EscapeString(PHP.Core.Convert.ObjectToString(value)), "'"));
						PHP.Core.Operators.SetItem(value, keys[k], ref record);
					}
					// val is the current Unix time and status is 1. Together with the key columns,
					// these fill every column of the wr_c_ tables that proses_mysql_error creates.
					PHP.Core.Operators.SetItem(PHP.Library.PhpDateTime.Time(), "val", ref record);
					PHP.Core.Operators.SetItem(1, "status", ref record);
					object wrTable = PHP.Core.Operators.Concat("wr_c_", table);
					// A truthy lookup on the key clause updates the existing record; otherwise a
					// new one is inserted. A table without a unique key therefore still gets one
					// record per key.
					if (PHP.Core.Convert.ObjectToBoolean(f.get_data_single(_ctx, wrTable, myWhere, Arg.Default, Arg.Default)))
						f.update_db(_ctx, wrTable, record, myWhere);
					else
						f.insert_db(_ctx, wrTable, record);
					// The error is read after the lookup and the write. A message left by either
					// call sends the wr_c_ table name to proses_mysql_error, along with the SQL
					// Server link.
					object error = PHP.Library.Data.MySql.LastErrorMessage();
					if (!PHP.Core.PhpVariable.IsEmpty(error))
						proses_mysql_error(_ctx, error, wrTable, conn);
					// Runs even when a MySQL error was reported, with the SQL Server key clause
					// for this row.
					f.selesaidiproses(_ctx, conn, table, where);
					PHP.Core.ScriptContext.Echo(PHP.Core.Operators.Concat(table, ": ", where, "\n"), _ctx);
					sent = PHP.Core.Operators.Increment(sent);
				}
			}
			keluar(_ctx, PHP.Core.Operators.Concat("Selesai: ", sent, " data terkirim.\n"));
			return null;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public static object keluar(object instance, PHP.Core.PhpStack stack)
		{
			// The stack-based overload serves dynamic calls: it reads argument 1 and removes the
			// frame before delegating, so the stack is balanced when the typed overload runs.
			stack.CalleeName = "keluar";
			PHP.Core.ScriptContext _ctx = stack.Context;
			object pesan;
			pesan = stack.PeekValue(1);
			stack.RemoveFrame();
			return keluar(_ctx, pesan);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object keluar(PHP.Core.ScriptContext _ctx, object pesan)
		{
			// Copies the argument to keep PHP by-value semantics before printing it.
			pesan = PHP.Core.PhpVariable.Copy(pesan, PHP.Core.CopyReason.PassedByCopy);
			PHP.Core.ScriptContext.Echo(pesan, _ctx);
			// Pauses five seconds after every message. This delays all four exit paths of @i by
			// that amount.
			PHP.Library.Misc.sleep(5);
			return null;
		}
		[global::System.Runtime.CompilerServices.SpecialName]
		public static object proses_mysql_error(object instance, PHP.Core.PhpStack stack)
		{
			// The same stack protocol as keluar: arguments 1 to 3 are error text, table name and
			// SQL Server link, and the frame is removed before the typed call.
			stack.CalleeName = "proses_mysql_error";
			PHP.Core.ScriptContext _ctx = stack.Context;
			object error;
			error = stack.PeekValue(1);
			object table;
			table = stack.PeekValue(2);
			object conn;
			conn = stack.PeekValue(3);
			stack.RemoveFrame();
			return proses_mysql_error(_ctx, error, table, conn);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object proses_mysql_error(PHP.Core.ScriptContext _ctx, object error, object table, object conn)
		{
			error = PHP.Core.PhpVariable.Copy(error, PHP.Core.CopyReason.PassedByCopy);
			table = PHP.Core.PhpVariable.Copy(table, PHP.Core.CopyReason.PassedByCopy);
			conn = PHP.Core.PhpVariable.Copy(conn, PHP.Core.CopyReason.PassedByCopy);
			// Only messages containing "incorrect key file" or "repair failed" (case-insensitive)
			// lead to a rebuild. Any other message is just printed at the end.
			if (PHP.Library.PhpStrings.Stripos(PHP.Core.Convert.ObjectToString(error), "incorrect key file") != -1 || PHP.Library.PhpStrings.Stripos(PHP.Core.Convert.ObjectToString(error), "repair failed") != -1)
			{
				// The table is dropped before any name check, with backticks doubled so the name
				// stays inside its quotes.
				PHP.Library.Data.MySql.Query("drop table `" + PHP.Core.Convert.ObjectToString(table).Replace("`", "``") + "`");
				// Loose PHP equality picks the matching definition. Tables outside this chain are
				// dropped and not recreated here.
				if (PHP.Core.PhpComparer.CompareEq(table, ("wr_fail")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_fail` (\r\n  `id` int(11) NOT NULL AUTO_INCREMENT,\r\n  `act` varchar(10) NOT NULL,\r\n  `kode` bigint(20) NOT NULL,\r\n  PRIMARY KEY (`id`),\r\n  KEY `act` (`act`),\r\n  KEY `kode` (`kode`)\r\n) ENGINE=MyISAM  DEFAULT CHARSET=latin1 AUTO_INCREMENT=1;");
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_inbox")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_inbox` (\r\n  `kode` bigint(20) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_komisi")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_komisi` (\r\n  `kode_transaksi` bigint(20) NOT NULL,\r\n  `kode_reseller` varchar(30) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  KEY `kode_transaksi` (`kode_transaksi`),\r\n  KEY `kode_reseller` (`kode_reseller`),\r\n  KEY `status` (`status`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_level")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_level` (\r\n  `kode` varchar(10) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					// For every table in reportedTables, the rebuild is followed by clearing
					// wrkirim on its SQL Server source. The next pass of @i then resends all rows
					// and refills the empty wr_c_ table. Level rows are reset only where kode is
					// not empty.
					ResetSentFlag(_ctx, "].[dbo].[level] SET wrkirim=NULL WHERE [kode]!=''", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_mutasi")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_mutasi` (\r\n  `kode` bigint(20) NOT NULL AUTO_INCREMENT,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM  DEFAULT CHARSET=latin1 AUTO_INCREMENT=1;");
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_operator")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_operator` (\r\n  `kode` varchar(10) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					ResetSentFlag(_ctx, "].[dbo].[operator] SET wrkirim=NULL", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_outbox")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_outbox` (\r\n  `kode` bigint(20) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(4) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_parameter")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_parameter` (\r\n  `grup` varchar(20) NOT NULL,\r\n  `nama` varchar(50) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  KEY `grup` (`grup`),\r\n  KEY `nama` (`nama`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					ResetSentFlag(_ctx, "].[dbo].[parameter] SET wrkirim=NULL", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_pengirim")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_pengirim` (\r\n  `pengirim` varchar(200) NOT NULL,\r\n  `tipe_pengirim` varchar(10) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  KEY `pengirim` (`pengirim`),\r\n  KEY `tipe_pengirim` (`tipe_pengirim`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					ResetSentFlag(_ctx, "].[dbo].[pengirim] SET wrkirim=NULL", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_produk")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_produk` (\r\n  `kode` varchar(10) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					ResetSentFlag(_ctx, "].[dbo].[produk] SET wrkirim=NULL", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_produk_level")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_produk_level` (\r\n  `kode_level` varchar(20) NOT NULL,\r\n  `kode_produk` varchar(20) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					// Unlike the other resets, this one is limited by a kode filter, so rows whose
					// kode is empty stay marked as sent.
					ResetSentFlag(_ctx, "].[dbo].[produk_level] SET wrkirim=NULL WHERE kode!=''", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_reseller")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_reseller` (\r\n  `kode` varchar(30) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					ResetSentFlag(_ctx, "].[dbo].[reseller] SET wrkirim=NULL", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_transaksi")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_transaksi` (\r\n  `kode` bigint(20) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_lastid")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_lastid` (\r\n  `id` tinyint(1) NOT NULL AUTO_INCREMENT,\r\n  `inbox` bigint(20) NOT NULL,\r\n  `outbox` bigint(20) NOT NULL,\r\n  `transaksi` bigint(20) NOT NULL,\r\n  `mutasi` bigint(20) NOT NULL,\r\n  `last_update` datetime NOT NULL,\r\n  PRIMARY KEY (`id`)\r\n) ENGINE=MyISAM  DEFAULT CHARSET=latin1 AUTO_INCREMENT=1;");
					// Seeds wr_lastid with row 1 and zero counters. CreateTable only runs SQL, so
					// it also serves for this INSERT.
					CreateTable(_ctx, "INSERT INTO `wr_lastid` (`id`, `inbox`, `outbox`, `transaksi`, `mutasi`, `last_update`) VALUES\r\n(1, 0, 0, 0, 0, '0000-00-00 00:00:00');");
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_data_bank")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_data_bank` (\r\n  `kode` varchar(10) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_hlr")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_hlr` (\r\n  `kode` varchar(100) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					ResetSentFlag(_ctx, "].[dbo].[hlr] SET wrkirim=NULL", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_tiket_deposit")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_tiket_deposit` (\r\n  `kode` varchar(10) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					ResetSentFlag(_ctx, "].[dbo].[tiket_deposit] SET wrkirim=NULL", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_penukaran_poin")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_penukaran_poin` (\r\n  `kode` varchar(10) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					ResetSentFlag(_ctx, "].[dbo].[penukaran_poin] SET wrkirim=NULL", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_mutasi_poin")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_mutasi_poin` (\r\n  `kode_reseller` varchar(10) NOT NULL,\r\n  `waktu` datetime NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  KEY `kode_reseller` (`kode_reseller`),\r\n  KEY `waktu` (`waktu`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					ResetSentFlag(_ctx, "].[dbo].[mutasi_poin] SET wrkirim=NULL", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_auto_respon")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_auto_respon` (\r\n  `kode` int(10) NOT NULL  AUTO_INCREMENT,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  PRIMARY KEY (`kode`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1 AUTO_INCREMENT=1;");
					ResetSentFlag(_ctx, "].[dbo].[auto_respon] SET wrkirim=NULL", conn);
				}
				else if (PHP.Core.PhpComparer.CompareEq(table, ("wr_c_markup_produk")))
				{
					CreateTable(_ctx, "CREATE TABLE IF NOT EXISTS `wr_c_markup_produk` (\r\n  `kode_reseller` varchar(100) NOT NULL,\r\n  `kode_produk` varchar(100) NOT NULL,\r\n  `val` bigint(20) NOT NULL,\r\n  `status` tinyint(1) NOT NULL,\r\n  KEY `kode_reseller` (`kode_reseller`),\r\n  KEY `kode_produk` (`kode_produk`)\r\n) ENGINE=MyISAM DEFAULT CHARSET=latin1;");
					ResetSentFlag(_ctx, "].[dbo].[markup_produk] SET wrkirim=NULL", conn);
				}
			}
			else
			{
				// Errors that are not damage messages are printed unchanged and nothing is
				// dropped.
				PHP.Core.ScriptContext.Echo(error, _ctx);
			}
			return null;
		}

		/// <summary>
		/// Runs a MySQL statement and prints the MySQL error when it fails.
		/// </summary>
		static void CreateTable(PHP.Core.ScriptContext _ctx, string sql)
		{
			// A null result from Query is treated as failure by the ?? false, so the MySQL error
			// text is printed instead.
			if (!PHP.Core.Convert.ObjectToBoolean(PHP.Library.Data.MySql.Query(sql) ?? false))
			{
				PHP.Core.ScriptContext.Echo(PHP.Library.Data.MySql.LastErrorMessage(), _ctx);
			}
		}

		/// <summary>
		/// Runs an UPDATE on the SQL Server database named by SQL_DATABASE; <paramref name="rest"/> follows the database name.
		/// </summary>
		static void ResetSentFlag(PHP.Core.ScriptContext _ctx, string rest, object conn)
		{
			// rest must start with the closing bracket of the database name. For SQL_DATABASE
			// "shop" and rest "].[dbo].[operator] SET wrkirim=NULL", the query is "UPDATE
			// [shop].[dbo].[operator] SET wrkirim=NULL".
			string query = PHP.Core.Convert.ObjectToString(PHP.Core.Operators.Concat("UPDATE [", _ctx.GetConstantValue("SQL_DATABASE", null), rest));
			PhpResource link = conn as PhpResource;
			// A non-null conn that is not a resource raises an implicit-cast warning and the
			// update is skipped. A null conn is passed on as a null link.
			if (conn != null && link == null)
			{
				PhpException.InvalidImplicitCast(conn, "resource", "mssql_query");
				return;
			}
			PHP.Library.Data.MsSql.Query(query, link);
		}
	}
}

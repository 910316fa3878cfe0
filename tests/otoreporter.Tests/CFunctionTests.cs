using PHP.Core;
using PHP.Library;
using PHP.Library.Data;
using Xunit;

namespace Messaging.Data.Tests
{
	/// <summary>cFunction's methods and the script's functions, as the main routine calls them.</summary>
	public class CFunctionTests : DatabaseTest
	{
		/// <summary>
		/// Setting CurrentContext as well as the field means code that asks for the thread's
		/// current context gets this test's context.
		/// </summary>
		readonly ScriptContext ctx = ScriptContext.CurrentContext = new ScriptContext();
		readonly cFunction f;

		/// <summary>
		/// A failed connect returns false and leaves the stub's static link unset, so each later
		/// query fails with a "No ... link" error instead of throwing.
		/// </summary>
		static CFunctionTests()
		{
			MsSql.Connect("127.0.0.1", "otoreporter", "otoreporter");
			MySql.Connect("127.0.0.1", "otoreporter", "otoreporter");
		}

		public CFunctionTests()
		{
			// USE is sent on the shared static link, so every test selects the database again.
			MySql.SelectDb(MySqlDatabase);
			ctx.DefineConstant("SQL_DATABASE", SqlDatabase);
			f = new cFunction(ctx, true);
		}

		/// <summary>
		/// Takes key, value pairs: Array("a", 1, "b", 2) gives ["a" =&gt; 1, "b" =&gt; 2]. Keys go
		/// through PhpArray's key rule, so "5" becomes the int key 5. An odd count of arguments
		/// throws on the missing value.
		/// </summary>
		static PhpArray Array(params object[] keysAndValues)
		{
			PhpArray array = new PhpArray();
			for (int i = 0; i < keysAndValues.Length; i += 2) array[keysAndValues[i]] = keysAndValues[i + 1];
			return array;
		}

		/// <summary>Calls a method through its argless stub with only the arguments given, as compiled PHP code does.</summary>
		object Call(PHP.Core.Reflection.RoutineDelegate stub, params object[] args)
		{
			// Only the given arguments go into the frame, so a trailing optional parameter has no
			// slot, and the stub sees it as not passed.
			ctx.Stack.AddFrame(args);
			return stub(f, ctx.Stack);
		}

		[Fact]
		public void CurlPostSendsTheFieldsAsHttp10AndGivesTheReplyBack()
		{
			using (Web web = new Web())
			{
				Assert.Equal("diterima", f.curl_post(ctx, web.Url, Array("kode", "L1", "nama", "Agen Satu")));
				Assert.StartsWith("1.0 Mozilla/7.0\n", web.Posts[0]);
				// MultipartFormDataContent quotes each part's name and StringContent adds a
				// text/plain Content-Type header. Both are removed first, so the part reads
				// name=nama, a blank line, then the value.
				Assert.Contains("name=nama\r\n\r\nAgen Satu\r\n", web.Posts[0].Replace("\"", "").Replace("Content-Type: text/plain; charset=utf-8\r\n", ""));
			}
		}

		[Fact]
		public void CurlPostGivesCurlsErrorTextWhenTheConnectionIsRefused()
		{
			// A port with no listener, so the connection is refused; the stub maps the
			// SocketException to errno 7 and curl's "Failed to connect" text.
			int port = Web.FreePort();
			string reply = (string)f.curl_post(ctx, "http://127.0.0.1:" + port + "/", "a=1");
			Assert.StartsWith("cURL Error (7): Failed to connect to 127.0.0.1 port " + port + ": ", reply);
			Assert.EndsWith("\n", reply);
		}

		[Fact]
		public void StripslashesRStripsNestedValuesAndLeavesTheCallersArray()
		{
			// In C# text "it\\'s" is it\'s and "O\\\"k\\\\" is O\"k\\, which stripslashes turns
			// into it's and O"k\.
			PhpArray inner = Array("b", "it\\'s");
			PhpArray array = Array("a", "O\\\"k\\\\", "n", inner);
			PhpArray result = (PhpArray)f.stripslashes_r(ctx, array);
			Assert.Equal("O\"k\\", result["a"]);
			Assert.Equal("it's", ((PhpArray)result["n"])["b"]);
			// The caller's inner and outer arrays keep their backslashes, so the stripping works
			// on copies.
			Assert.Equal("it\\'s", inner["b"]);
			Assert.Equal("O\\\"k\\\\", array["a"]);
		}

		[Fact]
		public void SelesaidiprosesMarksTheRowsSent()
		{
			Exec("INSERT INTO " + SqlDatabase + ".level (kode) VALUES ('L1'), ('L2')");
			f.selesaidiproses(ctx, null, "level", "kode='L1'");
			// Only the row matching the condition, L1, gets wrkirim 1; L2 keeps NULL.
			Assert.Equal("1,NULL", Exec("SELECT wrkirim FROM " + SqlDatabase + ".level ORDER BY kode"));
		}

		[Fact]
		public void InsertDbGivesTheNewIdOrPrintsTheErrorAndGivesFalse()
		{
			// The new ids are the table's auto-increment values, as long, because DbLink stores
			// LastInsertedId as a long.
			Assert.Equal(1L, f.insert_db(ctx, "wr_c_auto_respon", Array("val", 5, "status", 1)));
			Assert.Equal(2L, f.insert_db(ctx, "wr_c_auto_respon", Array("val", 6, "status", 1)));
			Assert.Equal("5,6", Exec("SELECT val FROM " + MySqlDatabase + ".wr_c_auto_respon ORDER BY kode"));
			// A value with a single quote is stored unchanged, so insert_db escapes it before
			// building the SQL.
			f.insert_db(ctx, "wr_c_level", Array("kode", "O'K", "val", 1, "status", 1));
			Assert.Equal("O'K", Exec("SELECT kode FROM " + MySqlDatabase + ".wr_c_level"));
			Assert.Equal(false, f.insert_db(ctx, "wr_nope", Array("val", 5)));
			// The printed error is followed by the statement, with each value quoted as a string
			// ('5').
			Assert.Contains("wr_nope' doesn't exist: INSERT INTO wr_nope (val) VALUES('5')", Output);
		}

		[Fact]
		public void UpdateDbSetsAndUpdateDbNumAdds()
		{
			Exec("INSERT INTO " + MySqlDatabase + ".wr_c_level VALUES ('L1', 10, 0), ('L2', 10, 0)");
			Assert.Equal(true, f.update_db(ctx, "wr_c_level", Array("kode", "L1'", "val", 7, "status", 1), "kode='L1'"));
			Assert.Equal(true, f.update_db_num(ctx, "wr_c_level", Array("val", 5, "status", 1), "kode='L2'"));
			// update_db sets val to 7 and can change kode to L1' itself; update_db_num adds to the
			// old value, so 10 + 5 = 15.
			Assert.Equal("L1':7:1,L2:15:1", Exec("SELECT CONCAT_WS(':', kode, val, status) FROM " + MySqlDatabase + ".wr_c_level ORDER BY kode"));
			Assert.Equal(false, f.update_db(ctx, "wr_c_level", Array("nope", 1), "1"));
			Assert.Contains("Unknown column 'nope'", Output);
		}

		[Fact]
		public void DeleteDataTakesItsOptionalLimitAndOrderAndAnEmptyWhereMeansAll()
		{
			Exec("INSERT INTO " + MySqlDatabase + ".wr_c_level VALUES ('L1', 1, 0), ('L2', 2, 0), ('L3', 3, 0)");
			// Arguments are table, condition, limit and order. Of the rows with val > 1 (L2 = 2,
			// L3 = 3), ordering by val DESC with limit 1 deletes only L3.
			Assert.Equal(true, Call(cFunction.delete_data, "wr_c_level", "val>1", 1, "val DESC"));
			Assert.Equal("L1,L2", Exec("SELECT kode FROM " + MySqlDatabase + ".wr_c_level ORDER BY kode"));
			Assert.Equal(true, Call(cFunction.delete_data, "wr_c_level", ""));
			Assert.Equal("", Exec("SELECT kode FROM " + MySqlDatabase + ".wr_c_level"));
		}

		[Fact]
		public void GetDataTakesItsOptionalArgumentsAndGivesAResultToFetch()
		{
			Exec("INSERT INTO " + MySqlDatabase + ".wr_c_level VALUES ('L1', 1, 0), ('L2', 2, 1), ('L3', 3, 1)");
			// Arguments are table, condition, order, limit and fields. Status 1 matches L2 and L3,
			// val DESC puts L3 first and limit 1 keeps it alone; its values come back as strings,
			// so twice is "6".
			object result = Call(cFunction.get_data, "wr_c_level", "status=1", "val DESC", "1", "kode, val*2 AS twice");
			PhpArray row = (PhpArray)MySql.FetchArray((PhpResource)result);
			// FetchArray gives each value under both its position and its column name.
			Assert.Equal(new object[] { "L3", "L3", "6", "6" }, new[] { row[0], row["kode"], row[1], row["twice"] });
			Assert.Equal(false, MySql.FetchArray((PhpResource)result));
			// An empty condition with no limit returns all three rows.
			result = Call(cFunction.get_data, "wr_c_level", "");
			Assert.IsType<PhpArray>(MySql.FetchArray((PhpResource)result));
			Assert.IsType<PhpArray>(MySql.FetchArray((PhpResource)result));
			Assert.IsType<PhpArray>(MySql.FetchArray((PhpResource)result));
		}

		[Fact]
		public void GetDataSingleGivesTheFirstRowOrFalse()
		{
			Exec("INSERT INTO " + MySqlDatabase + ".wr_c_level VALUES ('L1', 1, 0), ('L2', 2, 0)");
			// Ordering by val DESC makes L2 the first row.
			PhpArray row = (PhpArray)Call(cFunction.get_data_single, "wr_c_level", "", "val DESC");
			Assert.Equal("L2 0", row["kode"] + " " + row["status"]);
			// The two optional arguments are passed directly as Arg.Default, the value of an
			// argument that was not passed.
			Assert.Equal(false, f.get_data_single(ctx, "wr_c_level", "kode='L9'", Arg.Default, Arg.Default));
			Assert.Equal(false, f.get_data_single(ctx, "wr_nope", "", Arg.Default, Arg.Default));
			// The expected text shows an empty condition sent as WHERE 1, with LIMIT 1 added, the
			// statement, then "-->" and the server's error.
			Assert.Contains("SELECT * FROM wr_nope WHERE 1  LIMIT 1 --> Table 'otoreporter_test.wr_nope' doesn't exist", Output);
		}

		[Fact]
		public void InsertoutboxWritesTheOutboxAndGivesTheNewKode()
		{
			// The result holds the new kode under both 0 and "col2"; the second insert's kode is
			// expected to be the first one's plus one.
			PhpArray first = (PhpArray)Call(cFunction.insertoutbox, null, "R1", "0812", "S", "Saldo 'Rp' 5");
			PhpArray second = (PhpArray)f.insertoutbox(ctx, null, "R2", "O'Neil", "Y", "isi", "1", "5", "77", "88", "2");
			Assert.Equal((int.Parse((string)first["col2"]) + 1).ToString(), second[0]);
			// The message's single quotes are dropped, and the defaults are status 0, prioritas
			// 99, is_perintah 0, kode_inbox 1 and kode_transaksi NULL.
			Assert.Equal("R1 0812 S Saldo Rp 5 0 99 0 1 NULL", Exec("SELECT CONCAT_WS(' ', kode_reseller, penerima, tipe_penerima, pesan, status, prioritas, is_perintah, kode_inbox, IFNULL(kode_transaksi, 'NULL')) FROM " + SqlDatabase + ".outbox WHERE kode=" + first["col2"]));
			// The extra arguments "1", "5", "77", "88", "2" land in is_perintah, prioritas,
			// kode_transaksi, kode_inbox and status.
			Assert.Equal("R2 O'Neil Y isi 2 5 1 88 77", Exec("SELECT CONCAT_WS(' ', kode_reseller, penerima, tipe_penerima, pesan, status, prioritas, is_perintah, kode_inbox, kode_transaksi) FROM " + SqlDatabase + ".outbox WHERE kode=" + second["col2"]));
		}

		[Fact]
		public void MssqlEscapeDoublesQuotesAndStripsSlashesOnlyUnderMagicQuotes()
		{
			// In C# text "O'Ne\\il" is O'Ne\il: the quote is doubled and the backslash is kept.
			Assert.Equal("O''Ne\\il", f.mssql_escape(ctx, "O'Ne\\il"));
			PhpIni.MagicQuotesGpc = true;
			// With magic quotes on, O\'Neil is first stripped to O'Neil, then its quote is
			// doubled.
			try { Assert.Equal("O''Neil", f.mssql_escape(ctx, "O\\'Neil")); }
			finally { PhpIni.MagicQuotesGpc = false; }
		}

		[Fact]
		public void FilterDataEncodesHtmlAndSmileys()
		{
			// The outer blanks and the newline are removed, <3 gives a heart entity, both :) and
			// :-) give the same smiley entity, and both quote kinds and & are encoded.
			Assert.Equal("&#9829; &quot;it&#039;s&quot; &#9786; &amp; &#9786;", f.filter_data(ctx, "  <3 \"it's\" :) & :-)\n"));
		}

		[Fact]
		public void KeluarPrintsTheMessage()
		{
			OtoReporterScript.keluar(ctx, "selesai\n");
			Assert.Equal("selesai\n", Output);
		}

		[Fact]
		public void ProsesMysqlErrorRecreatesARepairedTableAndResendsItsRows()
		{
			Exec("INSERT INTO " + MySqlDatabase + ".wr_c_level VALUES ('L1', 1, 1); INSERT INTO " + SqlDatabase + ".level (kode, wrkirim) VALUES ('L1', '1'), ('', '1')");
			// This connect also replaces the SQL Server stub's static last link, the one later
			// queries without a link use.
			object conn = MsSql.Connect("127.0.0.1", "otoreporter", "otoreporter");
			OtoReporterScript.proses_mysql_error(ctx, "Incorrect key file for table 'wr_c_level'; try to repair it", "wr_c_level", conn);
			Assert.Equal("", Exec("SELECT kode FROM " + MySqlDatabase + ".wr_c_level"));
			// The level row with kode L1 has wrkirim set back to NULL, while the row with an empty
			// kode keeps 1.
			Assert.Equal(":1,L1:NULL", Exec("SELECT CONCAT(kode, ':', IFNULL(wrkirim, 'NULL')) FROM " + SqlDatabase + ".level ORDER BY kode"));
			Assert.Equal("", Output);
		}

		[Fact]
		public void ProsesMysqlErrorPrintsAnyOtherError()
		{
			Exec("INSERT INTO " + MySqlDatabase + ".wr_c_level VALUES ('L1', 1, 1)");
			OtoReporterScript.proses_mysql_error(ctx, "Duplicate entry 'L1'", "wr_c_level", null);
			// Any other message is printed exactly as given, and the table keeps its row.
			Assert.Equal("Duplicate entry 'L1'", Output);
			Assert.Equal("L1", Exec("SELECT kode FROM " + MySqlDatabase + ".wr_c_level"));
		}

		[Fact]
		public void CompiledCallSitesCallCFunctionsMethodsByName()
		{
			// A call site's Target takes the site itself, then the target object, the context and
			// the arguments; the binder looks the method up by name on f's type desc and throws
			// when it is missing.
			PhpArray row = (PhpArray)StringCallSites.StripSlashesCall.Target(StringCallSites.StripSlashesCall, f, ctx, Array("a", "x\\'y"));
			Assert.Equal("x'y", row["a"]);
			Assert.Equal("x''y", StringCallSites.MsSqlEscapeCall.Target(StringCallSites.MsSqlEscapeCall, f, ctx, "x'y"));
		}
	}
}

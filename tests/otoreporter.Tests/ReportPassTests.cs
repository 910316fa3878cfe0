/*
 * Runs one pass of the compiled reporter script against seeded databases. It checks what the pass
 * posts, marks, copies and prints, first against a live listener and then against a port where
 * nothing listens.
 */
using PHP.Core;
using Xunit;

namespace Messaging.Data.Tests
{
	/// <summary>One report pass, through ScriptContext.RunApplication and @i as PhpReportLauncher joins them.</summary>
	public class ReportPassTests : DatabaseTest
	{
		public ReportPassTests()
		{
			// Three level rows, of which L2 is already marked sent, plus one mutasi_poin row, so a
			// pass has three unsent rows to post.
			Exec("INSERT INTO " + SqlDatabase + ".level VALUES ('L1', 'Agen O\\\\''Neil', NULL), ('L2', 'Master', '1'), ('O\\\\''K', 'Toko', NULL);"
				+ "INSERT INTO " + SqlDatabase + ".mutasi_poin VALUES ('R1', '2026-12-01 10:11:12', 5, NULL)");
		}

		static void Pass(string url)
		{
			// The settings folder goes in as the script's source root, the folder that holds its
			// otoreporter.ini.
			ScriptContext.RunApplication(new MainRoutineDelegate(OtoReporterScript.@i), "otoreporter.php", Settings(url));
		}

		[Fact]
		public void APassPostsTheUnsentRowsRecordsThemAndMarksThemSent()
		{
			using (Web web = new Web())
			{
				Pass(web.Url);
				Assert.Equal(3, web.Posts.Count);
				// Each value is matched between a blank line and a CRLF, so it must appear as a
				// whole part body of the request.
				Assert.Contains("\r\n\r\nAgen O'Neil\r\n", web.Posts[0]);
				Assert.Contains("\r\n\r\nlevel\r\n", web.Posts[0]);
				Assert.Contains("\r\n\r\n2026-12-01 10:11:12\r\n", web.Posts[2]);
				Assert.Contains("\r\n\r\nmutasi_poin\r\n", web.Posts[2]);
			}
			// All three level rows now read 1: the pass marked the two unsent rows, and L2 was
			// seeded as sent.
			Assert.Equal("1,1,1", Exec("SELECT wrkirim FROM " + SqlDatabase + ".level ORDER BY kode"));
			Assert.Equal("1", Exec("SELECT wrkirim FROM " + SqlDatabase + ".mutasi_poin"));
			Assert.Equal("L1:1,O\\'K:1", Exec("SELECT CONCAT(kode, ':', status) FROM " + MySqlDatabase + ".wr_c_level ORDER BY kode"));
			Assert.Equal("R1 2026-12-01 10:11:12", Exec("SELECT CONCAT_WS(' ', kode_reseller, waktu) FROM " + MySqlDatabase + ".wr_c_mutasi_poin"));
			Assert.EndsWith("Selesai: 3 data terkirim.\n", Output);
		}

		[Fact]
		public void APassStopsAtACurlErrorAndMarksNothing()
		{
			Pass("http://127.0.0.1:" + Web.FreePort() + "/report");
			Assert.StartsWith("cURL Error (7): ", Output);
			// Only L2, seeded as sent, has a mark; the two unsent rows are still NULL.
			Assert.Equal("NULL,1,NULL", Exec("SELECT IFNULL(wrkirim, 'NULL') FROM " + SqlDatabase + ".level ORDER BY kode"));
			Assert.Equal("", Exec("SELECT kode FROM " + MySqlDatabase + ".wr_c_level"));
		}
	}
}

/*
 * Gives each report test a known start and a local endpoint: the source tables are emptied, the
 * reporting database is rebuilt from otoreporter.sql, and console output is captured, while Web
 * records each request the script makes. Tests run one at a time because they share both databases
 * and the process-wide Console.Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MySqlConnector;
using PHP.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Messaging.Data.Tests
{
	/// <summary>The test databases that stubs/mariadb.sh makes, emptied before each test, and the script's output.</summary>
	public abstract class DatabaseTest : IDisposable
	{
		public const string SqlDatabase = "otomax_test", MySqlDatabase = "otoreporter_test";
		static readonly string[] tables = { "level", "operator", "parameter", "pengirim", "produk", "produk_level", "reseller", "hlr", "tiket_deposit", "penukaran_poin", "mutasi_poin", "auto_respon", "markup_produk" };
		readonly StringWriter output = new StringWriter();
		readonly TextWriter console = Console.Out;

		protected DatabaseTest()
		{
			// Source tables keep their structure and lose their rows, while each wr_c_ copy is
			// dropped so otoreporter.sql can build it afresh.
			foreach (string table in tables)
				Exec("DELETE FROM " + SqlDatabase + ".`" + table + "`; DROP TABLE IF EXISTS " + MySqlDatabase + ".wr_c_" + table);
			Exec("DELETE FROM " + SqlDatabase + ".outbox; USE " + MySqlDatabase + "; " + File.ReadAllText("otoreporter.sql"));
			// Whatever the script writes to the console lands in output until Dispose puts the
			// saved writer back.
			Console.SetOut(output);
		}

		public void Dispose() { Console.SetOut(console); }

		protected string Output { get { return output.ToString(); } }

		/// <summary>A settings file for a pass against the test databases, posting to <paramref name="url"/>; its folder.</summary>
		protected static string Settings(string url)
		{
			// Each call makes a new temp folder, so a pass never reads an earlier test's settings;
			// the folder is returned, not the file.
			string dir = Directory.CreateTempSubdirectory().FullName;
			File.WriteAllText(Path.Combine(dir, "otoreporter.ini"), string.Join("\n", "SQL_SERVER=127.0.0.1", "SQL_USER=otoreporter", "SQL_PASSWORD=otoreporter",
				"SQL_DATABASE=" + SqlDatabase, "MYSQL_SERVER=127.0.0.1", "MYSQL_USER=otoreporter", "MYSQL_PASSWORD=otoreporter", "MYSQL_DATABASE=" + MySqlDatabase, "URL=" + url));
			return dir;
		}

		/// <summary>Runs statements straight on MariaDB; the first column of the rows, joined by commas.</summary>
		protected static string Exec(string sql)
		{
			// No database is chosen here, so each statement has to name its database.
			using (MySqlConnection connection = new MySqlConnection("Server=127.0.0.1;User ID=otoreporter;Password=otoreporter"))
			{
				connection.Open();
				List<string> values = new List<string>();
				using (MySqlDataReader reader = new MySqlCommand(sql, connection).ExecuteReader())
					while (reader.Read()) values.Add(reader.IsDBNull(0) ? "NULL" : System.Convert.ToString(reader.GetValue(0)));
				return string.Join(",", values);
			}
		}
	}

	/// <summary>An HTTP listener on 127.0.0.1 that keeps each request's version, user agent and body, and answers "diterima".</summary>
	public sealed class Web : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly List<string> Posts = new List<string>();
		public readonly string Url;

		public Web()
		{
			int port = FreePort();
			Url = "http://127.0.0.1:" + port + "/report";
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				// Close in Dispose makes the pending wait throw, and that ends the loop.
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				using (StreamReader body = new StreamReader(context.Request.InputStream))
					lock (Posts) Posts.Add(context.Request.ProtocolVersion + " " + context.Request.UserAgent + "\n" + body.ReadToEnd());
				context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("diterima"));
				context.Response.Close();
			}
		}

		public static int FreePort()
		{
			// Port 0 lets the system pick a free loopback port; once the probe stops, nothing
			// listens there unless a Web binds it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose() { listener.Close(); }
	}
}

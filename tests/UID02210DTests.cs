/*
 * Runs the screen end to end inside a real ASP.NET host. Each test instance builds its own site
 * folder with the built assemblies, web.config and a seeded SQLite database, then sends GET
 * requests through Host. Page adds the logon panel context and the fields, Value reads an input
 * back out of the rendered HTML, and Rows shows the whole table so a test can check what was
 * stored or left untouched.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Ixlelin.UserPanel;
using Mono.Data.Sqlite;
using Xunit;

/// <summary>
/// Requests through ASP.NET as the host makes them: a site with src/web.config, the build in bin/
/// and a fresh App_Data/ZNVARTBM.db from the schema, in which u1 holds C1 and C2, u2 holds A0.
/// </summary>
public class UID02210DTests
{
	/// <summary>
	/// This is what Rows gives for the seed alone: each row's five columns run together, e.g.
	/// u1C1redColour0 is u1, C1, red, Colour, 0, with rows joined by spaces.
	/// </summary>
	private const string SEEDED = "u1C1redColour0 u1C2bigSize1 u2A0redColour0";

	/// <summary>
	/// MarshalByRefObject lets the test call Get across into the application domain that
	/// CreateApplicationHost makes for the site.
	/// </summary>
	public class Host : MarshalByRefObject
	{
		public string Get (string cQuery)
		{
			StringWriter output = new StringWriter ();
			HttpRuntime.ProcessRequest (new SimpleWorkerRequest ("UID02210D.aspx", cQuery, output));
			return output.ToString ();
		}
	}

	/// <summary>
	/// A fresh folder for each test instance, so every test starts from the same seeded rows.
	/// </summary>
	private string _Site = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ());
	private Host _Host;

	public UID02210DTests ()
	{
		string build = AppDomain.CurrentDomain.BaseDirectory;
		Directory.CreateDirectory (Path.Combine (_Site, "bin"));
		Directory.CreateDirectory (Path.Combine (_Site, "App_Data"));
		foreach (string dll in Directory.GetFiles (build, "UID02210D*.dll"))
			File.Copy (dll, Path.Combine (_Site, "bin", Path.GetFileName (dll)));
		File.Copy (Path.Combine (build, "web.config"), Path.Combine (_Site, "web.config"));
		// The schema script and the seed rows run as one batch.
		Sql (File.ReadAllText (Path.Combine (build, "ZNVARTBM.sql"))
			+ "INSERT INTO ZNVARTBM VALUES ('u1', 'C1', 'red', 'Colour', 0), ('u1', 'C2', 'big', 'Size', 1), ('u2', 'A0', 'red', 'Colour', 0);");
		_Host = (Host) ApplicationHost.CreateApplicationHost (typeof (Host), "/", _Site);
	}

	private string Sql (string cSql)
	{
		using (SqliteConnection c = new SqliteConnection ("Data Source=" + Path.Combine (_Site, "App_Data", "ZNVARTBM.db")))
		{
			c.Open ();
			return "" + new SqliteCommand (cSql, c).ExecuteScalar ();
		}
	}

	private string Rows ()
	{
		return Sql ("SELECT group_concat(LOGON_ID || VART_CODE || VART_VALUE || VART_NAME01 || ACTIVE_BIT, ' ') FROM ZNVARTBM");
	}

	private string Page (params string[] fields)
	{
		// Every request carries the panel context UID02210A.XLOGON_ID=u1; the rest come in name,
		// value pairs with only the values URL-encoded.
		string query = "UID02210A.XLOGON_ID=u1";
		for (int i = 0; i < fields.Length; i += 2)
			query += "&" + fields[i] + "=" + HttpUtility.UrlEncode (fields[i + 1]);
		return _Host.Get (query);
	}

	private static string Value (string cPage, string cName)
	{
		// Takes the first input whose name is followed by its value attribute and undoes the HTML
		// encoding; when nothing matches, the result is an empty string.
		return HttpUtility.HtmlDecode (Regex.Match (cPage, "name=\"" + cName + "\" value=\"([^\"]*)\"").Groups[1].Value);
	}

	[Fact]
	public void ActiveTabShowsTheLogonsFirstRecord ()
	{
		string page = Page ("ZZEventArgs", "RETRIEVE ACTIVETAB");
		Assert.Equal ("C1", Value (page, "VART_CODE"));
		Assert.DoesNotContain ("<li>", page);
	}

	[Theory]
	[InlineData ("ZNVARTBM.VART_NAME01", "Si", "C2")]
	[InlineData ("ZZLOOKUP_ANY_COLUMN", "bi", "C2")]
	[InlineData ("", "C2", "C2")]
	[InlineData ("", "A0", "")]
	public void LookupFindsByColumnWithinTheLogon (string cColumn, string cLookup, string cFound)
	{
		string page = Page ("ZZEventArgs", "RETRIEVE LOOKUP", "ZZWebOption", cColumn, "ZZLookup", cLookup);
		// With no column chosen the lookup is on VART_CODE; A0 belongs only to u2, so u1's request
		// shows no code, and the chosen column must come back in UID02210D.column.
		Assert.Equal (cFound, Value (page, "VART_CODE"));
		Assert.Equal (cColumn, Value (page, "UID02210D.column"));
	}

	[Fact]
	public void LookupRefusesAnUnmappedColumn ()
	{
		// This column text matches no mapping, so a refusal is shown instead of a record.
		string page = Page ("ZZEventArgs", "RETRIEVE LOOKUP", "ZZWebOption", "VART_CODE) OR (1", "ZZLookup", "C");
		Assert.Contains ("<li>LOOKUP_COLUMN_NAME: is not a column of ZNVARTBM", page);
	}

	[Fact]
	public void PickupShowsTheRecordOfItsKey ()
	{
		UID02210DE key = new UID02210DE ();
		key.LOGON_ID = "u1";
		key.VART_CODE = "C2";
		Assert.Equal ("Size", Value (Page ("ZZEventArgs", "RETRIEVE PICKUP", "ZZEventOpts", key.PK_DATA), "VART_NAME01"));
	}

	[Fact]
	public void ActiveTabRestoresTheLookupFromThePanelContexts ()
	{
		string page = Page ("ZZEventArgs", "RETRIEVE LOOKUP", "ZZLookup", "C2");
		// The second request carries the lookup and column contexts read from the first page's
		// hidden fields, as a browser post would.
		page = Page ("ZZEventArgs", "RETRIEVE ACTIVETAB", "UID02210D.lookup", Value (page, "UID02210D.lookup"), "UID02210D.column", Value (page, "UID02210D.column"), "VART_CODE", "C2");
		Assert.Equal ("C2", Value (page, "ZZLookup"));
		Assert.Contains ("<option value=\"\" selected>", page);
		Assert.Equal ("Size", Value (page, "VART_NAME01"));
	}

	[Fact]
	public void DefaultGivesAnEmptyRecordForTheLogon ()
	{
		string page = Page ("ZZEventArgs", "DEFAULT", "LOGON_ID", "u1", "VART_CODE", "C1", "VART_NAME01", "Colour");
		Assert.Equal ("u1", Value (page, "LOGON_ID"));
		Assert.Equal ("", Value (page, "VART_CODE") + Value (page, "VART_NAME01"));
	}

	[Fact]
	public void AddNewStoresAndShowsTheRecord ()
	{
		string page = Page ("ZZEventArgs", "ADDNEW", "LOGON_ID", "u1", "VART_CODE", "C3", "VART_VALUE", "new", "VART_NAME01", "Shape", "ACTIVE_BIT", "1");
		Assert.Equal ("Shape", Value (page, "VART_NAME01"));
		Assert.Equal (SEEDED + " u1C3newShape1", Rows ());
	}

	[Fact]
	public void UpdateStoresValueNameAndBit ()
	{
		// No ACTIVE_BIT is sent, so the bit is stored as 0 along with the new value and name.
		string page = Page ("ZZEventArgs", "UPDATE", "LOGON_ID", "u1", "VART_CODE", "C2", "VART_VALUE", "small", "VART_NAME01", "Width");
		Assert.Equal ("Width", Value (page, "VART_NAME01"));
		Assert.Equal ("u1C1redColour0 u1C2smallWidth0 u2A0redColour0", Rows ());
		// The trigger aborts every later UPDATE, and the page must show that failure as a list
		// item headed UID02210DC.
		Sql ("CREATE TRIGGER FAILS BEFORE UPDATE ON ZNVARTBM BEGIN SELECT RAISE(ABORT, 'disk full'); END");
		Assert.Contains ("<li>UID02210DC: ", Page ("ZZEventArgs", "UPDATE", "LOGON_ID", "u1", "VART_CODE", "C2", "VART_VALUE", "large"));
	}

	[Fact]
	public void DeleteRemovesTheRecordAndShowsTheNext ()
	{
		string page = Page ("ZZEventArgs", "DELETE", "LOGON_ID", "u1", "VART_CODE", "C1");
		Assert.Equal ("C2", Value (page, "VART_CODE"));
		Assert.Equal ("u1C2bigSize1 u2A0redColour0", Rows ());
	}

	[Fact]
	public void UserDefFlipsActiveBitWithoutStoringIt ()
	{
		// The page shows the box checked, yet Rows stays as seeded because nothing was written.
		string page = Page ("ZZEventArgs", "USERDEF ACTIVE_BIT", "LOGON_ID", "u1", "VART_CODE", "C1", "VART_NAME01", "Colour");
		Assert.Contains ("name=\"ACTIVE_BIT\" value=\"1\" checked", page);
		Assert.Equal ("Colour", Value (page, "VART_NAME01"));
		Assert.Equal (SEEDED, Rows ());
	}

	[Theory]
	[InlineData ("ADDNEW", "", "C3", "LOGON_ID: must not be empty")]
	[InlineData ("ADDNEW", "u1", "", "VART_CODE: must not be empty")]
	[InlineData ("ADDNEW", "u1", "C2", "VART_CODE: exists already")]
	[InlineData ("UPDATE", "u1", "C9", "ZNVARTBM: no record found")]
	[InlineData ("DELETE", "u2", "C1", "ZNVARTBM: no record found")]
	[InlineData ("USERDEF OTHER", "u1", "C1", "UDEF_CODE: is not an action")]
	public void RefusalsShowTheirMessageAndStoreNothing (string cEvent, string cLogon, string cCode, string cMessage)
	{
		// Each case must show its message and leave the table as seeded; e.g. DELETE for u2 with
		// C1 finds no row, because C1 is u1's.
		Assert.Contains ("<li>" + cMessage, Page ("ZZEventArgs", cEvent, "LOGON_ID", cLogon, "VART_CODE", cCode, "VART_NAME01", "X"));
		Assert.Equal (SEEDED, Rows ());
	}
}

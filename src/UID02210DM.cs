/*
 * Applies the screen's reads and writes to the ZNVARTBM table for one logon. The caller sets Trans
 * and calls Initialize, and each action method then runs parameterised SQL on that context and
 * returns an entity. Reads go through Stored and Read, which copy one matching row into a fresh
 * entity marked Verified. AddNew, Update and Delete check the key with Stored first, and a refusal
 * comes back as a fresh entity whose Exceptions holds a LogisticException.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;

namespace Ixlelin.UserPanel
{
	/// <summary>
	/// Business rules of the ZNVARTBM setting records, run on the controller's transaction; a
	/// refusal goes into the returned entity's Exceptions.
	/// </summary>
	public class UID02210DM
	{
		private const String SELECT = "SELECT LOGON_ID, VART_CODE, VART_VALUE, VART_NAME01, ACTIVE_BIT FROM ZNVARTBM WHERE LOGON_ID = @p0 ";

		public StreamContext Trans;
		public string ZZLiveBlock = "";
		public string ZZLOGON_ID = "";
		private ICollection<AttributeMapping> _Mappings;

		public void Initialize ()
		{
			// Column walks these mappings, so a LOOKUP retrieve needs Initialize to have run
			// first.
			_Mappings = new UID02210DE ().Mappings ();
		}

		//========================================================================
		// - LOOKUP | NEXT | any other code: the record en.VART_CODE, or the first
		//========================================================================
		public UID02210DE Retrieves (XEventArgs args, UID02210DE en)
		{
			if (args.UDEF_CODE == "LOOKUP")
			{
				string where = "";
				// Names are split on ';' with empty pieces dropped, and each becomes a prefix test
				// joined by OR; e.g. VART_CODE;VART_NAME01 gives instr(VART_CODE, @p1) = 1 OR
				// instr(VART_NAME01, @p1) = 1.
				foreach (string name in args.Data["LOOKUP_COLUMN_NAME"].Split (new char[] {';'}, StringSplitOptions.RemoveEmptyEntries))
				{
					string column = Column (name);
					if (column == null)
						return Refused ("LOOKUP_COLUMN_NAME", "is not a column of ZNVARTBM", name);
					where += (where == "" ? "" : " OR ") + "instr(" + column + ", @p1) = 1";
				}
				// instr is 1-based, so = 1 keeps rows whose column starts with LOOKUP_DATA, and of
				// those the lowest VART_CODE wins.
				return Read (SELECT + "AND (" + where + ") ORDER BY VART_CODE LIMIT 1", en.LOGON_ID, args.Data["LOOKUP_DATA"]);
			}
			// Gives the first code above the current one within the logon; past the last one, Read
			// refuses with no record found.
			if (args.UDEF_CODE == "NEXT")
				return Read (SELECT + "AND VART_CODE > @p1 ORDER BY VART_CODE LIMIT 1", en.LOGON_ID, en.VART_CODE);
			if (en.VART_CODE == "")
				return Read (SELECT + "ORDER BY VART_CODE LIMIT 1", en.LOGON_ID);
			return Stored (en);
		}

		public UID02210DE Default (UID02210DE en)
		{
			UID02210DE result = new UID02210DE ();
			result.LOGON_ID = en.LOGON_ID;
			return result;
		}

		public UID02210DE AddNew (UID02210DE en)
		{
			if (en.LOGON_ID == "")
				return Refused ("LOGON_ID", "must not be empty", "");
			if (en.VART_CODE == "")
				return Refused ("VART_CODE", "must not be empty", "");
			// Stored succeeding means the key is taken, so the INSERT runs only for a new key.
			if (Stored (en).Exceptions.Count == 0)
				return Refused ("VART_CODE", "exists already", en.LOGON_ID + " " + en.VART_CODE);
			Trans.Command ("INSERT INTO ZNVARTBM (LOGON_ID, VART_CODE, VART_VALUE, VART_NAME01, ACTIVE_BIT) VALUES (@p0, @p1, @p2, @p3, @p4)",
				en.LOGON_ID, en.VART_CODE, en.VART_VALUE, en.VART_NAME01, en.ACTIVE_BIT).ExecuteNonQuery ();
			return Stored (en);
		}

		public UID02210DE Update (UID02210DE en)
		{
			// The row must already exist under this logon; the key columns only find it and are
			// never changed.
			UID02210DE result = Stored (en);
			if (result.Exceptions.Count > 0)
				return result;
			Trans.Command ("UPDATE ZNVARTBM SET VART_VALUE = @p2, VART_NAME01 = @p3, ACTIVE_BIT = @p4 WHERE LOGON_ID = @p0 AND VART_CODE = @p1",
				en.LOGON_ID, en.VART_CODE, en.VART_VALUE, en.VART_NAME01, en.ACTIVE_BIT).ExecuteNonQuery ();
			return Stored (en);
		}

		public UID02210DE Delete (UID02210DE en)
		{
			UID02210DE result = Stored (en);
			if (result.Exceptions.Count > 0)
				return result;
			Trans.Command ("DELETE FROM ZNVARTBM WHERE LOGON_ID = @p0 AND VART_CODE = @p1", en.LOGON_ID, en.VART_CODE).ExecuteNonQuery ();
			// A fresh entity with no exceptions tells the caller that the delete went through.
			return new UID02210DE ();
		}

		//========================================================================
		// - user defined code = ACTIVE_BIT: flips the shown record's bit, UPDATE stores it
		//========================================================================
		public UID02210DE UserDefine (XEventArgs args, UID02210DE en)
		{
			if (args.UDEF_CODE != "ACTIVE_BIT")
				return Refused ("UDEF_CODE", "is not an action of UID02210D", args.UDEF_CODE);
			// Only the passed entity changes and no SQL runs, so the flip is kept only if an
			// UPDATE follows.
			en.ACTIVE_BIT = !en.ACTIVE_BIT;
			return en;
		}

		private UID02210DE Stored (UID02210DE en)
		{
			return Read (SELECT + "AND VART_CODE = @p1", en.LOGON_ID, en.VART_CODE);
		}

		private UID02210DE Read (string cSql, params object[] args)
		{
			using (DbDataReader reader = Trans.Command (cSql, args).ExecuteReader ())
			{
				if (!reader.Read ())
					return Refused ("ZNVARTBM", "no record found", String.Join (" ", args));
				UID02210DE result = new UID02210DE ();
				for (int i = 0; i < reader.FieldCount; i++)
					result[reader.GetName (i)] = reader.GetValue (i);
				result.DATA_STATUS_CODE = "Verified";
				return result;
			}
		}

		/// <summary>
		/// The mapped column that a lookup name gives, as COLUMN or TABLE.COLUMN; null for any other.
		/// </summary>
		private string Column (string cName)
		{
			foreach (AttributeMapping m in _Mappings)
				if (cName == m.ColumnName || cName == m.TableName + "." + m.ColumnName)
					return m.ColumnName;
			return null;
		}

		private UID02210DE Refused (string cName, string cLogistic, string cRefx)
		{
			// The other fields keep a new entity's defaults, so a refusal does not carry the
			// record it refused.
			UID02210DE result = new UID02210DE ();
			result.Exceptions.Add (new LogisticException (cName, cLogistic, cRefx));
			return result;
		}
	}
}

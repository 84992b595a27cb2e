// Stand-in for the Dot.StreamObject framework (outside code that can't be had): the entity
// mapping attributes and a SQLite transaction context for the model's parameterised SQL.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
	[AttributeUsage (AttributeTargets.Property)]
	public class AttributeMapping : Attribute
	{
		public string TableName = "";
		public string ColumnName = "";
	}

	/// <summary>
	/// Base of the entities: the mapped properties are read and written by column name.
	/// </summary>
	public class EntityObject
	{
		private Dictionary<AttributeMapping, PropertyInfo> Mapped ()
		{
			Dictionary<AttributeMapping, PropertyInfo> mapped = new Dictionary<AttributeMapping, PropertyInfo> ();
			foreach (PropertyInfo p in GetType ().GetProperties ())
				foreach (AttributeMapping m in p.GetCustomAttributes (typeof (AttributeMapping), true))
					mapped[m] = p;
			return mapped;
		}

		public ICollection<AttributeMapping> Mappings ()
		{
			return Mapped ().Keys;
		}

		public object this[string cColumn_Name]
		{
			get { return Property (cColumn_Name).GetValue (this, null); }
			set
			{
				PropertyInfo p = Property (cColumn_Name);
				p.SetValue (this, Convert.ChangeType (value, p.PropertyType), null);
			}
		}

		private PropertyInfo Property (string cColumn_Name)
		{
			foreach (KeyValuePair<AttributeMapping, PropertyInfo> m in Mapped ())
				if (m.Key.ColumnName == cColumn_Name)
					return m.Value;
			throw new ArgumentException ("No mapped column " + cColumn_Name);
		}
	}

	/// <summary>
	/// One connection to the database that web.config names; Writeable begins a transaction,
	/// Close rolls back what was not committed.
	/// </summary>
	public class StreamContext
	{
		private SqliteConnection _Connection;
		private SqliteTransaction _Transaction;

		public StreamContext (string cDbName)
		{
			_Connection = new SqliteConnection (ConfigurationManager.ConnectionStrings[cDbName].ConnectionString);
			_Connection.Open ();
		}

		public bool Writeable
		{
			get { return _Transaction != null; }
			set
			{
				if (value && _Transaction == null)
					_Transaction = _Connection.BeginTransaction ();
			}
		}

		public void Commit ()
		{
			_Transaction.Commit ();
			_Transaction = null;
		}

		public void RollBack ()
		{
			if (_Transaction != null)
				_Transaction.Rollback ();
			_Transaction = null;
		}

		public void Close ()
		{
			RollBack ();
			_Connection.Close ();
		}

		/// <summary>
		/// A command on the open transaction; args are bound as @p0, @p1, ...
		/// </summary>
		public DbCommand Command (string cSql, params object[] args)
		{
			SqliteCommand cmd = new SqliteCommand (cSql, _Connection, _Transaction);
			for (int i = 0; i < args.Length; i++)
				cmd.Parameters.AddWithValue ("@p" + i, args[i]);
			return cmd;
		}
	}
}

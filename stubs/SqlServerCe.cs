// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which this machine lacks. It hands the
// work on to SQLite through Mono.Data.Sqlite, so the program's SQL runs as written, and keeps what
// the program relies on from SQL Server Compact: "Data source=<path>" with Windows separators, a
// missing database file is an error (SQLite would create it), COUNT(...) comes back as Int32, a
// reader stays open while other commands run on the same connection, and text sorts as SQL Server
// Compact sorts it: case-insensitive, by culture ("Pâté" before "Pavlova"). The database file
// declares its text columns COLLATE NOCASE, and the stand-in gives NOCASE that comparison.
using System;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public class SqlCeException : DbException
	{
		public SqlCeException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	[SqliteFunction(Name = "NOCASE", FuncType = FunctionType.Collation)]
	internal class CultureNoCaseCollation : SqliteFunction
	{
		public override int Compare(string param1, string param2)
		{
			return string.Compare(param1, param2, StringComparison.InvariantCultureIgnoreCase);
		}
	}

	public class SqlCeConnection : IDisposable
	{
		internal readonly SqliteConnection Connection;
		private readonly string m_Path;

		static SqlCeConnection()
		{
			SqliteFunction.RegisterFunction(typeof(CultureNoCaseCollation));
		}

		public SqlCeConnection(string connectionString)
		{
			m_Path = connectionString.Substring(connectionString.IndexOf('=') + 1).Trim().Replace('\\', '/');
			Connection = new SqliteConnection("Data Source=" + m_Path);
		}

		public void Open()
		{
			if (!File.Exists(m_Path))
			{
				throw new SqlCeException("No database file at " + m_Path, null);
			}
			Connection.Open();
		}

		public void Close()
		{
			Connection.Close();
		}

		public void Dispose()
		{
			Connection.Dispose();
		}
	}

	public class SqlCeCommand : IDisposable
	{
		private readonly SqliteCommand m_Command;

		public SqlCeCommand(string commandText, SqlCeConnection connection)
		{
			m_Command = new SqliteCommand(commandText, connection.Connection);
		}

		public SqliteParameterCollection Parameters
		{
			get { return m_Command.Parameters; }
		}

		public SqlCeDataReader ExecuteReader()
		{
			try
			{
				return new SqlCeDataReader(m_Command.ExecuteReader());
			}
			catch (SqliteException ex)
			{
				throw new SqlCeException(ex.Message, ex);
			}
		}

		// SQLite gives an expression such as COUNT(...) as Int64; SQL Server Compact gives Int32.
		public object ExecuteScalar()
		{
			try
			{
				object value = m_Command.ExecuteScalar();
				return value is long ? (object)Convert.ToInt32(value) : value;
			}
			catch (SqliteException ex)
			{
				throw new SqlCeException(ex.Message, ex);
			}
		}

		public void Dispose()
		{
			m_Command.Dispose();
		}
	}

	public class SqlCeDataReader : IDisposable
	{
		private readonly SqliteDataReader m_Reader;

		internal SqlCeDataReader(SqliteDataReader reader)
		{
			m_Reader = reader;
		}

		public object this[string name]
		{
			get { return m_Reader[name]; }
		}

		public bool Read()
		{
			return m_Reader.Read();
		}

		public void Dispose()
		{
			m_Reader.Dispose();
		}
	}
}

// Stand-in for System.Data.OleDb's command, reader, adapter and transaction (see OleDbConnection.cs):
// only the members that LorveVan calls, each handing on to Mono.Data.Sqlite.
using System.Data;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbCommand
	{
		private OleDbConnection mConnection;
		private OleDbTransaction mTransaction;
		private string mCommandText;

		public OleDbCommand(string cmdText, OleDbConnection connection) : this(cmdText, connection, null)
		{
		}

		public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction)
		{
			this.mCommandText = cmdText;
			this.mConnection = connection;
			this.mTransaction = transaction;
		}

		public string CommandText
		{
			get
			{
				return this.mCommandText;
			}
			set
			{
				this.mCommandText = value;
			}
		}

		public OleDbDataReader ExecuteReader(CommandBehavior behavior)
		{
			return new OleDbDataReader(this.Run<SqliteDataReader>(delegate(SqliteCommand cmd) { return cmd.ExecuteReader(behavior); }));
		}

		// A command that has run is disposed: SQLite keeps the file of a closed connection open while a command of it lives
		public int ExecuteNonQuery()
		{
			return this.Run<int>(delegate(SqliteCommand cmd) { using (cmd) { return cmd.ExecuteNonQuery(); } });
		}

		public object ExecuteScalar()
		{
			return this.Run<object>(delegate(SqliteCommand cmd) { using (cmd) { return cmd.ExecuteScalar(); } });
		}

		internal T Run<T>(Func<SqliteCommand, T> execute)
		{
			string sql = this.mConnection.Translate(this.mCommandText);
			// This stub gives 0 or null without running anything when Translate returns null, as
			// it does for adding or dropping a constraint; the real OleDbCommand sends every
			// statement to its provider.
			if (sql == null)
			{
				return default(T);
			}
			SqliteCommand cmd = new SqliteCommand(sql, this.mConnection.mConnection);
			if (this.mTransaction != null)
			{
				cmd.Transaction = this.mTransaction.mTransaction;
			}
			try
			{
				return execute(cmd);
			}
			catch (SqliteException e)
			{
				// The real exception carries the provider's own error records; here SQLite's error
				// code becomes the NativeError of a single error.
				throw new OleDbException(e.Message, (int) e.ErrorCode);
			}
		}
	}

	public class OleDbDataReader
	{
		private SqliteDataReader mReader;

		internal OleDbDataReader(SqliteDataReader reader)
		{
			this.mReader = reader;
		}

		public bool HasRows
		{
			get
			{
				return this.mReader.HasRows;
			}
		}

		public int FieldCount
		{
			get
			{
				return this.mReader.FieldCount;
			}
		}

		public bool Read()
		{
			return this.mReader.Read();
		}

		public string GetName(int i)
		{
			return this.mReader.GetName(i);
		}

		// The type that the column declares (SMALLINT Int16, INT Int32, BIGINT Int64, FLOAT Double, REAL Single, MONEY and
		// DECIMAL Decimal, DATETIME DateTime, VARCHAR String)
		public Type GetFieldType(int i)
		{
			return this.mReader.GetFieldType(i);
		}

		public bool IsDBNull(int i)
		{
			return this.mReader.IsDBNull(i);
		}

		public DateTime GetDateTime(int i)
		{
			return this.mReader.GetDateTime(i);
		}

		public string GetString(int i)
		{
			return this.mReader.GetString(i);
		}

		public short GetInt16(int i)
		{
			return this.mReader.GetInt16(i);
		}

		public int GetInt32(int i)
		{
			return this.mReader.GetInt32(i);
		}

		public double GetDouble(int i)
		{
			return this.mReader.GetDouble(i);
		}

		public float GetFloat(int i)
		{
			return this.mReader.GetFloat(i);
		}

		public decimal GetDecimal(int i)
		{
			return this.mReader.GetDecimal(i);
		}

		public long GetInt64(int i)
		{
			return this.mReader.GetInt64(i);
		}

		public byte GetByte(int i)
		{
			return this.mReader.GetByte(i);
		}

		public bool GetBoolean(int i)
		{
			return this.mReader.GetBoolean(i);
		}

		public void Close()
		{
			this.mReader.Close();
		}
	}

	public class OleDbDataAdapter
	{
		private OleDbCommand mSelectCommand;

		public OleDbCommand SelectCommand
		{
			get
			{
				return this.mSelectCommand;
			}
			set
			{
				this.mSelectCommand = value;
			}
		}

		public int Fill(DataSet dataSet)
		{
			return this.mSelectCommand.Run<int>(delegate(SqliteCommand cmd) { using (cmd) { return new SqliteDataAdapter(cmd).Fill(dataSet); } });
		}
	}

	public class OleDbTransaction
	{
		internal SqliteTransaction mTransaction;

		internal OleDbTransaction(SqliteTransaction transaction)
		{
			this.mTransaction = transaction;
		}

		public void Commit()
		{
			this.mTransaction.Commit();
		}

		public void Rollback()
		{
			this.mTransaction.Rollback();
		}
	}
}

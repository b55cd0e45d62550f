// Stand-in for System.Data.OleDb's exception and its errors (see OleDbConnection.cs): SQLite's errors and the
// answers of the Jet and SQL Server stand-ins come out as an OleDbException with one error.
using System.Data.Common;

namespace System.Data.OleDb
{
	public sealed class OleDbException : DbException
	{
		private OleDbErrorCollection mErrors;

		// ErrorCode stays E_FAIL (-2147467259), as DbException sets it
		internal OleDbException(string message, int nativeError) : base(message)
		{
			this.mErrors = new OleDbErrorCollection(new OleDbError(nativeError));
		}

		public OleDbErrorCollection Errors
		{
			get
			{
				return this.mErrors;
			}
		}
	}

	public sealed class OleDbErrorCollection
	{
		private OleDbError[] mErrors;

		internal OleDbErrorCollection(params OleDbError[] errors)
		{
			this.mErrors = errors;
		}

		public int Count
		{
			get
			{
				return this.mErrors.Length;
			}
		}

		public OleDbError this[int index]
		{
			get
			{
				return this.mErrors[index];
			}
		}
	}

	public sealed class OleDbError
	{
		private int mNativeError;

		internal OleDbError(int nativeError)
		{
			this.mNativeError = nativeError;
		}

		public int NativeError
		{
			get
			{
				return this.mNativeError;
			}
		}
	}
}

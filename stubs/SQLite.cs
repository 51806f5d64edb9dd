// Stand-in of the host's SQLite wrapper (SQLite.NET), handing on to Mono.Data.Sqlite. Every value
// comes back as text, as the plug-in reads it.
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;

namespace SQLite.NET
{
	public class SQLiteException : Exception
	{
		public SQLiteException(string strMessage, Exception inner) : base(strMessage, inner)
		{
		}
	}

	public class SQLiteResultSet
	{
		public class Row
		{
			public List<string> fields = new List<string>();
		}

		public List<string> ColumnNames = new List<string>();
		public List<Row> Rows = new List<Row>();

		public string GetField(int iRow, int iColumn)
		{
			return Rows[iRow].fields[iColumn];
		}
	}

	public class SQLiteClient : IDisposable
	{
		private SqliteConnection mConnection;

		public SQLiteClient(string strDatabase)
		{
			string strFile = strDatabase.Replace('\\', Path.DirectorySeparatorChar);
			try
			{
				mConnection = new SqliteConnection("Data Source=" + strFile + ";Version=3");
				mConnection.Open();
			}
			catch (SqliteException ex)
			{
				throw new SQLiteException(ex.Message, ex);
			}
		}

		public SQLiteResultSet Execute(string strSQL)
		{
			SQLiteResultSet results = new SQLiteResultSet();
			try
			{
				using (SqliteCommand command = new SqliteCommand(strSQL, mConnection))
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					for (int i = 0; i < reader.FieldCount; i++)
						results.ColumnNames.Add(reader.GetName(i));
					while (reader.Read())
					{
						SQLiteResultSet.Row row = new SQLiteResultSet.Row();
						for (int i = 0; i < reader.FieldCount; i++)
							row.fields.Add(Convert.ToString(reader.GetValue(i)));
						results.Rows.Add(row);
					}
				}
			}
			catch (SqliteException ex)
			{
				throw new SQLiteException(ex.Message, ex);
			}
			return results;
		}

		public int LastInsertID()
		{
			return int.Parse(Execute("select last_insert_rowid()").GetField(0, 0));
		}

		public void Close()
		{
			mConnection.Close();
		}

		public void Dispose()
		{
			mConnection.Dispose();
		}
	}
}

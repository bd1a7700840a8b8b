using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace CompoundDatabaseClassLibrary
{
	/// <summary>
	/// The compound database, a SQLite file whose tables are in CompoundDatabase.sql
	/// </summary>
	public class CompoundDatabase
	{
		/// <summary>
		/// Open the compound database
		/// </summary>
		/// <param name="filename">The database file, which must exist</param>
		public CompoundDatabase(string filename)
		{
			Connection = new SqliteConnection("Data Source=" + filename + ";FailIfMissing=True");
			Connection.Open();
		}

		internal SqliteConnection Connection { get; }
	}

	/// <summary>
	/// The base of the rows read from the compound database
	/// </summary>
	public abstract class DataRow
	{
	}

	/// <summary>
	/// A method stored for an analysis
	/// </summary>
	public class MethodsDataRow : DataRow
	{
		/// <summary>
		/// The id of the method
		/// </summary>
		public int MethodID { get; set; }

		/// <summary>
		/// The summary of the method
		/// </summary>
		public string Summary { get; set; }
	}

	/// <summary>
	/// A file stored for a method
	/// </summary>
	public class MethodBlobsDataRow : DataRow
	{
		/// <summary>
		/// The extension of the file, without its dot
		/// </summary>
		public string Extension { get; set; }

		/// <summary>
		/// The contents of the file as hexadecimal text
		/// </summary>
		public string Blob { get; set; }
	}

	/// <summary>
	/// Rows read from the compound database for one id
	/// </summary>
	public abstract class Dataset
	{
		private readonly string query;
		private readonly int id;

		/// <summary>
		/// Make a dataset whose query selects the rows for an id given as @id, the row's own id first
		/// </summary>
		protected Dataset(string query, int id)
		{
			this.query = query;
			this.id = id;
		}

		/// <summary>
		/// The rows, keyed by their id in the order read
		/// </summary>
		public Dictionary<int, DataRow> Dic { get; } = new Dictionary<int, DataRow>();

		/// <summary>
		/// Read the rows from the database
		/// </summary>
		public void FillFromDB(CompoundDatabase db)
		{
			using (SqliteCommand command = new SqliteCommand(query, db.Connection))
			{
				command.Parameters.AddWithValue("@id", id);

				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
						Dic.Add(reader.GetInt32(0), ReadRow(reader));
				}
			}
		}

		/// <summary>
		/// Make a row from the columns that the query selects
		/// </summary>
		protected abstract DataRow ReadRow(SqliteDataReader reader);
	}

	/// <summary>
	/// The methods stored for an analysis
	/// </summary>
	public class CompositeMethodsDataset : Dataset
	{
		/// <summary>
		/// Make the dataset for an analysis
		/// </summary>
		public CompositeMethodsDataset(int analysisID)
			: base("SELECT MethodID, Summary FROM Methods WHERE AnalysisID = @id ORDER BY MethodID", analysisID)
		{
		}

		/// <summary>
		/// Make a method row
		/// </summary>
		protected override DataRow ReadRow(SqliteDataReader reader)
		{
			return new MethodsDataRow { MethodID = reader.GetInt32(0), Summary = reader.GetString(1) };
		}
	}

	/// <summary>
	/// The files stored for a method
	/// </summary>
	public class MethodBlobsDataset : Dataset
	{
		/// <summary>
		/// Make the dataset for a method
		/// </summary>
		public MethodBlobsDataset(int methodID)
			: base("SELECT MethodBlobID, Extension, Blob FROM MethodBlobs WHERE MethodID = @id ORDER BY MethodBlobID", methodID)
		{
		}

		/// <summary>
		/// Make a method blob row
		/// </summary>
		protected override DataRow ReadRow(SqliteDataReader reader)
		{
			return new MethodBlobsDataRow { Extension = reader.GetString(1), Blob = reader.GetString(2) };
		}
	}
}

/*
 * Tests of InletMethod against a SQLite database built from CompoundDatabase.sql, found beside the
 * test binaries, and seeded with methods and hexadecimal blobs. They check which method
 * FillInDataset picks, when CheckValidity accepts blobs, and the filenames, file bytes and message
 * from GetListOfFilenames and CreateMethodFiles.
 */
using System;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using Xunit;
using CompoundDatabaseClassLibrary;

namespace InletClassLibrary.Tests
{
	public class InletMethodTests
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		private readonly CompoundDatabase database;

		/// <summary>
		/// A database made from the shipped schema. Analysis 7 has methods 2 (blobs raw and inf) and
		/// 3 (blob txt), analysis 8 has method 5 (no blobs) and analysis 9 has none.
		/// </summary>
		public InletMethodTests()
		{
			// The expected output paths lie under an AcquDB subfolder of the project folder, so it
			// is created before any files are written.
			Directory.CreateDirectory(Path.Combine(folder, "AcquDB"));
			string filename = Path.Combine(folder, "compounds.db");
			SqliteConnection.CreateFile(filename);

			using (SqliteConnection connection = new SqliteConnection("Data Source=" + filename))
			{
				connection.Open();
				Execute(connection, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CompoundDatabase.sql")));
				// The inserts give no column list, so values follow the schema's column order:
				// method id, analysis id, summary.
				foreach (object[] row in new[] { new object[] { 2, 7, "Gradient" }, new object[] { 3, 7, "Second" }, new object[] { 5, 8, "Empty" } })
					Execute(connection, "INSERT INTO Methods VALUES (@p0, @p1, @p2)", row);
				// Blob rows are blob id, method id, extension and hex text; "01FF" becomes the
				// bytes 0x01 and 0xFF.
				foreach (object[] row in new[] { new object[] { 1, 2, "raw", "01FF" }, new object[] { 2, 2, "inf", "6869" }, new object[] { 3, 3, "txt", "41" } })
					Execute(connection, "INSERT INTO MethodBlobs VALUES (@p0, @p1, @p2, @p3)", row);
			}
			database = new CompoundDatabase(filename);
		}

		private static void Execute(SqliteConnection connection, string sql, params object[] values)
		{
			using (SqliteCommand command = new SqliteCommand(sql, connection))
			{
				for (int i = 0; i < values.Length; ++i)
					command.Parameters.AddWithValue("@p" + i, values[i]);
				command.ExecuteNonQuery();
			}
		}

		private MethodBlobsDataset Blobs(int methodID)
		{
			MethodBlobsDataset methodBlobs = new MethodBlobsDataset(methodID);
			methodBlobs.FillFromDB(database);
			return methodBlobs;
		}

		[Fact]
		public void FillInDatasetTakesTheFirstMethodAndItsBlobs()
		{
			MethodsDataRow methodRow = null;
			MethodBlobsDataset methodBlobs = null;

			// Analysis 7 has methods 2 and 3; the query orders by MethodID, so 2 comes first, and
			// its blobs come back in blob id order: raw, then inf.
			Assert.True(InletMethod.FillInDataset(database, 7, ref methodRow, ref methodBlobs));
			Assert.Equal(2, methodRow.MethodID);
			Assert.Equal("Gradient", methodRow.Summary);
			Assert.Equal(new[] { "raw", "inf" }, methodBlobs.Dic.Values.Select(r => ((MethodBlobsDataRow)r).Extension));
		}

		[Fact]
		public void FillInDatasetLeavesTheArgumentsForAnAnalysisWithNoMethod()
		{
			MethodsDataRow givenRow = new MethodsDataRow(), methodRow = givenRow;
			MethodBlobsDataset givenBlobs = new MethodBlobsDataset(1), methodBlobs = givenBlobs;

			// Analysis 9 has no methods, so the call returns false and both ref arguments keep the
			// objects passed in.
			Assert.False(InletMethod.FillInDataset(database, 9, ref methodRow, ref methodBlobs));
			Assert.Same(givenRow, methodRow);
			Assert.Same(givenBlobs, methodBlobs);
		}

		[Fact]
		public void CheckValidityNeedsAnAcquisitionFile()
		{
			// A null method row is passed, so these cases turn only on the blobs: method 5 has
			// none and fails, method 3 has one and passes.
			Assert.False(InletMethod.CheckValidity(null, Blobs(5)));
			Assert.True(InletMethod.CheckValidity(null, Blobs(3)));
		}

		[Fact]
		public void CreateMethodFilesWritesTheListedFiles()
		{
			MethodsDataRow methodRow = new MethodsDataRow { Summary = "Gradient" };
			MethodBlobsDataset methodBlobs = Blobs(2);
			string message = InletMethod.CreateMethodFiles(folder, "run1", methodRow, methodBlobs);
			string[] filenames = InletMethod.GetListOfFilenames(folder, "run1", methodRow, methodBlobs);

			// The message is the summary, Environment.NewLine, then the written names ending in a
			// plain "\n".
			Assert.Equal("Gradient" + Environment.NewLine + "Acquisition files written: run1.raw, run1.inf\n", message);
			Assert.Equal(new[] { folder + @"\AcquDB\run1.raw", folder + @"\AcquDB\run1.inf" }, filenames);
			Assert.Equal(new byte[] { 0x01, 0xFF }, File.ReadAllBytes(Path.Combine(folder, "AcquDB", "run1.raw")));
			Assert.Equal(new byte[] { 0x68, 0x69 }, File.ReadAllBytes(Path.Combine(folder, "AcquDB", "run1.inf")));
		}

		[Fact]
		public void CreateMethodFilesCountsTheFiles()
		{
			MethodsDataRow methodRow = new MethodsDataRow { Summary = "Method" };

			// One file gives the singular wording, and no files gives a sentence with no trailing
			// newline.
			Assert.Equal("Method" + Environment.NewLine + "Acquisition file written: run2.txt\n", InletMethod.CreateMethodFiles(folder, "run2", methodRow, Blobs(3)));
			Assert.Equal("Method" + Environment.NewLine + "No acquisition files were written.", InletMethod.CreateMethodFiles(folder, "run2", methodRow, Blobs(5)));
		}
	}
}

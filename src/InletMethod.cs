using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

using UtilityClassLibrary;
using CompoundDatabaseClassLibrary;

namespace InletClassLibrary
{
	/// <summary>
	/// A module designed to recreate an instrument method or quantitation method from the database
	/// </summary>
	public static class InletMethod
	{
		#region Methods and finders in the database


		/// <summary>
		/// Fill in the method row and its method blobs for an analysis
		/// </summary>
		/// <returns>False if no method was found for the analysis</returns>
		public static bool FillInDataset(CompoundDatabase db, int analysisID, ref MethodsDataRow methodRow, ref MethodBlobsDataset methodBlobs)
		{
			CompositeMethodsDataset methods = new CompositeMethodsDataset(analysisID);
			methods.FillFromDB(db);
			
			// With no method rows, the ref arguments are left exactly as the caller passed them.
			if (methods.Dic.Values.Count < 1)
				return false;

			methodRow = null;
			// Only the first row the dictionary yields is used. Any further methods for the
			// analysis are ignored.
			foreach (DataRow dataRow in methods.Dic.Values)
			{
				methodRow = dataRow as MethodsDataRow;
				break;
			}

			// now make blobs dataset

			methodBlobs = new MethodBlobsDataset(methodRow.MethodID);
			// The blobs are keyed by the chosen row's MethodID, so they always belong to the same
			// method as methodRow.
			methodBlobs.FillFromDB(db);

			return true;
		}


		#endregion
		#region Validity checking

		/// <summary>
		/// Checks that the loaded method is valid
		/// </summary>
		/// <returns>True if loaded method is valid</returns>
		public static bool CheckValidity(MethodsDataRow methodRow, MethodBlobsDataset methodBlobs)
		{
			InletInformation inletInfo = new InletInformation();

			// check that there is at least one acqu file
			return methodBlobs.Dic.Count >= 1;
		}

		#endregion
		#region Data-storage

		/// <summary>
		/// Create a list of filenames corresponding to the files written by CreateMethodFiles
		/// </summary>
		/// <param name="projectName">The Project name</param>
		/// <param name="baseName">The name for the filenames</param>
		/// <returns>List of filenames</returns>
		public static string[] GetListOfFilenames(string projectName, string baseName, MethodsDataRow methodRow, MethodBlobsDataset methodBlobs)
		{

			List<string> filenames = new List<string>();

			foreach (KeyValuePair<int, DataRow> kvp in methodBlobs.Dic)
			{
				MethodBlobsDataRow r = kvp.Value as MethodBlobsDataRow;
				StringBuilder s = new StringBuilder();
				// This path must stay in step with the one built in CreateMethodFiles.
				s.AppendFormat(@"{0}\AcquDB\{1}.{2}", projectName, baseName, r.Extension);
				filenames.Add( s.ToString() );
			}

			return filenames.ToArray();
		}


		/// <summary>
		/// Create the acquisition method files held in the method blobs
		/// </summary>
		/// <param name="projectName">The string containing the project name, in which we will create the files</param>
		/// <param name="baseName">The name for the files (::the name of the current explorer item::)</param>
		/// <returns>A string containing a message about the files written</returns>
		public static string CreateMethodFiles(string projectName, string baseName, MethodsDataRow methodRow, MethodBlobsDataset methodBlobs)
		{
			StringBuilder message = new StringBuilder();
			message.AppendLine(methodRow.Summary);

				if (methodBlobs.Dic.Count > 1)
					message.Append( ResourceClassLibrary.ResourceMgr.GetString("StringInletMethodCreate_MultipleFiles") );
				else if (methodBlobs.Dic.Count == 1)
					message.Append( ResourceClassLibrary.ResourceMgr.GetString("StringInletMethodCreate_OneFile") );
				else
					message.Append( ResourceClassLibrary.ResourceMgr.GetString("StringInletMethodCreate_NoFiles") );

				bool firstTime = true;

				
				foreach (KeyValuePair<int, DataRow> kvp in methodBlobs.Dic)
				{
					MethodBlobsDataRow r = kvp.Value as MethodBlobsDataRow;

					// Each blob becomes one file named baseName plus the blob's extension. Two
					// blobs with the same extension write to the same path, and the later one
					// overwrites the earlier.
					string filename = projectName + @"\AcquDB\" + baseName + @"." + r.Extension;

					if (firstTime)
					{
						message.AppendFormat("{0}", Path.GetFileName(filename));
						firstTime = false;
					}
					else
					{
						message.AppendFormat(", {0}", Path.GetFileName(filename));
					}

					// Blobs are stored as hexadecimal text and turned back into raw bytes before
					// they are written.
					byte[] buffer = Hexadecimal.StringToBinary( r.Blob );

					// open the file and write the reconstructed data
					FileStream stream = File.Create(filename);
					BinaryWriter writer = new BinaryWriter(stream);
					writer.Write(buffer);
					// Closing the stream also releases the writer's data, so the whole buffer is
					// on disk before the next file is opened.
					stream.Close();
				}

				// The trailing newline is only added when file names were listed after the count
				// message.
				if (methodBlobs.Dic.Count > 0)
					message.AppendFormat("\n");

			return message.ToString();
		}

		#endregion
	}
}

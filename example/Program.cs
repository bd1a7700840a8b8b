using System;
using CompoundDatabaseClassLibrary;
using InletClassLibrary;
using ResourceClassLibrary;

namespace InletExample
{
	/// <summary>
	/// Prints the hardware summary for an acquisition file, then recreates the method files of an analysis
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Arguments: the database file, the analysis id, the project folder, the base name and an acquisition file
		/// </summary>
		public static int Main(string[] args)
		{
			InletInformation inletInfo = new InletInformation();
			Console.WriteLine(inletInfo.BuildSummary(args[4], ResourceMgr.Manager));
			Console.WriteLine("Allowed extensions: " + string.Join(" ", inletInfo.GetAllowedExtensions()));

			MethodsDataRow methodRow = null;
			MethodBlobsDataset methodBlobs = null;

			if (!InletMethod.FillInDataset(new CompoundDatabase(args[0]), int.Parse(args[1]), ref methodRow, ref methodBlobs))
			{
				Console.WriteLine("No method is stored for analysis " + args[1]);
				return 1;
			}

			Console.WriteLine("Valid: " + InletMethod.CheckValidity(methodRow, methodBlobs));
			Console.WriteLine(string.Join(Environment.NewLine, InletMethod.GetListOfFilenames(args[2], args[3], methodRow, methodBlobs)));
			Console.Write(InletMethod.CreateMethodFiles(args[2], args[3], methodRow, methodBlobs));
			return 0;
		}
	}
}

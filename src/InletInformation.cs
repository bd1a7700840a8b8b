using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Resources;
using System.Xml;
using System.Threading;

namespace InletClassLibrary
{
	/// <summary>
	/// This class loads the available information about the currently selected pump inlet and associated hardware
	/// </summary>
	///------------------------------------------------------------------------
	public class InletInformation
	{
		#region DLL wrappers

		[DllImport("supportedinlets.dll", EntryPoint="?ReInitialise@@YAXXZ")]
		private static extern void ReInitialise();

		[DllImport("supportedinlets.dll", EntryPoint="?GetPumpName@@YAPBDXZ", CharSet=CharSet.Ansi)]
		private static extern IntPtr GetPumpName();

		[DllImport("supportedinlets.dll", EntryPoint="?GetAutosamplerName@@YAPBDXZ", CharSet=CharSet.Ansi)]
		private static extern IntPtr GetAutosamplerName();

		[DllImport("supportedinlets.dll", EntryPoint="?GetDetector1Name@@YAPBDXZ", CharSet=CharSet.Ansi)]
		private static extern IntPtr GetDetector1Name();

		[DllImport("supportedinlets.dll", EntryPoint="?GetDetector2Name@@YAPBDXZ", CharSet=CharSet.Ansi)]
		private static extern IntPtr GetDetector2Name();

		[DllImport("supportedinlets.dll", EntryPoint="?IsPumpGC@@YAHXZ", CharSet=CharSet.Ansi)]
		private static extern bool	IsPumpGC();

		[DllImport("supportedinlets.dll", EntryPoint="?GetFilenameFilter@@YAPBDXZ", CharSet=CharSet.Ansi)]
		private static extern IntPtr GetFilenameFilter();

		[DllImport("supportedinlets.dll", EntryPoint="?GetRunLength@@YAMPBD@Z", CharSet=CharSet.Ansi)]
		private static extern float GetRunLength(string filename);


		#endregion
		#region Member variables

		bool isGC = false;
		private string inletType = "";
		private string autosamplerType = "";
		private string detectorType1 = "";
		private string detectorType2 = "";
		/// <summary>
		/// This field is static, so every instance shares the filter last loaded by any of them.
		/// </summary>
		private static string filenameFilter ="";
		#endregion
		#region public Properties

		/// <summary>
		/// The name of the inlet; this will be a blank string if none has been selected
		/// </summary>
		public string InletType
		{
			get
			{
				return inletType;
			}
		}
		
		/// <summary>
		/// The name of the autosampler; this will be a blank string if none has been selected
		/// </summary>
		public string AutosamplerType
		{
			get 
			{
				return autosamplerType;
			}
		}

		/// <summary>
		/// The name of the first detector; this will be a blank string if none has been selected
		/// </summary>
		public string DetectorType1
		{
			get
			{
				return detectorType1;
			}
		}

		/// <summary>
		/// The name of the second detector; this will be a blank string if none has been selected
		/// </summary>
		public string DetectorType2
		{
			get
			{
				return detectorType2;
			}
		}

		/// <summary>
		/// Whether or not this is a GC pump
		/// </summary>
		public bool IsGC
		{
			get => isGC;
		}

		/// <summary>
		/// The filter for file open dialog boxes
		/// </summary>
		public static string  FilenameFilter
		{
			get => filenameFilter;
		}

		#endregion
		#region public constants

		/// <summary>
		/// The name of the resource to show when no inlet is present
		/// </summary>
		public static string  NO_INLET = "None";
		#endregion
		#region Member functions

		/// <summary>
		/// Constructor. Loads available information from library
		/// </summary>
		public InletInformation()
		{
			// load from library

			FillFromCurrent();

		}

		/// <summary>
		/// Indicate that the configuration has been updated
		/// </summary>
		public void UpdateConfiguration()
		{
			// The native library has to re-read its configuration before the names are fetched
			// again. Otherwise the old values would be returned.
			ReInitialise();
			FillFromCurrent();
		}
		
		/// <summary>
		/// Fills instance variables from current configuration
		/// </summary>
		public void FillFromCurrent()
		{
			// retrieve the active components

			inletType		= Marshal.PtrToStringAnsi(GetPumpName());
			autosamplerType = Marshal.PtrToStringAnsi(GetAutosamplerName());
			detectorType1	= Marshal.PtrToStringAnsi(GetDetector1Name());
			detectorType2	= Marshal.PtrToStringAnsi(GetDetector2Name());
		
			// set GC flag

			isGC = IsPumpGC();

			// set filter

			filenameFilter = Marshal.PtrToStringAnsi(GetFilenameFilter());

		}

		private void FindAcquitySolventNames(ref StringBuilder s, string fileName, ResourceManager manager)
		{
			// list the names and the format string for each 
			// solvent summary

			string[,] solventSummary = 
							{	
								{
									manager.GetString("StringInletClassLibrary_SolventASummaryFormat", Thread.CurrentThread.CurrentCulture),
									"SolventNameA"
								},
								{
									manager.GetString("StringInletClassLibrary_SolventBSummaryFormat", Thread.CurrentThread.CurrentCulture),
									"SolventNameB"
								},
								{
									manager.GetString("StringInletClassLibrary_SolventCSummaryFormat", Thread.CurrentThread.CurrentCulture),
									"SolventNameC"
								},
								{
									manager.GetString("StringInletClassLibrary_SolventDSummaryFormat", Thread.CurrentThread.CurrentCulture),
									"SolventNameD"
								}
							};

			// load relevant information from the method file

			XmlDocument doc = new XmlDocument();
			// Clearing the resolver stops the method file from pulling in external DTDs or
			// entities while it is loaded.
			doc.XmlResolver = null;
			doc.Load(fileName);

			// Files whose root element is not AcquityBSMMethod give no solvent lines, but they
			// still load and must still be well-formed XML.
			XmlNode root = doc.SelectSingleNode("/AcquityBSMMethod");

			if (root != null)
			{
				// The rows are walked in A to D order, so the summary always lists solvents in
				// that order, and any that are absent from the file are left out.
				for (int i = 0; i < solventSummary.GetLength(0); ++i)
				{
					XmlNode solvent = root.SelectSingleNode(solventSummary[i,1]);

					if (solvent != null)
					{
						// get solvent name

						XmlNodeReader nodeReader = new XmlNodeReader(solvent);
		
						// move to first attribute

						nodeReader.Read();
						// The first Read lands on the solvent element itself, and the second
						// reaches its first child, whose Value is used as the solvent name. An
						// empty element gives no name, and its line is skipped.
						if (nodeReader.Read())
						{
							// Lines are joined with a newline, so one is only inserted once the
							// builder already holds text. This keeps the summary free of a leading
							// blank line.
							if (s.Length > 0)
								s.AppendFormat("\n");

							s.AppendFormat(solventSummary[i,0], nodeReader.Value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Get a summary of the essential hardware setup
		/// </summary>
		/// <param name="filename">The data filename for this acquisition</param>
		/// <param name="manager">The resource manager offering a language-specific resource</param>
		/// <returns>A string containing the summary information</returns>
		public string BuildSummary(string filename, ResourceManager manager)
		{

			StringBuilder s = new StringBuilder();

			if (InletType.Length > 0)
			{
				if (s.Length > 0)
					s.AppendFormat("\n");

				// The pump line is written from a fixed format rather than a resource, so its "GC"
				// or "UPLC" label is never translated.
				s.AppendFormat("{0}: {1}", IsGC?"GC":"UPLC", InletType);
			}

			if (AutosamplerType.Length > 0)
			{
				if (s.Length > 0)
					s.AppendFormat("\n");

				string summary = manager.GetString("StringInletClassLibrary_AutosamplerSummaryFormat", Thread.CurrentThread.CurrentCulture);

				s.AppendFormat(summary, AutosamplerType);
			}
			if (DetectorType1.Length > 0)
			{
				if (s.Length > 0)
					s.AppendFormat("\n");

				string summary = manager.GetString("StringInletClassLibrary_Detector1SummaryFormat", Thread.CurrentThread.CurrentCulture);

				s.AppendFormat(summary, DetectorType1);
			}
			if (DetectorType2.Length > 0)
			{
				if (s.Length > 0)
					s.AppendFormat("\n");

				string summary = manager.GetString("StringInletClassLibrary_Detector2SummaryFormat", Thread.CurrentThread.CurrentCulture);

				s.AppendFormat(summary, DetectorType2);
			}

			// solvent names?

			string[] pumpSupported = GetAllowedExtensions();

			foreach (string extension in pumpSupported)
			{
				// Path.GetExtension includes the leading dot, for example ".xml", so each filter
				// entry has to match that exact form and case to trigger solvent lookup.
				if (Path.GetExtension(filename) == extension)
				{
					FindAcquitySolventNames(ref s, filename, manager);
				}
			}
			
			// show the run length

			float runLength = GetRunLength(filename);

			// A run length of zero or less is treated as unknown and adds no line.
			if (runLength > 0)
			{
				if (s.Length > 0)
					s.AppendFormat("\n");

				string summary = manager.GetString("StringInletClassLibrary_RunLengthSummaryFormat", Thread.CurrentThread.CurrentCulture);

				s.AppendFormat(summary, runLength);
			}


			// return built string

			return s.ToString();
		}

		/// <summary>
		/// Split the filter up into its constituent parts
		/// </summary>
		public string[] GetAllowedExtensions()
		{
			char[] token = {';'};

			// A filter of "a;b" gives two entries. An empty filter gives one empty entry, which
			// matches a filename that has no extension.
			return FilenameFilter.Split(token);


		}

		#endregion
	

	}
}

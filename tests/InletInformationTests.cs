/*
 * Tests of InletInformation that write a configuration file into a fresh temporary folder, publish
 * its path through the SUPPORTEDINLETS_CONFIG environment variable, and then check the hardware
 * properties, allowed extensions and the summary built from an acquisition method file. Because
 * the variable is process-wide, each test sets it through Configure before making the instance it
 * asserts on.
 */
using System;
using System.IO;
using Xunit;
using ResourceClassLibrary;

namespace InletClassLibrary.Tests
{
	public class InletInformationTests
	{
		private const string Hardware = "Pump=Binary Pump\nAutosampler=Sample Manager\nDetector1=PDA\nDetector2=ELSD\nGC=0\nFilter=.acq;.xml\n";
		private const string Method = "<AcquityBSMMethod><SolventNameD>Methanol</SolventNameD><SolventNameB/><SolventNameA>Water</SolventNameA><RunLength>12.5</RunLength></AcquityBSMMethod>";
		/// <summary>
		/// A new GUID-named folder per test class instance, so files written by one test do not
		/// land in another test's folder.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public InletInformationTests()
		{
			Directory.CreateDirectory(folder);
		}

		private string WriteFile(string name, string text)
		{
			string filename = Path.Combine(folder, name);
			File.WriteAllText(filename, text);
			return filename;
		}

		/// <summary>
		/// Points the native library at a new configuration and has it read it, then makes a new InletInformation
		/// </summary>
		private InletInformation Configure(string configuration)
		{
			// A null configuration clears the variable instead of writing a file, which is how the
			// no-hardware case is produced.
			Environment.SetEnvironmentVariable("SUPPORTEDINLETS_CONFIG", configuration == null ? null : WriteFile("inlets.cfg", configuration));
			new InletInformation().UpdateConfiguration();
			return new InletInformation();
		}

		[Fact]
		public void NewInletInformationGivesTheConfiguration()
		{
			// The shared text has GC=0, so it is switched to GC=1 here to see IsGC turn true.
			InletInformation inletInfo = Configure(Hardware.Replace("GC=0", "GC=1"));

			Assert.Equal(new[] { "Binary Pump", "Sample Manager", "PDA", "ELSD" }, new[] { inletInfo.InletType, inletInfo.AutosamplerType, inletInfo.DetectorType1, inletInfo.DetectorType2 });
			Assert.True(inletInfo.IsGC);
			Assert.Equal(new[] { ".acq", ".xml" }, inletInfo.GetAllowedExtensions());
		}

		[Fact]
		public void UpdateConfigurationReadsTheChangedFile()
		{
			InletInformation inletInfo = Configure(Hardware);
			// Overwrites the same inlets.cfg path that Configure published, so the variable still
			// points at the changed file.
			WriteFile("inlets.cfg", "Pump=Quaternary Pump\n");

			inletInfo.UpdateConfiguration();

			Assert.Equal("Quaternary Pump", inletInfo.InletType);
			// The rewritten file has no Autosampler line, and the expected value is an empty
			// string rather than the old one.
			Assert.Equal("", inletInfo.AutosamplerType);
		}

		[Fact]
		public void BuildSummaryListsSolventsOnlyForFilteredFiles()
		{
			InletInformation inletInfo = Configure(Hardware);
			string hardware = "UPLC: Binary Pump\nAutosampler: Sample Manager\nDetector 1: PDA\nDetector 2: ELSD\n";

			// The .xml extension is in the Filter list, so solvent lines are expected: only A and
			// D, because SolventNameB is empty, and in A-then-D order although D comes first in
			// the XML.
			Assert.Equal(hardware + "Solvent A: Water\nSolvent D: Methanol\nRun length: 12.5 min", inletInfo.BuildSummary(WriteFile("method.xml", Method), ResourceMgr.Manager));
			// The .txt extension is not in the Filter list, so only the run length follows the
			// hardware lines.
			Assert.Equal(hardware + "Run length: 12.5 min", inletInfo.BuildSummary(WriteFile("method.txt", Method), ResourceMgr.Manager));
		}

		[Fact]
		public void BuildSummaryWithoutConfigurationHasNoHardwareLines()
		{
			InletInformation inletInfo = Configure(null);

			Assert.Equal("Run length: 12.5 min", inletInfo.BuildSummary(WriteFile("method.xml", Method), ResourceMgr.Manager));
		}
	}
}

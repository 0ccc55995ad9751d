using System;
using System.IO;
using System.Media;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

using UtilityClasses;
using RenreMex.Dialogs;
using BelreTec;
using TalteDor;
using System.Xml.Serialization;

namespace RenreMex
{
	#region ResultsDataSet Class Definition
	/// <summary>
	/// A generic container class to hold a parse of data from a results (eso, csv or mtr) file.
	/// </summary>
	public class ResultsDataSet
	{
		private string _htmlFile;

		#region Public Serialised INSTANCE Variables
		/// <summary>
		/// Gets the interval date calculator.
		/// </summary>
		/// <value>The interval date calculator.</value>
		public IntervalDate MyIntervalDate
		{
			get
			{
				return ResultsFile.TimestepDate;
			}
		}
		/// <summary>
		/// Gets the results file only.
		/// </summary>
		/// <value>The results file only.</value>
		public string ResultsFileNameOnly
		{
			get
			{
				return Path.GetFileName(ResultsFile.FileName);
			}
		}
		/// <summary>
		/// Gets the full path of the results file.
		/// </summary>
		/// <value>The results file full path.</value>
		public string ResultsFileFullPath
		{
			get
			{
				return ResultsFile.FileName;
			}
		}
		/// <summary>
		/// The name of the DRB file, not full path.
		/// </summary>
		/// <value>The file name of the saved results.</value>
		public string SavedResultsFileName
		{
			get;
			set;
		}


		private string _identity;

		/// <summary>
		/// Gets or sets the Identity of this results.
		/// </summary>
		/// <value>The identity.</value>
		public string Identity
		{
			get
			{
				// Falls back to the results file name while no identity has been set, so ToString
				// and display never need a separate null check for that case.
				return _identity ?? ResultsFileNameOnly;
			}
			set
			{
				_identity = value;
			}
		}
		/// <summary>
		/// Gets or sets the name of the html report file used to create the report if any.
		/// </summary>
		/// <value>The name of the html file.</value>
		public string HtmlFileXmlSave
		{
			get
			{
				return _htmlFile;
			}
			set
			{
				_htmlFile = value;
			}
		}
		#endregion
		#region Not Serialised INSTANCE Variables
		/// <summary>
		/// Gets the name of the html for this results file.
		/// </summary>
		/// <value>The name of the HTML.</value>
		public string HtmlName
		{
			get
			{
				if (string.IsNullOrEmpty (_htmlFile))
				{
					return "";
				}

				// The stored value has the form "<results file name>_ds_<report name>" as built by
				// the HtmlFile setter; element 1 is the report part, and a stored value without
				// "_ds_" has no element 1 and throws IndexOutOfRangeException.
				string[] parts = _htmlFile.Split (new string[] { "_ds_" }, StringSplitOptions.None); // removes the results file name
				return Disc.GetFileNameWithoutExtension(parts[1]);
			}
		}
		/// <summary>
		/// Gets a value indicating whether this instance has html.
		/// </summary>
		/// <value><c>true</c> if this instance has html; otherwise, <c>false</c>.</value>
		public bool HasHtml
		{
			get
			{
				return !string.IsNullOrEmpty (_htmlFile);
			}
		}
		#region Variable grid
		/// <summary>
		/// Gets or sets the grid columns.
		/// </summary>
		/// <value>
		/// The grid columns.
		/// </value>
		public List<List<VariableColumns>> VariableGridColumns { get; set; }
		/// <summary>
		/// Gets or sets the last active variable rows that we selected in each tab to display
		/// </summary>
		/// <value>
		/// The last active variable row.
		/// </value>
		public List<int> LastActiveVariableRows { get; set; }
		#endregion
		#endregion

		#region Other Index variables
		/// <summary>
		/// Gets or sets the results file.
		/// </summary>
		/// <value>
		/// The results file.
		/// </value>
		[XmlIgnore]
		public RenlaLorFile ResultsFile { get; set; }
		#endregion

		#region Accessors
		/// <summary>
		/// Gets the start date of the results in DB format.
		/// </summary>
		/// <value>The start date.</value>
		[XmlIgnore]
		public DateTime StartDate
		{
			get
			{
				return ResultsFile.StartDate;
			}
		}
		/// <summary>
		/// Gets the interval date for the end of the real DB results, excluding the DST results.
		/// </summary>
		/// <value>The end date.</value>
		[XmlIgnore]
		public IntervalDate EndDate
		{
			get
			{
				return ResultsFile.EndDate;
			}
		}
		/// <summary>
		/// Gets the date for the start of the results including the DST results from DB
		/// </summary>
		/// <value>The dst start date.</value>
		[XmlIgnore]
		public IntervalDate DstStartDate
		{
			get
			{
				return ResultsFile.DstStartDate;
			}
		}
		/// <summary>
		/// Gets the date for the end of the results including the DST results from DB
		/// </summary>
		/// <value>The dst end date.</value>
		[XmlIgnore]
		public IntervalDate DstEndDate
		{
			get
			{
				return ResultsFile.DstEndDate;
			}
		}
		/// <summary>
		/// Get/Set the FrequencyType of these results
		/// </summary>
		[XmlIgnore]
		public FrequencyType Frequency
		{
			get { return ResultsFile.Frequency; }
			set { ResultsFile.Frequency = value; }
		}

		/// <summary>
		/// Gets or sets the name of the html report file (part of xml so all _ts_ not only _ds_
		/// </summary>
		/// <value>The name of the html file.</value>
		[XmlIgnore]
		public string HtmlFile
		{
			get
			{
				return _htmlFile;
			}
			set
			{
				// Prefixing the results file name ties the report to this data set; HtmlName later
				// splits on "_ds_" to recover the part after it. An empty or null value clears the
				// link to "" rather than null.
				_htmlFile = string.IsNullOrEmpty (value) ? "" : Disc.GetFileNameWithoutExtension(ResultsFile.FileName) + "_ds_" + value;
			}
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ResultsDataSet"/> class.
		/// </summary>
		public ResultsDataSet()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ResultsDataSet"/> class.
		/// </summary>
		/// <param name="inputFile">Either eso or drb file and will be converted to drb format.</param>
		/// <param name="outFolder">The folder required for the results file.</param>
		/// <exception cref="Exception">Thrown is something went wrong</exception>
		public ResultsDataSet(string inputFile, string outFolder)
		{
			// Order matters: CreateResultsFile sets ResultsFile, which GetGridColumns then reads.
			Identity = CreateResultsFile (inputFile, outFolder);

			VariableGridColumns = new List<List<VariableColumns>>();

			GetGridColumns();
		}

		/// <summary>
		/// Gets the variable results for a specific type of result via the keys
		/// </summary>
		/// <param name="freq">The frequency of results required.</param>
		/// <param name="reportType">Type of the report.</param>
		/// <param name="area">The area.</param>
		/// <param name="results">The results.</param>
		/// <returns></returns>
		public bool GetVariableResults(FrequencyType freq, string reportType, string area, out double[] results)
		{
			results = null;

			try
			{
				// Setting Frequency changes the shared file state, so it stays at freq after this
				// call returns.
				ResultsFile.Frequency = freq;
				ResultsFile.GetVariableResults(reportType, area, out results);
			}
			catch (Exception ex)
			{
				Utils.Failed(ex.Message);
				// The failure is reported to the user here; callers only need to check the return
				// value, and results is left null.
				return false;
			}
			return true;
		}

		/// <summary>
		/// Dumps the binary file to a simple text file for debug.
		/// </summary>
		/// <param name="folder">The folder where the file should be copied.</param>
		public void DumpBinaryFileToAscii(string folder)
		{
			if (ResultsFile == null)
			{
				MessageBox.Show (LocalisedText.Current["14580"]);
				return;
			}

			string file = Path.Combine(folder, "ResultsViewerBinary.dump");
			ResultsFile.DumpFile(file);
			MessageBox.Show (LocalisedText.Current["14581"] + " '" + file + "' " + LocalisedText.Current["14582"]);
		}

		/// <summary>
		/// Removes this results file from disc.
		/// </summary>
		/// <returns><c>true</c> on success, <c>false</c> on failure</returns>
		public bool RemoveDrb()
		{
			try
			{
				// The file is closed first so the delete is not blocked by its own open handle.
				ResultsFile.Close();
				File.Delete (ResultsFile.FileName);
			}
			catch(Exception ex)
			{
				RenlaLorForm.HandleException (LocalisedText.Current["14586"] + " '" + ResultsFile.FileName + "'", ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Return identity as the string representation of this object.
		/// </summary>
		/// <returns>System.String that represents this instance.</returns>
		public override string ToString()
		{
			string name = "";

			if (!string.IsNullOrEmpty (Identity))
			{
				name = Identity;
			}

			return name;
		}

		// To allow the editing of the real DRB file name we will refer to the relative path name only to locate the DRB file
		// the full path of the drb and and of the saved results file will not be serialised in the DSR file
		/// <summary>
		/// Called by the serialisation process to get objects ready to be serialised.
		/// </summary>
		public void PrepareForSave()
		{
			// Only the bare file name is stored; PrepareForLoad joins it to whatever temp folder
			// is current, so the .drb can be moved or renamed alongside the session.
			SavedResultsFileName = Path.GetFileName (ResultsFileFullPath);
		}

		/// <summary>
		/// Called by the serialisation process to get objects ready after they have been deserialised.
		/// </summary>
		/// <param name="tempPath">The file path of the folder where the results should be created.</param>
		public void PrepareForLoad(string tempPath)
		{
			// A fresh file object is always created, even with no saved name, so accessors that
			// dereference ResultsFile do not hit null after loading.
			ResultsFile = new RenlaLorFile();
			if (SavedResultsFileName != null)
				ResultsFile.InitialiseDRB (Path.Combine (tempPath, SavedResultsFileName));
		}

		private static int CompareReportType(VariableColumns a, VariableColumns b)
		{
			return string.Compare (a.ReportType, b.ReportType, StringComparison.Ordinal);
		}

		/// <summary>
		/// Builds one sorted column list per frequency, in the fixed order TimeStep, Hourly, Daily,
		/// Monthly, RunPeriod, so VariableGridColumns[(int)freq] is that frequency's list.
		/// </summary>
		private void GetGridColumns()
		{
			// load the standard freqencies that we will be interested in
			IList<FrequencyType> list = new List<FrequencyType>() { FrequencyType.TimeStep, 
																	FrequencyType.Hourly, 
																	FrequencyType.Daily, 
																	FrequencyType.Monthly, 
																	FrequencyType.RunPeriod };

			foreach (FrequencyType freq in list)
			{
				List<VariableColumns> gridColumns = ResultsFile.GetResultsVariableLabels (freq).Select (rv => new VariableColumns (rv.reportType, rv.area, rv.unit)).ToList();
				// Ordinal sort groups columns by report type independent of culture; List.Sort is
				// not stable, so rows with equal report types may come out in any order.
				gridColumns.Sort (CompareReportType);

				VariableGridColumns.Add (gridColumns);
			}
		}

		/// <summary>
		/// Sets up the results file xml file required.
		/// </summary>
		/// <param name="inputFile">The input file whic should be eso or drb.</param>
		/// <param name="outFolder">The out folder.</param>
		/// <returns>The identity of the results created.</returns>
		/// <exception cref="Exception">Thrown if somthing went wrong with creating loading the results file</exception>
		private string CreateResultsFile(string inputFile, string outFolder)
		{
			string filename = Disc.GetFileNameWithoutExtension(inputFile);
			string inputName = filename;
			string newFileName = null;

			if (filename != null)
			{
				filename = filename.Replace("#", "(HaSh)");  // '#'s cause problem when loading the .drb file
			}

			string safeInputName = filename;
			string drbName = Path.Combine (outFolder, filename + ".drb");

			// Loops until the name is free, so an existing .drb is never overwritten; each clash
			// beeps and asks again, and cancelling aborts the whole construction with an
			// exception.
			while (File.Exists (drbName))
			{
				SystemSounds.Beep.Play();

				// The prompt is always seeded with the original input name, not the last rejected
				// one.
				DialogResult result = TalteDorControl.GetItemFromDialog ("", LocalisedText.Current["14583"], inputName, out newFileName); // cannot have a file with same name '!'
				if (result != DialogResult.OK)
				{
					throw new Exception (LocalisedText.Current["14584"] + " '" + safeInputName + "' " + LocalisedText.Current["14585"]);
				}

				// If the dialog returns OK with no name, the same drbName is tested again and the
				// loop repeats.
				if (newFileName != null)
				{
					// The same '#' substitution is applied to a typed name so it cannot
					// reintroduce the character the first replace removed.
					filename = newFileName.Replace ("#", "(HaSh)");
				}

				drbName = Path.Combine (outFolder, filename + ".drb");
			}

			ResultsFile = new RenlaLorFile();

			try
			{
				// Creates the output folder if it is absent; this does nothing when it already
				// exists.
				Directory.CreateDirectory (outFolder);

				// The comparison ignores case, so ".ESO" is imported too.
				if (string.Equals (Path.GetExtension (inputFile), ".eso", StringComparison.OrdinalIgnoreCase))
				{
					ResultsFile.ImportESOResults (inputFile, drbName);
				}
				else
				{
					File.Copy (inputFile, drbName);
					ResultsFile.InitialiseDRB (drbName);
				}
			}
			catch (Exception ex)
			{
				// Closes the half-initialised file before rethrowing so the caller sees a single
				// localised message with the inner error text.
				ResultsFile.Close();
				throw new Exception (LocalisedText.Current["14586"] + ": " + ex.Message);
			}

			// Identity is the name the user typed or the input name, both without the "(HaSh)"
			// substitution, so it can differ from the .drb file name on disc.
			return newFileName ?? inputName;
		}
	}
	#endregion

	#region TabSetting
	/// <summary>
	/// Records the setting of an active Tab
	/// </summary>
	public class TabSetting
	{
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="TabSetting"/> is zoomed.
		/// </summary>
		/// <value>
		///   <c>true</c> if zoomed; otherwise, <c>false</c>.
		/// </value>
		public bool Zoomed { get; set; }
		/// <summary>
		/// Gets or sets the minimum X.
		/// </summary>
		/// <value>
		/// The minimum X.
		/// </value>
		public double MinX { get; set; }
		/// <summary>
		/// Gets or sets the maximum X.
		/// </summary>
		/// <value>
		/// The maximum X.
		/// </value>
		public double MaxX { get; set; }
		/// <summary>
		/// Gets or sets the minimum Y.
		/// </summary>
		/// <value>
		/// The minimum Y.
		/// </value>
		[XmlIgnore]
		public double MinY { get; set; }
		/// <summary>
		/// Gets or sets the maximum Y.
		/// </summary>
		/// <value>
		/// The maximum Y.
		/// </value>
		[XmlIgnore]
		public double MaxY { get; set; }

		/// <summary>
		/// Gets or sets the subset.
		/// </summary>
		/// <value>
		/// The subset.
		/// </value>
		public int Subset { get; set; }
		/// <summary>
		/// Gets or sets the data point.
		/// </summary>
		/// <value>
		/// The data point.
		/// </value>
		public int DataPoint { get; set; }
	}
	#endregion
}

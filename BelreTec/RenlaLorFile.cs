using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UtilityClasses;

namespace BelreTec
{
	/// <summary>
	///  Reads old (DRB) files
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class RenlaLorFile : IRenlaLorFile
	{
		private const int FrequencyCount = 5;
		private const int DateBlockSize = 8;
		private const int EmptyStartDate = 0x53535353;
		internal const int EmptyEndDate = 0x45454545;
		internal const uint EmptyDstStart = 0xD1D1D1D1;
		internal const uint EmptyDstEnd = 0xD2D2D2D2;
		public string FileName { get; set; }

		private FrequencyType _frequency;
		public FrequencyType Frequency
		{
			get { return _frequency; }
			set { _frequency = value; }
		}

		/// <summary>
		/// Access to check if frequency exists
		/// </summary>
		public bool FrequencyIsValid
		{
			get
			{
				return ((int)_frequency >= 0) && ((int)_frequency < FrequencyCount);
			}
		}

		/// <summary> Gets the common resolution frequencies given a set of results files </summary>
		[ComVisible(false)]
		public static List<FrequencyType> GetCommonFrequencies(List<RenlaLorFile> resultsObjects)
		{
			var table = new Dictionary<FrequencyType, int>();

			// Store the frequencies of each resolution
			foreach (var reader in resultsObjects)
			{
				foreach (var possibleRF in reader.PossibleRFs)
				{
					if (!table.ContainsKey(possibleRF))
						table.Add(possibleRF, 0); // Add key
					table[possibleRF]++; // Increment frequency
				}
			}

			// Return the frequencies which are common to all objects
			return (from pair in table
					where pair.Value == resultsObjects.Count
					select pair.Key).ToList();
		}

		readonly IndexedString _areas = new IndexedString();
		readonly IndexedString _reportTypes = new IndexedString();
		readonly IndexedString _units = new IndexedString();
		readonly IndexedString _schedules = new IndexedString();
		readonly List<ReaderDataset> _readerDatasets = new List<ReaderDataset>();
		readonly WriterDataset[] _writerDatasets = new WriterDataset[FrequencyCount];
		BinaryReader _resultsIn;
		IntervalDate _dstStart;
		IntervalDate _dstEnd;
		string[] _fields;
		int _epReportCode;
		bool _mainRecordRead;
		StreamReader _epInput;
		BinaryWriter _resultsOut;
		bool _daylightSavings;
		long _dstStartDateOffset;
		long _dstEndDateOffset;
		readonly char[] _bracketDelims = { '[', ']' };
		static readonly Dictionary<string, FrequencyType> StringFreqs =
			new Dictionary<string, FrequencyType>
			{
				{ "timestep", FrequencyType.TimeStep },
				{ "hourly", FrequencyType.Hourly },
				{ "daily", FrequencyType.Daily },
				{ "monthly", FrequencyType.Monthly },
				{ "runperiod", FrequencyType.RunPeriod}
			};

		#region ReaderClasses

		class ReaderDataset : DatasetBase
		{
			public int DataSize { get; set; }
			public long DataStart { get; set; }
			/// <summary>
			/// A frequency whose pointer is long.MinValue was not written to the file, and it has
			/// no header or data.
			/// </summary>
			public override bool IsRequired { get { return Offset != long.MinValue; } }
			public FrequencyType Type { get; set; }
			public List<ResultsVariable> Variables { get; private set; }
			public ReaderDataset()
				: base()
			{
				Variables = new List<ResultsVariable>();
			}
			public int GetIndex(int area, int reportType)
			{
				for (int i = 0; i < Variables.Count; i++)
				{
					if (Variables[i].AreaIndex == area && Variables[i].ReportTypeIndex == reportType)
						return i;
				}
				return -1;
			}
		}

		#endregion

		#region Write classes
		class WriterResultsVariable : ResultsVariable
		{
			public WriterResultsVariable(int eplusIndex,
										 int areaId,
										 int reportTypeId,
										 int unitId,
										 int scheduleId,
										 int expectedFields)
			{
				EPlusIndex = eplusIndex;
				AreaIndex = areaId;
				ReportTypeIndex = reportTypeId;
				UnitIndex = unitId;
				ScheduleIndex = scheduleId;
				ExpectedFields = expectedFields;
			}
			public int EPlusIndex { get; private set; }
			int ExpectedFields { get; set; }
		}
		class WriterDataset : DatasetBase
		{
			private readonly Dictionary<int, WriterResultsVariable> _resultsVariables = new Dictionary<int, WriterResultsVariable>();
			private readonly List<int> _resultIds = new List<int>();
			public WriterDataset()
				: base()
			{
				// MinValue marks a dataset with no intervals counted yet. If the count stays at 0
				// the dataset is never written, and its offset stays long.MinValue in the file's
				// pointer table.
				IntervalCount = int.MinValue;
				Offset = long.MinValue;
				CurrentInterval = -1;
			}
			long StartDateOffset { get; set; }
			long EndDateOffset { get; set; }
			public override bool IsRequired { get { return IntervalCount > 0; } }
			public bool IsFirstInterval { get { return CurrentInterval == 0; } }
			public int CurrentInterval { get; set; }
			public long ResultsOffset { get; set; }
			public override int ResultVariableCount { get { return _resultIds.Count; } }
			public WriterResultsVariable GetResultByIndex(int index)
			{
				return _resultsVariables[_resultIds[index]];
			}
			public int GetResultIndex(int reportCode)
			{
				return _resultsVariables[reportCode].EPlusIndex;
			}
			public void Add(int reportCode,
							int areaId,
							int reportTypeId,
							int unitId,
							int scheduleId,
							int dataFieldsExpected)
			{
				_resultIds.Add(reportCode);
				// EPlusIndex is the variable's position in this dataset. It is used to place the
				// variable's values block.
				var resultVariable = new WriterResultsVariable(_resultIds.Count - 1, areaId, reportTypeId, unitId, scheduleId, dataFieldsExpected);
				_resultsVariables.Add(reportCode, resultVariable);
			}
			/// <summary>
			/// Seeks to the reserved slot and then restores the position, so writes that are still
			/// in progress are not moved.
			/// </summary>
			public void WriteStartDate(BinaryWriter bw)
			{
				long savedPosition = bw.BaseStream.Position;
				bw.BaseStream.Position = StartDateOffset;
				StartDate.Write(bw);
				bw.BaseStream.Position = savedPosition;
			}
			public void WriteEndDate(BinaryWriter bw)
			{
				long savedPosition = bw.BaseStream.Position;
				bw.BaseStream.Position = EndDateOffset;
				EndDate.Write(bw);
				bw.BaseStream.Position = savedPosition;
			}

			/// <summary>
			/// Block layout: variable count, interval count, value size, then an 8-int start date
			/// and an 8-int end date, followed by the values. The date slots are filled with marker
			/// values and patched later through the saved offsets.
			/// </summary>
			public void WriteHeader(BinaryWriter bw)
			{
				Offset = bw.BaseStream.Position;
				bw.Write(_resultIds.Count);
				bw.Write(IntervalCount);
				bw.Write(sizeof(double));
				StartDateOffset = bw.BaseStream.Position;
				for (int i = 0; i < DateBlockSize; i++)
					bw.Write(EmptyStartDate);
				EndDateOffset = bw.BaseStream.Position;
				for (int i = 0; i < DateBlockSize; i++)
					bw.Write(EmptyEndDate);
				ResultsOffset = bw.BaseStream.Position;
			}
		}
		#endregion

		/// <summary> Gets a list of the possible report frequencies contained in a file </summary>
		public FrequencyType[] PossibleRFs { get; private set; }

		/// <summary> Gets the interval count </summary>
		public int IntervalCount
		{
			// These properties index by Frequency without checking it. An unset or invalid
			// Frequency throws.
			get { return _readerDatasets[(int)Frequency].IntervalCount; }
		}

		/// <summary> The start date </summary>
		public DateTime StartDate
		{
			get { return _readerDatasets[(int)Frequency].StartDate.StartDate; }
		}

		/// <summary> The end date </summary>
		public IntervalDate EndDate
		{
			get { return _readerDatasets[(int)Frequency].EndDate; }
		}

		/// <summary>
		/// Gets the daylight savings start date
		/// </summary>
		public IntervalDate DstStartDate
		{
			get
			{
				// The month field still holding the filler means no DST change was recorded, and
				// null is returned.
				return (_dstStart != null && ((uint)_dstStart.Month).Equals(EmptyDstStart)) ? null : _dstStart;
			}
			set { _dstStart = value; }
		}
		/// <summary>
		/// Gets the daylight savings end date
		/// </summary>
		public IntervalDate DstEndDate
		{
			get
			{
				return (_dstEnd != null && ((uint)_dstEnd.Month).Equals(EmptyDstEnd)) ? null : _dstEnd;
			}
			set { _dstEnd = value; }
		}

		/// <summary> Gets the timestep date </summary>
		public IntervalDate TimestepDate
		{
			get { return _readerDatasets[(int)Frequency].StartDate; }
		}

		/// <summary> Gets an array of the area labels </summary>
		public string[] Areas
		{
			get { return _areas.StringArray; }
		}
		/// <summary> Gets an array of the report type labels </summary>
		/// <remarks> Report type means the type of physical quantity represented by an outcome </remarks>
		public string[] ReportTypes
		{
			get { return _reportTypes.StringArray; }
		}
		/// <summary> Gets an array of the unit labels </summary>
		/// <remarks> This tells the unit of the measurements </remarks>
		public string[] Units
		{
			get { return _units.StringArray; }
		}

		/// <summary>
		/// Close input read data
		/// </summary>
		public void Close()
		{
			if (_epInput != null)
				_epInput.Close();
			if (_resultsIn != null)
			{
				_resultsIn.Close();
				_resultsIn = null;
			}
		}

		/// <summary>
		/// Creates a text file containing code names
		/// </summary>
		public void DumpFile(string dumpFile)
		{
			OpenDRB();
			_resultsIn.BaseStream.Position = 0L;
			var resultsFrequencies = new List<long>();
			using (TextWriter writer = new StreamWriter(new FileStream(dumpFile, FileMode.Create)))
			{
				//Defaulting to first version of the DRB to support older files
				int version = 1;
				int dataTag = _resultsIn.ReadInt32();
				if (dataTag == DrbConstants.HeaderTag)
				{
					version = StrToInt32(_resultsIn.ReadString());
				}
				writer.WriteLine(@"***** DRB Version: {0}", version);
				_resultsIn.BaseStream.Position = DrbConstants.GetOffsetForFrequencyBlock(version);
				writer.Write(@"Frequency offsets: ");
				for (int i = 0; i < FrequencyCount; i++)
				{
					resultsFrequencies.Add(_resultsIn.ReadInt64());
					writer.Write(@"{0}, ", resultsFrequencies[i]);
				}
				writer.WriteLine();
				writer.WriteLine(@"String tables offset: {0}", _resultsIn.ReadInt64());
				if (version > 1)
				{
					var dstStart = new IntervalDate(_resultsIn);
					writer.WriteLine(@"***** Daylight Savings Start Date = " + dstStart);
					var dstEnd = new IntervalDate(_resultsIn);
					writer.WriteLine(@"***** Daylight Savings End Date = " + dstEnd);
				}
				for (int rf = 0; rf < FrequencyCount; rf++)
				{
					writer.WriteLine();
					if (resultsFrequencies[rf] == long.MinValue)
					{
						writer.WriteLine(@"***** Report Frequency {0} was not requested", rf);
						continue;
					}
					// Blocks are assumed to be contiguous and in frequency order, so the stream is
					// read sequentially rather than seeking to each pointer.
					var frequencyBlockStart = _resultsIn.BaseStream.Position;
					int variableCount = _resultsIn.ReadInt32();
					int intervalCount = _resultsIn.ReadInt32();
					int dataSize = _resultsIn.ReadInt32();
					writer.WriteLine(
						@"***** Report Frequency(offset={4}) {0}: variables={1}, intervals={2}, data size={3}",
						(FrequencyType)rf, variableCount, intervalCount, dataSize, frequencyBlockStart);
					var startDate = new IntervalDate(_resultsIn);
					writer.WriteLine(@"***** Start Date = " + startDate);
					if (version > 1)
					{
						var endDate = new IntervalDate(_resultsIn);
						writer.WriteLine(@"***** End Date = " + endDate);
					}
					// dump results
					int r, i;
					for (r = 0; r < variableCount; r++)
					{
						writer.Write(@"Report Variable(offset={1}) {0}:  ", r, _resultsIn.BaseStream.Position);
						for (i = 0; i < intervalCount; i++)
						{
							var value = _resultsIn.ReadDouble();
							writer.Write(@"{0}, ",
								value.Equals(double.MinValue) ? @"MV" : value.ToString(CultureInfo.InvariantCulture));
						}
						writer.WriteLine();
					}
					writer.WriteLine();
					// dump indexes
					writer.Write(@"String tables indexes (offset={0}): ", _resultsIn.BaseStream.Position);
					var areaGroups = new Dictionary<string, List<string>>();
					for (int j = 0; j < variableCount; j++)
					{
						int areaIndex = _resultsIn.ReadInt32();
						int reportTypeIndex = _resultsIn.ReadInt32();
						int unitIndex = _resultsIn.ReadInt32();
						writer.Write(@"{0}=({1},{2},{3}), ", j, areaIndex, reportTypeIndex, unitIndex);
						// Separate reportType from its unit:
						var expandedName = @"" + j + @" = " + ReportTypes[reportTypeIndex] + @"(" + Units[unitIndex] + @")";
						// Group by area
						var area = Areas[areaIndex].ToUpper();
						if (!areaGroups.ContainsKey(area))
						{
							areaGroups.Add(area, new List<string>());
						}
						areaGroups[area].Add(expandedName);
					}
					writer.WriteLine();
					writer.WriteLine(@"Indexes by Area, expanded:");
					foreach (var areaGroup in areaGroups)
					{
						writer.WriteLine(areaGroup.Key+@":");
						foreach (var line in areaGroup.Value)
						{
							writer.WriteLine("\t" + line);
						}
					}
					writer.WriteLine();
				}
				// dump string tables
				DumpStringTable(writer, "Area", _resultsIn.BaseStream.Position);
				DumpStringTable(writer, "Report Type", _resultsIn.BaseStream.Position);
				DumpStringTable(writer, "Unit", _resultsIn.BaseStream.Position);
				DumpStringTable(writer, "Schedule", _resultsIn.BaseStream.Position);
			}
			Close();
		}

		/// <summary> Gets results associated with a specific variable </summary>
		/// <param name="reportType">Report type</param>
		/// <param name="area">Specific area</param>
		/// <param name="results">Returns results values</param>
		/// <returns>False if the data is not available</returns>
		public bool GetVariableResults(string reportType, string area, out double[] results)
		{
			results = null;
			if (!HasResults(Frequency))
				return false;
			var resultsObject = GetReportFreqObject(Frequency);
			if (resultsObject == null)
				return false;
			int areaIndex = _areas.GetIndex(area);
			if (areaIndex == -1)
				return false;
			int typeIndex = _reportTypes.GetIndex(reportType);
			if (typeIndex == -1)
				return false;
			int varIndex = resultsObject.GetIndex(areaIndex, typeIndex);
			if(varIndex == -1)
				return false;
			OpenDRB();
			// Values for one variable are contiguous. For example, variable 3 with 24 intervals of
			// 8 bytes starts 576 bytes after DataStart.
			_resultsIn.BaseStream.Position = resultsObject.DataStart + (long)varIndex * resultsObject.IntervalCount * resultsObject.DataSize;
			var values = new List<double>();
			for (int i = 0; i < resultsObject.IntervalCount; i++)
			{
				values.Add(_resultsIn.ReadDouble());
			}
			results = values.ToArray();
			Close();
			return true;
		}

		/// <summary>
		/// Gets the Areas of a given report frequency
		/// </summary>
		public string[] GetAreas(FrequencyType reportFreq)
		{
			var reportObject = GetReportFreqObject(reportFreq);
			if (reportObject == null) return null;

			var result = new List<string>();
			foreach (ResultsVariable i in reportObject.Variables)
			{
				string area = _areas[i.AreaIndex];
				if (!result.Contains(area))
				{
					result.Add(area);
				}
			}
			result.Sort();
			return result.ToArray();
		}

		/// <summary>
		/// Gets the report types of a given frequency and area
		/// </summary>
		/// <param name="reportFreq">Report frequency</param>
		/// <param name="area">User supplied area</param>
		public string[] GetReportTypes(FrequencyType reportFreq, string area)
		{
			var reportObject = GetReportFreqObject(reportFreq);
			if (reportObject == null) return null;

			int areaIndex = _areas.GetIndex(area);
			var reportTypes = (from i in reportObject.Variables where i.AreaIndex == areaIndex select _reportTypes[i.ReportTypeIndex]).ToList();
			reportTypes.Sort();
			return reportTypes.ToArray();
		}

		/// <summary> Opens the results file </summary>
		/// <exception cref="Exception">If file could not be opened</exception>
		public void OpenDRB()
		{
			try
			{
				var inputStream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				_resultsIn = new BinaryReader(inputStream);
			}
			catch (Exception e)
			{
				throw new Exception("Failed to open file '" + FileName + "', message is '" + e.Message + "'");
			}
		}

		/// <summary>
		/// Opens .drb file
		/// </summary>
		public void InitialiseDRB(string file)
		{
			FileName = file;
			InitialiseDRB();
		}
		/// <summary>
		/// Gets the number of intervals of a given report frequency level
		/// </summary>
		/// <param name="reportFreq">Report frequency</param>
		public int GetIntervalCount(FrequencyType reportFreq)
		{
			var reportObject = GetReportFreqObject(reportFreq);
			return reportObject != null ? reportObject.IntervalCount : 0;
		}
		/// <summary>
		/// Gets the start date of a given report frequency level
		/// </summary>
		/// <param name="reportFreq">Report frequency</param>
		public IntervalDate GetStartDate(FrequencyType reportFreq)
		{
			var reportObject = GetReportFreqObject(reportFreq);
			return reportObject != null ? reportObject.StartDate : null;
		}

		/// <summary>
		/// Gets the main name attributes of a given report frequency
		/// </summary>
		/// <param name="freq">Frequency (TimeStep, Hourly, Daily, Monthly or RunPeriod frequencies only)</param>
		public List<ResultVar> GetResultsVariableLabels(FrequencyType freq)
		{
			if ((int)freq < 0 || (int)freq >= FrequencyCount)
				throw new Exception("Invalid frequency supplied");
			var result = new List<ResultVar>();
			int id = 0;
			foreach (ResultsVariable resultsVariable in _readerDatasets[(int)freq].Variables)
			{
				result.Add(new ResultVar { id = id, reportType = _reportTypes[resultsVariable.ReportTypeIndex], area = _areas[resultsVariable.AreaIndex], unit = _units[resultsVariable.UnitIndex] });
				id++;
			}

			return result;
		}

		/// <summary>
		/// Initialise the Results File
		/// </summary>
		private void InitialiseDRB()
		{
			//Defaulting to first version of the DRB to support older files
			int version = 1;
			OpenDRB();
			PossibleRFs = null;
			_resultsIn.BaseStream.Position = 0L;
			int firstValue = _resultsIn.ReadInt32();
			if (firstValue == DrbConstants.HeaderTag)
			{
				version = StrToInt32(_resultsIn.ReadString());
			}
			// Both versions keep the frequency pointers at an offset that depends on the version.
			// Version 1 files have no header tag, so the first int is data.
			_resultsIn.BaseStream.Position = DrbConstants.GetOffsetForFrequencyBlock(version);
			switch (version)
			{
				case(1):
					ReadVersion1();
					break;
				case(2):
					ReadVersion2();
					break;
				default:
					throw new Exception($"Unknown DRB version ({version})");
			}
			ReadReportVariableInfo(version);
			Close();
			PossibleRFs = GetPossibleReportFrequencies();
		}
		/// <summary>
		/// Reads a version 1 DRB file
		/// </summary>
		private void ReadVersion1()
		{
			// A second file read into this instance replaces the first one's datasets and tables.
			_readerDatasets.Clear();
			_areas.Clear();
			_reportTypes.Clear();
			_units.Clear();
			_schedules.Clear();
			for (int i = 0; i < FrequencyCount; i++)
			{
				_readerDatasets.Add(new ReaderDataset
				{
					Offset = _resultsIn.ReadInt64(),
					Type = (FrequencyType)i
				});
			}
			_resultsIn.BaseStream.Position = _resultsIn.ReadInt64();
			ReadStringTable(_areas);
			ReadStringTable(_reportTypes);
			ReadStringTable(_units);
			ReadStringTable(_schedules);
		}
		/// <summary>
		/// Reads a version 2 DRB file
		/// </summary>
		private void ReadVersion2()
		{
			ReadVersion1();
			// Version 2 keeps the DST bounds at a fixed offset. Seeking there is needed because
			// ReadVersion1 leaves the stream at the end of the string tables.
			_resultsIn.BaseStream.Position = DrbConstants.GetOffsetForDstBlock(2);
			DstStartDate = new IntervalDate(_resultsIn);
			DstEndDate = new IntervalDate (_resultsIn);
		}
		/// <summary>
		/// Dump a string table
		/// </summary>
		private void DumpStringTable(TextWriter output, string name, long offset)
		{
			output.WriteLine();
			output.WriteLine(@"***** " + name + @" string table(offset={0}):", offset);
			int entries = _resultsIn.ReadInt32();
			for (int i = 0; i < entries; i++)
				output.WriteLine(@"{0}: ""{1}""", i, _resultsIn.ReadString());
		}

		#region Private extraction routines
		/// <summary>
		/// Gets possible reporting frequencies
		/// </summary>
		/// <returns></returns>
		private FrequencyType[] GetPossibleReportFrequencies()
		{
			return _readerDatasets
				.Where(rf => rf.IsRequired)
				.Select(rf => rf.Type)
				.ToArray();
		}

		/// <summary>
		/// Checks if there are results of a given frequency
		/// </summary>
		/// <param name="freq">Report frequency</param>
		/// <returns></returns>
		private bool HasResults(FrequencyType freq)
		{
			return (_readerDatasets[(int)freq].Offset != long.MinValue);
		}

		/// <summary>
		/// Reads in all report variable lists into dataset containers
		/// </summary>
		/// <param name="version"></param>
		private void ReadReportVariableInfo(int version)
		{
			foreach (var dataset in _readerDatasets.Where((dataSet) => dataSet.IsRequired))
			{
				_resultsIn.BaseStream.Position = dataset.Offset;
				dataset.ResultVariableCount = _resultsIn.ReadInt32();
				dataset.IntervalCount = _resultsIn.ReadInt32();
				dataset.DataSize = _resultsIn.ReadInt32();
				dataset.StartDate = new IntervalDate(_resultsIn);
				dataset.StartDate.IntervalCount = dataset.IntervalCount;
				if (version > 1)
				{
					dataset.EndDate = new IntervalDate(_resultsIn);
					dataset.EndDate.IntervalCount = dataset.IntervalCount;
				}
				dataset.DataStart = _resultsIn.BaseStream.Position;
				// The values are skipped to reach the index triples that follow. Each value is
				// read later, on demand, from DataStart.
				_resultsIn.BaseStream.Position = dataset.DataStart +
											(long)dataset.ResultVariableCount * dataset.IntervalCount * dataset.DataSize;
				for (int r = 0; r < dataset.ResultVariableCount; r++)
				{
					dataset.Variables.Add(new ResultsVariable
					{
						AreaIndex = _resultsIn.ReadInt32(),
						ReportTypeIndex = _resultsIn.ReadInt32(),
						UnitIndex = _resultsIn.ReadInt32()
					});
				}
			}
		}

		/// <summary>
		/// Reads a String table
		/// </summary>
		private void ReadStringTable(IndexedString table)
		{
			int entries = _resultsIn.ReadInt32();
			for (int i = 0; i < entries; i++)
				table.Add(_resultsIn.ReadString());
		}
		/// <summary>
		/// Gets a report frequency object
		/// </summary>
		private ReaderDataset GetReportFreqObject(FrequencyType freq)
		{
			ReaderDataset result = _readerDatasets[(int) freq];
			return result.IsRequired ? result : null;
		}

		DateTime IRenlaLorFile.StartDate { get { return StartDate; } }
		#endregion

		#region Private writing routines
		/// <summary>
		/// Creates a file and converts E+ results for use in RES
		/// </summary>
		public void ImportESOResults(string inFile)
		{
			var dir = Path.GetDirectoryName(inFile);
			var resFileName = Disc.GetFileNameWithoutExtension(inFile) + ".drb";
			ImportESOResults(inFile, Path.Combine(dir ?? "", resFileName));
		}

		/// <summary>
		/// Creates a file and converts E+ results for use in RES
		/// </summary>
		public void ImportESOResults(string inFile, string outFile)
		{
			FileName = outFile;
			try
			{
				// The ESO file is read as Latin-1, a byte to a character; UTF-7 would take the '+' of
				// "1.5E+02" as the start of an encoded run.
				_epInput = new StreamReader(inFile, System.Text.Encoding.GetEncoding(28591));
			}
			catch (Exception e)
			{
				throw new Exception("Failed to open file '" + inFile + "' message is: " + e.Message);
			}
			_currentEsoLine = 0L;
			InitialiseThisFromESO();

			using (var fs = new FileStream(FileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
			{
				using (_resultsOut = new BinaryWriter(fs))
				{
					InitialiseMainBlocks();
					while (ReadNextMainLine())
					{
						WriteVariablesForCurrentInterval();
					}
					WriteEndIntervals();
					WriteDstBounds();
					WriteStringTableBlocks();
				}
			}
			// Close file and read stats
			_epInput.Close();
			// The finished file is read back, so the reader properties reflect what was written.
			InitialiseDRB();
		}
		/// <summary>
		/// Returns true if current eso line is the last header line
		/// </summary>
		private bool IsEndOfHeader()
		{
			int start = GetFirstNonSpace(_currentEsoRecord);
			if (start == -1)
				return false;
			char ch = _currentEsoRecord[start];
			if (ch != 'e' && ch != 'E') // check first non-space char
				return false;
			// string compare costly, so left to last
			return (_currentEsoRecord.ToLower().Trim() == "end of data dictionary");
		}

		int GetFirstNonSpace(string text)
		{
			if (text.Length == 0)
				return -1;
			int i = 0;
			int len = text.Length;
			while (i < len && char.IsWhiteSpace(text[i]))
				i++;
			return i >= len ? -1 : i;
		}
		/// <summary>
		/// Returns true if current eso line is the last results line
		/// </summary>
		private bool IsEndOfData()
		{
			int start = GetFirstNonSpace(_currentEsoRecord);
			if (start == -1)
				return false;
			char ch = _currentEsoRecord[start];
			if (ch != 'e' && ch != 'E') // check first non-space char
				return false;
			// string compare costly, so left to last
			return (_currentEsoRecord.ToLower().Trim() == "end of data");
		}

		/// <summary>
		/// Returns true if at end of file
		/// </summary>
		private bool EsoEof()
		{
			return _epInput.Peek() == -1;
		}
		/// <summary>
		/// Read a line from eso file with error checking
		/// </summary>
		private void ReadESOLine()
		{
			if (EsoEof())
				throw new Exception(
					"End of file reached unexpectedly while reading results data");
			_currentEsoLine++;
			_currentEsoRecord = _epInput.ReadLine();
		}

		long _currentEsoLine;
		string _currentEsoRecord;

		/// <summary>
		/// Initialise this object from the results file
		/// </summary>
		private void InitialiseThisFromESO()
		{
			int i;
			for (i = 0; i < FrequencyCount; i++)
				_writerDatasets[i] = new WriterDataset();
			ReadHeaderBlock(); // fills all but interval counts in dataSets
			// The first line after the header is read here and not used in the count.
			ReadESOLine(); // gets first results line - ignored
			// First pass over the results counts the intervals per frequency. The file space is
			// sized from these counts before any value is written.
			var counts = new int[FrequencyCount];
			for (int rf = 0; rf < FrequencyCount; rf++)
				counts[rf] = 0;

			// read till first start of reporting interval
			while (ReadNextMainLine())
			{
				if (IsFrequencyKey(_epReportCode))
					counts[_epReportCode]++;
			}

			// set interval counts
			for (int rf = 0; rf < FrequencyCount; rf++)
				_writerDatasets[rf].IntervalCount = counts[rf];

			// reset ESO to first results line
			_epInput.BaseStream.Position = 0L;
			_epInput.DiscardBufferedData();
			_currentEsoLine = 0L;

			// read until first results line
			do
			{
				ReadESOLine();
			} while (!IsEndOfHeader());
		}

		/// <summary>
		/// Read and index the header block
		/// </summary>
		private void ReadHeaderBlock()
		{
			// skip start of header block
			for (int i = 0; i < 6; i++)
				ReadESOLine();

			while (ReadNextHeaderLine())
			{
				SetResultsTables();
			}
		}

		/// <summary>
		/// Using header line set information about results variables
		/// </summary>
		private void SetResultsTables()
		{
			// 4 declaration line fields is TYPE,NAME,UNIT,FREQ
			// 5 declaration line fields is TYPE,NAME,UNIT,AREA,FREQ
			bool fromSparky = _fields.Length == 4;
			string epAreaText = _fields[2]; // this one not in brackets so handle separately
			string[] parsed; //temp
			if (fromSparky)
			{
				// Process spark values for area as they are deliminated differently
				// Colect field data, exclude: Reporting Method
				// Strip spark identifier from label: Plant Coil Y => Y
				parsed = epAreaText.Split('#');
				if (parsed.Length > 1)
				{
					epAreaText = parsed[1];
				}
			}
			epAreaText = epAreaText.Trim();
			_areas.Add(epAreaText);
			// "Name [Unit]" splits on the brackets. If no bracket is present, the unit is empty.
			parsed = _fields[fromSparky ? 2 : 3].Split(_bracketDelims);
			string epReportType = parsed[0];
			string epUnitText = parsed.Length > 1 ? parsed[1] : "";
			epReportType = epReportType.Trim();
			_reportTypes.Add(epReportType);
			epUnitText = epUnitText.Trim();
			_units.Add(epUnitText);
			// Spaces are removed before splitting. Bracketed data fields give parsed[1]; its comma
			// count sets dataFields, and any text after the closing bracket (from its second
			// character on) is taken as the schedule.
			parsed = _fields[fromSparky ? 3 : 4].Replace(" ", null).Split(_bracketDelims);
			string epScheduleText = "";
			string freqString;
			int dataFields = 1;
			string[] temp;
			if (parsed.Length == 1)
			{
				temp = parsed[0].Split(',');
				freqString = temp[0];
				if (temp.Length > 1)
					epScheduleText = temp[1];
			}
			else
			{
				freqString = parsed[0];
				if (parsed.Length > 2 && parsed[2].Length > 0)
					epScheduleText = parsed[2].Substring(1);
				dataFields = parsed[1].Split(',').Length;
			}
			epScheduleText = epScheduleText.Trim();
			if (epScheduleText != "")
				_schedules.Add(epScheduleText);
			string freqKey = freqString.ToLower();
			if (!StringFreqs.ContainsKey(freqKey))
				throw new Exception(
					"In ESO header, an interval type is set to '" +
					freqKey + "', TimeStep, Hourly, Daily, Monthly or Period only allowed");
			// The variable is registered under the dataset for its frequency. Its ESO report code
			// becomes the key, and the variable index is its position in that dataset.
			WriterDataset dataset = _writerDatasets[(int)StringFreqs[freqKey]];
			dataset.Add(_epReportCode,
						_areas[epAreaText],
						_reportTypes[epReportType],
						_units[epUnitText],
						_schedules[epScheduleText],
						dataFields);
		}

		/// <summary>
		/// Inits structure, leaves space for block pointers
		/// </summary>
		private void InitialiseMainBlocks()
		{
			// put header tag and version tag
			_resultsOut.Write(DrbConstants.HeaderTag);
			_resultsOut.Write(DrbConstants.LatestVersionStr);
			_resultsOut.Write(DrbConstants.Empty); // The filler to sync the offsets
			int i;
			for (i = 0; i < FrequencyCount + 1; i++)
				_resultsOut.Write(long.MinValue); // leave space for table block pointers
			// The DST slots hold marker values. The DstStartDate and DstEndDate getters return
			// null while the marker is still in place.
			_dstStartDateOffset = _resultsOut.BaseStream.Position;
			for (int j = 0; j < DateBlockSize; j++)
				_resultsOut.Write(EmptyDstStart);
			_dstEndDateOffset = _resultsOut.BaseStream.Position;
			for (int j = 0; j < DateBlockSize; j++)
				_resultsOut.Write(EmptyDstEnd);
			for (i = 0; i < FrequencyCount; i++)
			{
				var dataSet = _writerDatasets[i];
				// write room for data set block pointer and header values (done via set pos in write item hearder)
				if (dataSet.IsRequired)
				{
					dataSet.WriteHeader(_resultsOut);
					// write room for results values
					for (int j = 0; j < dataSet.ResultVariableCount * dataSet.IntervalCount; j++)
						_resultsOut.Write(double.MinValue);
					for (int j = 0; j < dataSet.ResultVariableCount; j++)
					{
						WriterResultsVariable rv = dataSet.GetResultByIndex(j);
						_resultsOut.Write(rv.AreaIndex);
						_resultsOut.Write(rv.ReportTypeIndex);
						_resultsOut.Write(rv.UnitIndex);
					}
				}
			}
			// Go to start of data block, and write offsets
			var currentPosition = _resultsOut.BaseStream.Position;
			// Now that the block positions are known, the pointers are rewritten. The position
			// after the last block is where the string tables will go.
			_resultsOut.BaseStream.Position = DrbConstants.GetOffsetForFrequencyBlock();
			for (i = 0; i < FrequencyCount; i++)
				_resultsOut.Write(_writerDatasets[i].Offset);
			_resultsOut.Write(currentPosition);
		}

		/// <summary>
		/// Gets reference to the line for debugging
		/// </summary>
		private string StrLineNumber()
		{
			return " on ESO line: " + _currentEsoLine;
		}
		/// <summary>
		/// Wrap integer coverter for debug
		/// </summary>
		private int StrToInt32(string text)
		{
			int value;
			if (!int.TryParse(text.Trim(), out value))
				throw new Exception(
					"Failed to convert '" + text + "' to integer" + StrLineNumber());
			return value;
		}
		/// <summary>
		/// Wrap double coercion for debug
		/// </summary>
		private double StrToDouble(string text)
		{
			double value;
			if (!double.TryParse(text.Trim(),
				NumberStyles.Any,
				CultureInfo.InvariantCulture, out value))
				throw new Exception(
					"Failed to convert '" + text + "' to double" + StrLineNumber());
			return value;
		}

		/// <summary>
		/// Get start or end date for an interval
		/// </summary>
		private IntervalDate GetIntervalDate()
		{
			var freq = (FrequencyType)_epReportCode;
			switch (freq)
			{
				case FrequencyType.TimeStep:
				case FrequencyType.Hourly:
					return new IntervalDate(
						StrToInt32(_fields[1]),
						StrToInt32(_fields[2]),
						StrToInt32(_fields[3]),
						StrToInt32(_fields[4]),
						StrToInt32(_fields[5]) - 1,
						(int)StrToDouble(_fields[6]),
						(int)StrToDouble(_fields[7]),
						_fields[8]);
				case FrequencyType.Daily:
					return new IntervalDate(
						StrToInt32(_fields[1]),
						StrToInt32(_fields[2]),
						StrToInt32(_fields[3]),
						StrToInt32(_fields[4]),
						_fields[5]);
				case FrequencyType.Monthly:
					return new IntervalDate(StrToInt32(_fields[1]), StrToInt32(_fields[2]));
				case FrequencyType.RunPeriod:
					return new IntervalDate(StrToInt32(_fields[1]));
				default:
					throw new Exception(
						"Interval id '" + _epReportCode +
						"' was not expected, should have been 2 - 5" +
						StrLineNumber());
			}

		}

		/// <summary>
		/// Read results rows until start of new data block, filling data set container
		/// </summary>
		private void WriteVariablesForCurrentInterval()
		{
			// Interval ends are only encoded in info blocks
			if (IsInfoKey(_epReportCode))
				return;
			if (!IsFrequencyKey(_epReportCode))
				throw new Exception(
					"Energy Plus Id 2 - 5 expected, got '" + _epReportCode +
					"'" + StrLineNumber());
			WriterDataset dataset = _writerDatasets[_epReportCode];
			dataset.CurrentInterval++;

			// If this is first interval, write start date values
			if (dataset.IsFirstInterval)
			{
				dataset.StartDate = GetIntervalDate();
				dataset.WriteStartDate(_resultsOut);

				// Get first value of DST if appropriate
				if (_epReportCode == 0 || _epReportCode == 1)
					_daylightSavings = StrToInt32(_fields[4]) == 0;
			}
			else if (_epReportCode == 0 || _epReportCode == 1) // Check for change DST
			{
				var newDst = StrToInt32(_fields[4]) == 0;
				if (newDst != _daylightSavings)
				{
					Console.WriteLine(
						@"Daylight savings changed to {0} : Month {1}, Day {3}, Day of Sim {2}",
						_daylightSavings ? @"On" : @"Off",
						StrToInt32(_fields[2]), StrToInt32(_fields[1]), StrToInt32(_fields[3]));
					// The bound stored depends on the direction of the DST flag change, and only
					// the last change of each kind is kept. If no change occurs, the filler
					// written by InitialiseMainBlocks stays in the file.
					if (newDst)
						_dstEndInterval = GetIntervalDate();
					else 
						_dstStartInterval = GetIntervalDate();
					_daylightSavings = newDst;
				}
			}

			// Values common initialisation
			dataset.EndDate = GetIntervalDate();
			int intDataSize = dataset.IntervalCount * sizeof(double); // Jump between results sets in a header type
			var varResultsStart = dataset.ResultsOffset + dataset.CurrentInterval * sizeof(double);
			try
			{
				// Each variable row is written at ResultsOffset + (variable index * IntervalCount
				// + CurrentInterval) * 8. For example, with 24 intervals, variable 2 at interval 5
				// goes to ResultsOffset + (48 + 5) * 8.
				while (ReadNextMainLine() && IsReportVariableKey(_epReportCode))
				{
					// dataset.CurrentInterval is easyness for intervalIndex
					_resultsOut.BaseStream.Position = varResultsStart +
								(long)dataset.GetResultIndex(_epReportCode) * intDataSize;
					_resultsOut.Write(StrToDouble(_fields[1]));
				}
			}
			catch (Exception)
			{
				// Any parse or lookup failure in this loop breaks into an attached debugger and
				// then fails the import.
				Debugger.Break();
				throw;
			}
			// The loop always ends on a row it has read but not consumed, so that row is handed to
			// the next ReadNextMainLine call.
			_mainRecordRead = true;
		}
		/// <summary>
		/// Writes end interval dates at end of file
		/// </summary>
		private void WriteEndIntervals()
		{
			foreach (WriterDataset d in _writerDatasets)
				if (d.IsRequired)
					d.WriteEndDate(_resultsOut);
		}

		/// <summary>
		/// Writes DST dates where appropriate
		/// </summary>
		private void WriteDstBounds()
		{
			if (_dstStartInterval != null)
				WriteDstStartDate(_resultsOut);
			if(_dstEndInterval != null)
				WriteDstEndDate(_resultsOut);
		}

		IntervalDate _dstStartInterval, _dstEndInterval;

		/// <summary>
		/// Writes the Daylight Savings Start Date
		/// </summary>
		/// <param name="bw">Writer to write to</param>
		public void WriteDstStartDate(BinaryWriter bw)
		{
			long savedPosition = bw.BaseStream.Position;
			bw.BaseStream.Position = _dstStartDateOffset;
			_dstStartInterval.Write(bw);
			bw.BaseStream.Position = savedPosition;
		}

		/// <summary>
		/// Writes the Daylight Savings End Date.
		/// </summary>
		/// <param name="bw">Writer to write to</param>
		public void WriteDstEndDate(BinaryWriter bw)
		{
			long savedPosition = bw.BaseStream.Position;
			bw.BaseStream.Position = _dstEndDateOffset;
			_dstEndInterval.Write(bw);
			bw.BaseStream.Position = savedPosition;
		}

		/// <summary>
		/// Reads next potential header block line, returns if value of if next header found
		/// </summary>
		/// <returns></returns>
		bool ReadNextHeaderLine()
		{
			ReadESOLine();
			if (IsEndOfHeader())
				return false;
			string[] splitter = _currentEsoRecord.Split('!');
			// A comma is appended so that a line with no trailing field still yields an empty last
			// element. The text after '!' is the declaration for each variable.
			_fields = (splitter[0] + @",").Split(',');
			// Added in second type of ESO: Led to the keys needing processing as results-based and Info-based key's
			_epReportCode = StrToInt32(_fields[0]);
			// For codes above 5, the comment text after '!' replaces the empty last field. A line
			// with no '!' would make splitter[1] fail.
			if (_epReportCode > 5)
				_fields[_fields.Length - 1] = splitter[1];
			return true;
		}

		/// <summary>
		/// Read results rows until start of new data block or end of results: allows for step back
		/// Returns results intervals as appropriate
		/// Read results rows until result value not found
		/// The results intervals can be used
		/// </summary>
		bool ReadNextMainLine()
		{
			// After WriteVariablesForCurrentInterval stops on a non-variable row, that row is
			// already in _fields. The flag makes the next call reuse it instead of reading past
			// it.
			if (_mainRecordRead)
			{
				_mainRecordRead = false; // consumed
			}
			else
				ReadESOLine();
			if (IsEndOfData())
				return false;

			_fields = _currentEsoRecord.Split(',');
			int id = StrToInt32(_fields[0]);
			// Code 1 rows are info rows. They map to -1, so WriteVariablesForCurrentInterval skips
			// them without throwing.
			if (id == 1)
			{
				// Don't map but don't throw error either
				_epReportCode = -1;
				return true;
			}
			// Interval rows in the file carry codes 2 to 6, which are shifted down by one to the
			// frequency indexes 0 to 4. Codes of 7 and above are left as they are and treated as
			// report variable rows.
			if (IsFrequencyKey(id - 1))
			{
				id--;
				if (id == 1) // Reset Daily to 1 from 2
				{
					// A daily row whose fields 6 and 7 read 0 and 60 is filed as hourly (code 1),
					// otherwise as timestep (code 0); for example "2,1,1,1,0,1,0.00,60.00,..."
					// maps to hourly.
					id = (int)StrToDouble(_fields[6].Trim()) == 0 && (int)StrToDouble(_fields[7].Trim()) == 60 ? 1 : 0;
				}
			}
			_epReportCode = id;
			return true;
		}
		#endregion

		#region Private utility

		/// <summary> Includes a check for error result key </summary>
		bool IsInfoKey(int key)
		{
			return key == -1;
		}
		/// <summary> Includes a check for error result key </summary>
		bool IsFrequencyKey(int key)
		{
			return key >= 0 && key <= 4;
		}
		/// <summary> Used after a declaration and before a error check </summary>
		bool IsReportVariableKey(int key)
		{
			return key > 4;
		}
		/// <summary>
		/// Writes string table
		/// </summary>
		/// <param name="table">String Table</param>
		private void WriteStringTable(IndexedString table)
		{
			_resultsOut.Write(table.Count);
			for (int i = 0; i < table.Count; i++)
				_resultsOut.Write(table[i].Trim());
		}

		/// <summary>
		/// Writes string table blocks
		/// </summary>
		private void WriteStringTableBlocks()
		{
			using (var tempReader = new BinaryReader(_resultsOut.BaseStream))
			{
				// The string table pointer is the sixth long after the frequency pointers.
				// Disposing the reader also closes the shared stream, which happens before the
				// enclosing usings end.
				tempReader.BaseStream.Position = FrequencyCount * sizeof(long) + DrbConstants.GetOffsetForFrequencyBlock();
				_resultsOut.BaseStream.Position = tempReader.ReadInt64();

				// write outs string tables
				WriteStringTable(_areas);
				WriteStringTable(_reportTypes);
				WriteStringTable(_units);
				WriteStringTable(_schedules);
			}
		}
		#endregion
	}
}

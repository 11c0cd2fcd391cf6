/*
 * Wraps a data analysis object as wire data so blocks can show it as a grid, a plot with helper
 * shapes, key/value results, CSV files and a Python tuple. SetData must run before most members,
 * because the default constructor leaves the analysis null and only getToolTip checks for that.
 * Grid, bounds, axis and key/value calls are passed straight to the analysis, but the data and
 * helper panels are captured once in SetData. CSV export and ToPyTuple rebuild X values from
 * interval data the same way and read result pairs with precision -1.
 */
using System;
using System.IO;
using System.Collections;
using Constants = DotNETRoutines.Constants ;
using BlockGraphCtls;
using RALDAREN.Scripting.Python;

namespace WireDataTypes
{
	/// <summary> Summary description for WD_DataAnalysis.
	/// </summary>
	[RALDAREN.DisplayInfo("Analysis Data", "Contains plot data and data analysis results.")]
	[RALDAREN.Scripting.Python.PythonParameterProvider(
		"X-Axis Data : double [], " +
		"Y-Axis Data : double [], " +
		"Sample Frequency : double, "+
		"Results : dictionary, " +
		"Shapes : list, " +
		"Labels : list")]
	public class WD_DataAnalysis :
		BaseBlockControls.WireData,
		DataTypes.IGridData,
		Collections.IKeyValueProvider,
		DataTypes.IPlotData,
		DataTypes.IPlotHelperData,
		DataTypes.ICsvFileWriter,
		IPyConvertible
	{
		/// <summary>
		/// The wrapped analysis. Copies made through CopyTo point at the same instance, so changes
		/// such as the Precision set by GetTableSource are seen by every copy.
		/// </summary>
		private DataAnalysis.DataAnalysisBase _analysis;
		/// <summary>
		/// Panels captured by SetData and returned by GetPanel and GetHelperPanel. CSV export and
		/// ToPyTuple ask the analysis for its panels again instead.
		/// </summary>
		private PanelData _data_panel, _helper_panel;

		public WD_DataAnalysis(DataAnalysis.DataAnalysisBase analysis)
			: this()
		{
			this.SetData(analysis);
		}

		public WD_DataAnalysis()
			: base()
		{
			// Leaves the analysis null, so SetData or FromPyTuple must be called before plotting,
			// exporting or reading results.
			mColor = System.Drawing.Color.Purple;
		}
		public void SetData(DataAnalysis.DataAnalysisBase analysis)
		{
			_analysis = analysis;
			// Panels are read once here. If the analysis later hands back different panel objects,
			// GetPanel keeps returning these.
			_data_panel = _analysis.GetPanel();
			_helper_panel = _analysis.GetHelperPanel();
		}
		public void AddCustomKeyValuePair(Collections.KeyValuePair keyValuePair)
		{
			_analysis.AddCustomKeyValuePair(keyValuePair);
		}

		#region WireData Implementation

		protected
			override BaseBlockControls.WireData
			CreateNewCopy(bool shallow)
		{
			WD_DataAnalysis theClone = new WD_DataAnalysis();
			this.CopyTo(theClone, shallow);
			return theClone;
		}
		protected
			override void CopyTo(BaseBlockControls.WireData Value, bool shallow)
		{
			// Shares the same analysis object rather than copying it, whatever the shallow flag
			// says, and shares the cached panels the same way.
			if (Value is WD_DataAnalysis)
			{
				((WD_DataAnalysis)Value)._analysis = _analysis;
				((WD_DataAnalysis)Value)._data_panel = _data_panel;
				((WD_DataAnalysis)Value)._helper_panel = _helper_panel;
			}
		}
		#endregion

		#region IGridData Implementation

		public IList GetTableSource()
		{
			// Sets precision 3 on the shared analysis before asking for rows. getToolTip later
			// uses this same Precision for its results list.
			_analysis.Precision = 3;
			return _analysis.GetTableSource();
		}
		public System.Windows.Forms.DataGridTableStyle GetTableStyle()
		{
			return _analysis.GetTableStyle();
		}
		#endregion

		#region IPlotData Implementation
		public GraphBounds GetBounds()
		{
			return _analysis.GetBounds();
		}
		public PanelData GetPanel()
		{
			return _data_panel;
		}
		public void UpdateAxes(Axis XAxis, Axis YAxis, GraphBounds Bounds)
		{
			_analysis.UpdateAxes(XAxis, YAxis, Bounds);
		}
		#endregion

		#region IPlotHelperData Implementation

		public PanelData GetHelperPanel()
		{
			return _helper_panel;
		}
		#endregion
	
		#region IKeyValueProvider Implementation
		public Collections.KeyValueCollection GetKeyValuePairs(int precision)
		{
			return _analysis.GetKeyValuePairs(precision);
		}
		#endregion

		#region ICsvFileWriter Implementation

		/// <summary>
		/// Writes data and results together. The file is recreated each time, because the append
		/// flag is not used when data is written.
		/// </summary>
		public bool WriteCsvAll(
			string file_name, 
			DataTypes.GraphDataSettings data_settings)
		{
			return _WriteCsvFile(
				file_name, 
				true, 
				true, 
				data_settings, 
				false);
		}

		/// <summary>
		/// Writes data only. The default settings are never read, since write_results is false.
		/// </summary>
		public bool WriteCsvData(string file_name)
		{
			return _WriteCsvFile(
				file_name, 
				true, 
				false,
				new DataTypes.GraphDataSettings(),
				false);
		}

		/// <summary>
		/// Writes results only. With append set, a row is added to an existing file without
		/// repeating the header.
		/// </summary>
		public bool WriteCsvResults(
			string file_name, 
			DataTypes.GraphDataSettings data_settings, 
			bool append)
		{
			return _WriteCsvFile(
				file_name, 
				false, 
				true, 
				data_settings, 
				append);
		}

		/// <summary>
		/// Returns false when neither flag is set, or when only results are asked for and there are
		/// no pairs; otherwise returns true after writing. Exceptions from opening or writing the
		/// file are not caught here.
		/// </summary>
		private bool _WriteCsvFile(
			string file_name, 
			bool write_data,
			bool write_results,
			DataTypes.GraphDataSettings data_settings,
			bool append
			)
		{
			if (write_data)
			{
				int i, j, count;
				AxisClass XAxis = new AxisClass();
				AxisClass YAxis = new AxisClass();
				System.IO.FileStream f;
				System.IO.StreamWriter fWriter;
				XYItem_Data xData;
				GraphBounds bounds;
				double[] xArray, yArray;

				// Store the new data:
				bounds = GetBounds();
				// Fills fresh axis objects only to read their format names for the header row.
				this.UpdateAxes(XAxis, YAxis, bounds);
				xData = _analysis.GetPanel().get_Data(1);
				count = xData.Length;
				if (count > 0)
				{
					// Interval data stores only a start and a step, so X is rebuilt by repeated
					// addition: start 2, step 0.5 and three samples give 2, 2.5, 3.
					if (xData.UseInterval)
					{
						double dXInterval = xData.XInterval;
						yArray = (double[])xData.YArray;

						xArray = new double[count];
						xArray[0] = xData.XStart;
						for (i = 1; i <= (count - 1); i++)
							xArray[i] = xArray[i - 1] + dXInterval;
					}
					else
					{
						xArray = (double[])xData.XArray;
						yArray = (double[])xData.YArray;
					}
				}
				else
				{
					xArray = new double[0];
					yArray = new double[0];
				}
				f = new System.IO.FileStream(
					file_name,
					System.IO.FileMode.Create,
					System.IO.FileAccess.Write);
				fWriter = new System.IO.StreamWriter(f);

				// Write the column headers:
				fWriter.Write(string.Format("{0},{1}",
								XAxis.Format.Name,
								YAxis.Format.Name));
				i = 0;
				// With results, the pairs are written in columns to the right of the first data
				// rows. Each row holds x,y (or empty fields once data runs out), an empty column,
				// then one pair.
				if (write_results)
				{
					Collections.KeyValueCollection key_value_pairs
						= _analysis.GetKeyValuePairs(-1);
					if (key_value_pairs.Count > 0)
					{
						string comments = data_settings.Comments;
						int index = 0;

						// The Device label and name go on the header row after an empty column,
						// lining up with the result columns below.
						fWriter.Write(",,");
						fWriter.Write(string.Format("{0},{1}", "Device", data_settings.DeviceName));
						for (i = 0; i <= (key_value_pairs.Count - 1); i++)
						{
							fWriter.Write(fWriter.NewLine);
							// Write the data index:
							if (i < count)
							{
								// Invariant culture keeps the decimal point a period, so numbers
								// cannot collide with the comma separator.
								fWriter.Write(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}",
												xArray[i],
												yArray[i]));
							}
							else
								fWriter.Write(",");

							// Write the results:
							fWriter.Write(",,");
						    // Removes the space after commas in the pair's csv text so each part
						    // lands in its own column.
						    fWriter.Write(key_value_pairs[i].ToString("csv",null).Replace(", ",","));
						
						}

						// One extra row after the pairs carries the Comments label. i equals the
						// pair count here, so this row takes the next data sample if there is one.
						fWriter.Write(fWriter.NewLine);
						if (i < count)
						{
							fWriter.Write(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}",
											xArray[i],
											yArray[i]));
						}
						else
							fWriter.Write(",");

						// Counts the comments row so the data loop below resumes after it. With 2
						// pairs and 5 samples, rows 0 to 2 share the results and j starts at 3.
						i++;

						fWriter.Write(",,");
						fWriter.Write("Comments");
						// Each comment line becomes its own field after the Comments label, split
						// on Environment.NewLine.
						while (!comments.Equals(string.Empty))
						{
							index = comments.IndexOf(Environment.NewLine);
							if (index > -1)
							{
								fWriter.Write("," + comments.Substring(0, index));
								comments = comments.Remove(0, index + Environment.NewLine.Length);
							}
							else
							{
								fWriter.Write("," + comments);
								comments = string.Empty;
							}
						}
					}
				}

				// Write the data values:
				for (j = i; j <= (count - 1); j++)
				{
					fWriter.Write(fWriter.NewLine);

					fWriter.Write(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}",
									xArray[j],
									yArray[j]));
				}
				fWriter.Close();
				f.Close();

				return true;
			}
			else if(write_results)
			{
				Collections.KeyValueCollection key_value_pairs
					= _analysis.GetKeyValuePairs(-1);
				if (key_value_pairs.Count > 0)
				{
					string comments = data_settings.Comments;
					int index = 0;

					System.IO.FileStream f;
					System.IO.StreamWriter fWriter;
					int i;
					string s = "";

					// Appends only when asked and the file exists. Otherwise the file is created
					// and gets a header row of Device, each pair key, then Comments.
					if (append && System.IO.File.Exists(file_name))
					{
						f = new System.IO.FileStream(
							file_name,
							System.IO.FileMode.Append,
							System.IO.FileAccess.Write);
						fWriter = new System.IO.StreamWriter(f);
					}
					else
					{
						f = new System.IO.FileStream(
							file_name,
							System.IO.FileMode.Create,
							System.IO.FileAccess.Write);
						fWriter = new System.IO.StreamWriter(f);
						s += "Device";
						for (i = 0; i <= (key_value_pairs.Count - 1); i++)
						{
							s = s + "," + key_value_pairs[i].Key;
						}
						s += ",Comments";
						fWriter.WriteLine(s);
						s = "";
					}

					// One row per call: the device name, each pair's SimpleValue in key order,
					// then each comment line as an extra field, so multi-line comments spill past
					// the Comments column.
					s += data_settings.DeviceName;
					for(i = 0; i <= (key_value_pairs.Count - 1); i++)
					{
						s = s + "," + key_value_pairs[i].SimpleValue;
					}
					while (!comments.Equals(string.Empty))
					{
						index = comments.IndexOf(Environment.NewLine);
						if (index > -1)
						{
							s = s + "," + comments.Substring(0, index);
							comments = comments.Remove(0, index + Environment.NewLine.Length);
						}
						else
						{
							s = s + "," + comments;
							comments = string.Empty;

						}
					}
					fWriter.WriteLine(s);
					fWriter.Close();
					f.Close();

					return true;
				}
				else
					return false;
			}
			return false;
		}
		#endregion

		#region IPyConvertible Members

		public void FromPyTuple(PythonInterpreter interpreter, PyTuple py_tuple)
		{
			// Builds a PythonAnalysis from the tuple and re-caches its panels through SetData. The
			// tuple's length is not checked here.
			SetData(new DataAnalysis.PythonAnalysis(py_tuple));
		}

		/// <summary>
		/// Tuple order matches the PythonParameterProvider attribute: X array, Y array, sample
		/// frequency, results dict, shapes list, labels list.
		/// </summary>
		public RALDAREN.Scripting.Python.PyTuple ToPyTuple(PythonInterpreter interpreter)
		{
			XYItem_Data xData;
			PanelData helper_panel;
			Collections.KeyValueCollection key_value_pairs;
			PyArray x_array_py, y_array_py;
			PyFloat sample_freq_py;
			PyDict properties_dict;
			PyList shapes_list, helpers_list;
			double[] x_array, y_array;

			xData = _analysis.GetPanel().get_Data(1);
			key_value_pairs = _analysis.GetKeyValuePairs(-1);

			int count = xData.Length;
			if (count > 0)
			{
				if (xData.UseInterval)
				{
					double dXInterval = xData.XInterval;
					y_array = (double[])xData.YArray;

					x_array = new double[count];
					x_array[0] = xData.XStart;
					for (int i = 1; i <= (count - 1); i++)
						x_array[i] = x_array[i - 1] + dXInterval;
				}
				else
				{
					x_array = (double[])xData.XArray;
					y_array = (double[])xData.YArray;
				}
			}
			else
			{
				x_array = new double[0];
				y_array = new double[0];
			}

			x_array_py = interpreter.CreatePyArray(x_array);
			y_array_py = interpreter.CreatePyArray(y_array);
			sample_freq_py = interpreter.CreatePyFloat(_analysis.SampleFreq);
			properties_dict = interpreter.CreatePyDict();
			// Each result key maps to a (value, unit) string pair. The unit is empty unless the
			// pair is a KeyValueUnit.
			foreach (Collections.KeyValuePair pair in key_value_pairs)
			{
				if (pair is DataAnalysis.KeyValueUnit)
				{
					properties_dict.Add(
						pair.Key,
						interpreter.CreatePyTuple(new PyObject[]{
																 interpreter.CreatePyString(pair.SimpleValue),
																 interpreter.CreatePyString(((DataAnalysis.KeyValueUnit)pair).Unit)
															 }));
				}
				else
				{
					properties_dict.Add(
						pair.Key,
						interpreter.CreatePyTuple(new PyObject[]{
																 interpreter.CreatePyString(pair.SimpleValue),
																 interpreter.CreatePyString("")
															 }));
				}
			}

			shapes_list = interpreter.CreatePyList();
			helper_panel = _analysis.GetHelperPanel();
			// Shapes are indexed from 1 up to and including ShapeCount.
			for (int i = 1; i <= helper_panel.ShapeCount; i++)
			{
				XYItem_Shape shape = helper_panel.get_Shape(i);
				string name;
				// Shape types other than ellipse, line and point are exported as rect.
				switch (shape.ShapeType)
				{
					case GraphShapeTypeConstants.gstEllipse: name = "ellipse"; break;
					case GraphShapeTypeConstants.gstLine: name = "line"; break;
					case GraphShapeTypeConstants.gstPoint: name = "point"; break;
					default: name = "rect"; break;
				}
				// Booleans such as Fill and Enabled go out as 0 or 1, and draw width, style and
				// mode as their integer values.
				shapes_list.Add(interpreter.CreatePyTuple(new PyObject[]{
						   interpreter.CreatePyString(name),
						   interpreter.CreatePyFloat(shape.X1),
						   interpreter.CreatePyFloat(shape.Y1),
						   interpreter.CreatePyFloat(shape.X2),
						   interpreter.CreatePyFloat(shape.Y2),
						   interpreter.CreatePyString(shape.Name),
						   interpreter.CreatePyInt(shape.Color),
						   interpreter.CreatePyInt(Convert.ToInt32(shape.Fill)),
						   interpreter.CreatePyInt(shape.FillColor),
						   interpreter.CreatePyInt(Convert.ToInt32(shape.Enabled)),
						   interpreter.CreatePyInt((int)shape.DrawWidth),
						   interpreter.CreatePyInt((int)shape.DrawStyle),
						   interpreter.CreatePyInt((int)shape.DrawMode)
					   }));
			}

			helpers_list = interpreter.CreatePyList();
			// Each label becomes (x, y, text, name, color, enabled), also indexed from 1.
			for (int i = 1; i <= helper_panel.LabelCount; i++)
			{
				XYItem_Label label = helper_panel.get_Label(i);
				helpers_list.Add(interpreter.CreatePyTuple(new PyObject[]{
						   interpreter.CreatePyFloat(label.X),
						   interpreter.CreatePyFloat(label.Y),
						   interpreter.CreatePyString(label.Text),
						   interpreter.CreatePyString(label.Name),
						   interpreter.CreatePyInt(label.Color),
						   interpreter.CreatePyInt(Convert.ToInt32(label.Enabled))
					   }));
			}

			return interpreter.CreatePyTuple(new PyObject[]{
															   x_array_py,
															   y_array_py,
															   sample_freq_py,
															   properties_dict,
															   shapes_list,
															   helpers_list});
		}

		public int TupleLength
		{
			// Must match the six items built by ToPyTuple.
			get { return 6; }
		}

		#endregion

		public override string getToolTip()
		{
			RALDAREN.DisplayInfoAttribute attr = new RALDAREN.DisplayInfoAttribute("Undefined");
			// Reads the DisplayInfo attribute of the type named by ToString(), keeping the
			// Undefined name when the attribute is absent.
			if (Attribute.IsDefined(Type.GetType(this.ToString()), typeof(RALDAREN.DisplayInfoAttribute)))
			{
				attr = (RALDAREN.DisplayInfoAttribute)Attribute.GetCustomAttribute(Type.GetType(this.ToString()), typeof(RALDAREN.DisplayInfoAttribute));
			}
			string toToolTip = "";

			toToolTip += attr.Name + "\n";

			double[] data = null;
			if (_analysis != null)
				data = (double[])_analysis.GetPanel().get_Data(1).YArray;
			if (_analysis != null && data != null)
			{
				// Add data length
				toToolTip += "Data Length : " + data.Length.ToString() + "\n";

				// Add first & last data
				toToolTip += "Data:\n";
				// Shows up to ten Y values: all of them when there are fewer than ten, otherwise
				// the first five, an ellipsis and the last five. For 100 values, i = 5..9 map to
				// indices 95..99.
				for (int i = 0; i <= 9; i++)
				{
					if (data.Length == i)
						break;
					if (data.Length < 10 || i < 5)
					{
						toToolTip += data[i].ToString() + "\n";
					}
					else if (i >= 5)
					{
						if (i == 5) toToolTip += "...\n";
						toToolTip += data[i + data.Length - 10] + "\n";
					}
				}

				toToolTip += "Results:\n";
				// get data from results KeyValuePairs
				Collections.KeyValueCollection key_value_pairs
					= this.GetKeyValuePairs(_analysis.Precision);
				// Starts at index 1 and stops below the smaller of 5 and the count, so at most
				// four pairs appear. With 3 pairs, entries 1 and 2 are listed.
				for (int i = 1; i < ((5 > key_value_pairs.Count) ? key_value_pairs.Count : 5); i++)
				{
					toToolTip += key_value_pairs[i].Key + " = " + key_value_pairs[i].Value + "\n";
				}
			}

			return toToolTip;
		}
	}
}

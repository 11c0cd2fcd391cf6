namespace DataAnalysis
{
	using System;
	using BlockGraphCtls;
	using Collections;
    using DotNETRoutines;
    using VBRUN;
    using RALDAREN.Scripting.Python;

	/// <summary>
	/// The PythonAnalysis class is a DataAnalysis class that's provides the interface that
	/// allows a Python script to create a graph representing data from the scripting environment.
	/// </summary>
	public class PythonAnalysis : DataAnalysisBase
	{
		// stored information regarding the data given to the graph from the scripting environment
		private double [] _x_data;
		private double [] _y_data;
		private KeyValueCollection _results;
		private PanelData _helper_data;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="py_tuple">
        /// Python expression describing the graph.  This will be six-element PyTuple in the form:
        /// (x_data, y_data, sample_frequency, results, shape_data, helper_data)
        /// 
        /// The elements of the PyTuple are discussed in the following table.
        /// 
        /// Element              Type  Required     Description
        /// (1)x_data            array M   (of floats) The data that constitutes the x-axis of the graph
        /// (2)y_data            array M   (of floats) The data that constitutes the y-axis of the graph
        /// (3)sample_frequency  float >=0 (of floats) The sample frequency of the x or y data
        /// (4)results           dict  >=0 (of string to anything) Data that will be returned to the script environment.  This will usually indicate some parameters or data from the analysis.  The keys are the names of the results and the data that is sent back to the environment is the respective values of the dictionary.  The tuple equivalent of the values may be used to give units to the printed representation of the number.
        /// (5)shape_data        list  >=0 This is a list of tuples where every element describes a shape to draw on the graph.
        /// (6)helper_data       list  >=0 This is a list of tuples where every element describes a label to draw on the graph.
        /// 
        /// </param>
		[System.CLSCompliant(false)]
		public PythonAnalysis(PyTuple py_tuple)
		{
            // Any exception raised below, including the label and shape format errors, is
            // passed on to the caller, so construction fails.
            try
            {
                PyArray x_data = (PyArray)py_tuple[0];
                PyArray y_data = (PyArray)py_tuple[1];
                PyFloat sample_frequency = (PyFloat)py_tuple[2];
                PyDict results = (PyDict)py_tuple[3];
                // Labels come from element 5 and shapes from element 4, the reverse of their order
                // in the tuple.
                PyList helper_data = (PyList)py_tuple[5];
                PyList shape_data = (PyList)py_tuple[4];
                _x_data = (double [])x_data.ToArray();
                _y_data = (double [])y_data.ToArray();
                SetSampleFrequency(sample_frequency.ToDouble());
                _results = new KeyValueCollection();
                // Keys are sorted so results are listed alphabetically, whatever order the
                // dictionary holds them in.
                PyList ordered_keys = (PyList)results.Keys;
                ordered_keys.Sort();
                foreach(PyString item in ordered_keys)
                {
                    object obj = results[item.ToString()];
                    // A tuple value is read as (value, unit), and only its first two elements are
                    // used.
                    if(obj is PyTuple)
                    {
                        PyTuple tuple = (PyTuple)obj;
                        _results.Add(new KeyValueUnit(item.ToString(),tuple[0].ToString(),tuple[1].ToString()));
                    }
                    else
                    {
                        _results.Add(new KeyValuePair(item.ToString(),obj.ToString()));
                    }
                }
                _helper_data = new PanelDataClass();
                // the following code is adding labels to the graph
                foreach(PyTuple tuple in helper_data)
                {
                    // Each -1 or empty string stays in place when its tuple element is absent or
                    // None.
                    double [] position = new double [2] {-1,-1};
                    int [] label_data = new int [2] {-1, -1}; // -1 replaced with default inside graph
                    string [] text = new string [2] {"",""};
                    // extract the data from the pytuple
                    try
                    {
                        // Checks run from the highest index down, so a tuple of N elements fills
                        // every field up to N. Element 5 becomes a boolean later, where any
                        // nonzero value, including the default -1, gives true.
                        if(tuple.Count>=6 && Convert.ToBoolean(tuple[5]!=(object)null))
                        {
                            label_data[1] = Convert.ToInt32(tuple[5].ToString());
                        }
                        if(tuple.Count>=5 && Convert.ToBoolean(tuple[4]!=(object)null))
                        {
                            label_data[0] = Convert.ToInt32(tuple[4].ToString());
                        }
                        if(tuple.Count>=4 && Convert.ToBoolean(tuple[3]!=(object)null))
                        {
                            text[1] = tuple[3].ToString();
                        }
                        if(tuple.Count>=3 && Convert.ToBoolean(tuple[2]!=(object)null))
                        {
                            text[0] = tuple[2].ToString();
                            // The position is read only when the text element is present and not
                            // None.
                            position[1] = Convert.ToDouble(tuple[1].ToString());
                            position[0] = Convert.ToDouble(tuple[0].ToString());
                        }
                        // A label needs at least (x, y, text). The empty message leaves just the
                        // prefix added below.
                        if(tuple.Count<=2) throw new Exception("");
                    }
                    catch(Exception e)
                    {
                        throw new Exception(e.Message.Insert(0,"Label Tuple not formatted correctly."));
                    }

                    // create the label on the graph
                    _helper_data.CreateLabel(ref position[0],ref position[1],ref text[0],-1, text[1],label_data[0], Convert.ToBoolean(label_data[1]));
                }
                // code to generate shape from shape data
                foreach(PyTuple tuple in shape_data)
                {
                    double [] shape_attributes = new double [4] {-1,-1,-1,-1};
                    // These are the defaults for a shape tuple that omits an element or gives
                    // None: rectangle, then the values for the color and flag arguments, then
                    // width 1, solid style and mask-pen mode.
                    int [] programmable_attributes = new int [9] {(int)GraphShapeTypeConstants.gstRectangle,-1,255,0,255,-1,1,(int)DrawStyleConstants.vbSolid,(int)DrawModeConstants.vbMaskPen};
                    string [] label_text = new string [1] {""};
                    try
                    {
                        // extract the data from the pytuple
                        if(tuple.Count>=13 && Convert.ToBoolean(tuple[12]!=(object)null))
                        {
                            programmable_attributes[8] = Convert.ToInt32(tuple[12].ToString());
                        }
                        if(tuple.Count>=12 && Convert.ToBoolean(tuple[11]!=(object)null))
                        {
                            programmable_attributes[7] = Convert.ToInt32(tuple[11].ToString());
                        }
                        if(tuple.Count>=11 && Convert.ToBoolean(tuple[10]!=(object)null))
                        {
                            programmable_attributes[6] = Convert.ToInt32(tuple[10].ToString());
                        }
                        if(tuple.Count>=10 && Convert.ToBoolean(tuple[9]!=(object)null))
                        {
                            programmable_attributes[5] = Convert.ToInt32(tuple[9].ToString());
                        }
                        if(tuple.Count>=9 && Convert.ToBoolean(tuple[8]!=(object)null))
                        {
                            programmable_attributes[4] = Convert.ToInt32(tuple[8].ToString());
                        }
                        if(tuple.Count>=8 && Convert.ToBoolean(tuple[7]!=(object)null))
                        {
                            programmable_attributes[3] = Convert.ToInt32(tuple[7].ToString());
                        }
                        if(tuple.Count>=7 && Convert.ToBoolean(tuple[6]!=(object)null))
                        {
                            programmable_attributes[2] = Convert.ToInt32(tuple[6].ToString());
                        }
                        if(tuple.Count>=6 && Convert.ToBoolean(tuple[5]!=(object)null))
                        {
                            label_text[0] = tuple[5].ToString();
                        }
                        if(tuple.Count>=5 && Convert.ToBoolean(tuple[4]!=(object)null))
                        {
                            // Elements 3 and 4 are read together, and only when element 4 is not
                            // None.
                            shape_attributes[2] = Convert.ToDouble(tuple[3].ToString());
                            shape_attributes[3] = Convert.ToDouble(tuple[4].ToString());
                        }
                        if(tuple.Count>=3 && Convert.ToBoolean(tuple[2]!=(object)null))
                        {
                            // A string type is matched by case-insensitive prefix, so "Rectangle"
                            // gives a rectangle and "lines" a line. Any other type element is
                            // taken as the numeric shape constant.
                            if(tuple[0].GetType().Name.Equals("PyString"))
                            {
                                string type_name = tuple[0].ToString();
                                if(type_name.StartsWith("rect",StringComparison.InvariantCultureIgnoreCase))
                                {
                                    programmable_attributes[0] = (int)GraphShapeTypeConstants.gstRectangle;
                                }
                                else if(type_name.StartsWith("point",StringComparison.InvariantCultureIgnoreCase))
                                {
                                    programmable_attributes[0] = (int)GraphShapeTypeConstants.gstPoint;
                                }
                                else if(type_name.StartsWith("ellipse",StringComparison.InvariantCultureIgnoreCase))
                                {
                                    programmable_attributes[0] = (int)GraphShapeTypeConstants.gstEllipse;
                                }
                                else if(type_name.StartsWith("line",StringComparison.InvariantCultureIgnoreCase))
                                {
                                    programmable_attributes[0] = (int)GraphShapeTypeConstants.gstLine;
                                }
                                else
                                {
                                    throw new Exception("Cannot create shape type from text " + type_name);
                                }
                            }
                            else
                                programmable_attributes[0] = Convert.ToInt32(tuple[0].ToString());
                            shape_attributes[0] = Convert.ToDouble(tuple[1].ToString());
                            shape_attributes[1]= Convert.ToDouble(tuple[2].ToString());
                        }
                        // Only 3 elements, or 5 or more, are accepted. A 4-element tuple is
                        // rejected because the second corner would be incomplete.
                        if(tuple.Count<=2 || tuple.Count==4)  throw new Exception("");
                    }
                    catch(Exception e)
                    {
                        throw new Exception(e.Message.Insert(0,"Shape tuple not formatted correctly."));
                    }

                    // create the shape on the graph
                    GraphShapeTypeConstants sh_type = (GraphShapeTypeConstants) programmable_attributes[0];
                    // The shape is created with the default values for any element the tuple left
                    // out.
                    _helper_data.CreateShape(ref sh_type, ref shape_attributes[0],
                        ref shape_attributes[1], ref shape_attributes[2], ref shape_attributes[3], -1, label_text[0],
                        programmable_attributes[2], Convert.ToBoolean(programmable_attributes[3]),
                        programmable_attributes[4], Convert.ToBoolean(programmable_attributes[5]), programmable_attributes[6],
                        (DrawStyleConstants)programmable_attributes[7], (DrawModeConstants)programmable_attributes[8]);
                }
            }
            catch(Exception)
            {
                throw;
            }
		}
		protected override void AddKeyValuePairs(KeyValueCollection KeyValuePairs)
		{
			// The results are copied into the caller's collection in their sorted key order.
			foreach(KeyValuePair kvp in _results)
			{
				KeyValuePairs.Add(kvp);
			}
		}
		protected override bool Analyze()
		{
			// The constructor has already done all the work, so there is nothing left to compute
			// here.
			return true;
		}
		public override bool HasSettings
		{
			get {return false;}
		}
		protected override bool Analyze(string csv_file_name)
		{
			// Reading from a CSV file is not supported for script-supplied data.
			return false;
		}
		protected override void SetPanelData(PanelData panel_data)
		{
			Array _x_axis = this._x_data;
			Array _y_axis = this._y_data;
			// Only as many points as the shorter series holds are plotted. For example, 100 x
			// values and 98 y values give 98 dots.
			panel_data.CreateData(ref _x_axis, ref _y_axis, System.Math.Min(_x_axis.Length, _y_axis.Length), GraphDataTypeConstants.gdtDotted, -1, "", true, 255, false, 255, 1, DrawStyleConstants.vbSolid, DrawModeConstants.vbCopyPen);
		}
		[System.CLSCompliant(false)]
		protected override void SetBounds(GraphBounds graph_bounds)
		{
			// The bounds span the full extremes of each array, including any values beyond the
			// plotted point count.
			graph_bounds.XMin = DotNETRoutines.Math.MinVal(this._x_data);
			graph_bounds.XMax = DotNETRoutines.Math.MaxVal(this._x_data);
			graph_bounds.YMin = DotNETRoutines.Math.MinVal(this._y_data);
			graph_bounds.YMax = DotNETRoutines.Math.MaxVal(this._y_data);
		}
		public override void SetHelperData(PanelData panel_data)
		{
			// The panel collection is indexed from 1, so i runs from 1 through Count.
			for(int i = 1; i <= _helper_data.Count; i++)
			{
				panel_data.AddItem(_helper_data[i], i);
			}
			// The base call comes after the labels and shapes have been added to the panel.
			base.SetHelperData (panel_data);
		}
    }
}

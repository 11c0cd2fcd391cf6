/*
 * Keeps a growable buffer of doubles with a separate count of valid items, so the buffer can hold
 * spare capacity beyond Length. Data enters through the constructors, AddItem, the InitData
 * overloads, a grid parse or the Python binding, and most of these raise NotifyDataChange. The
 * same valid items feed the graph bounds and panel, the read-only table view, the tooltip and a
 * CSV export that reads back through GetPanel. Copies take only the valid items, and the Format
 * fields shape how table cells are shown.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using RALDAREN;
using DataTypes;
using DataTypes.PythonObjects;
using BaseBlockControls;
using RALDAREN.Signal.Analysis;
using VBRUN;

namespace WireDataTypes
{
	/// <summary>
	/// WD_Array -  Wire data object containing a double array
	/// </summary>
	[DisplayInfo("Array Data", "Represents a one-dimensional array of numbers.")] 
	public class WD_Array : WireData, IPlotData, IGridData, ICsvFileWriter, INumberColumnFormatter, IGridSourceData
	{
		// Constants:
		protected const int INIT_SIZE = 1024;

		// Data Members:
		protected double[] mArray;
		/// <summary>
		/// Number of valid items at the front of mArray; it may be below the buffer's length.
		/// </summary>
		protected long mLength;
		/// <summary>
		/// Capacity that AddItem doubles when it grows the buffer; after the default constructor it
		/// is 1025 while mLength is 0.
		/// </summary>
		protected long mSize;
		private string _format;
		private IFormatProvider _formatInfo;
		/// <summary>
		/// Single Python-facing entry whose Value is refreshed from mArray on each read.
		/// </summary>
		private IPythonObject[] _PyObj;

		// Constructors:
		public WD_Array() : this(new double[INIT_SIZE + 1])
		{
			// The chained constructor counted the whole 1025-element buffer as data; resetting the
			// count to 0 turns it all into spare capacity for AddItem.
			mLength = 0;
		}

		public WD_Array(double[] Data)
		{
			// The caller's array is kept by reference, not copied, so later writes to it show up
			// here.
			mArray = Data;
			mLength = mArray.Length;
			mSize = mLength;
			_PyObj = new IPythonObject[] { new PythonDoubleArray("Data", 0, null) };
		}

		// Properties:
		public double this[long Index]
		{
			// Accepts any index inside the buffer, including spare capacity beyond Length; an
			// index past int range makes Convert.ToInt32 throw OverflowException.
			get
			{
				return mArray[Convert.ToInt32(Index)];
			}
			set
			{
				mArray[Convert.ToInt32(Index)] = value;
				NotifyDataChange();
			}
		}

		/// <summary>
		/// Returns the live buffer, which may be longer than Length; only the first Length items
		/// are valid.
		/// </summary>
		public double[] Data
		{
			get
			{
				return mArray;
			}
		}

		public long Length
		{
			get
			{
				return mLength;
			}
		}

		// Methods:
		public void AddItem(double Value)
		{
			// Stores at the current count and lets IndexOutOfRangeException signal a full buffer;
			// the handler doubles mSize and resizes to exactly mSize, so a full default buffer of
			// 1025 grows to 2050.
			try
			{
				mArray[Convert.ToInt32(mLength)] = Value;
				mLength++;
			}
			catch (IndexOutOfRangeException)
			{
				mSize *= 2;
				Array.Resize(ref mArray, Convert.ToInt32(mSize - 1) + 1);
				mArray[Convert.ToInt32(mLength)] = Value;
				mLength++;
			}
			finally
			{
				// Runs after either path, so the change notice follows every store attempt; the
				// count advances only after a successful store.
				NotifyDataChange();
			}
		}

		/// <summary>
		/// Builds a new WD_Array from the grid's first column and leaves this object unchanged; a
		/// null grid gives null.
		/// </summary>
		public virtual object parseFromGridData(System.Windows.Forms.DataGridView dataGrid)
		{
			System.Collections.Generic.List<double> dataList = new System.Collections.Generic.List<double>();
			if (dataGrid == null) //check if wire contains data
			{
				return null;
			}

			foreach (DataGridViewRow row in dataGrid.Rows)
			{
				if (row.Cells[0].Value != null)
				{
					dataList.Add(Convert.ToDouble(row.Cells[0].Value));
				}
			}

			return new WD_Array(dataList.ToArray());
		}

		/// <summary>
		/// Replaces all columns and rows with one empty Number column that the user can add rows
		/// to, ready for parseFromGridData.
		/// </summary>
		public virtual void formatGridView(ref DataGridView dataGrid)
		{
			DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
			DataGridViewColumn column = new DataGridViewColumn(cell);
			System.Collections.ArrayList columnCollection = new System.Collections.ArrayList();

			column.HeaderText = "Number";

			columnCollection.Clear();
			columnCollection.Add(column);
			dataGrid.Columns.Clear();
			dataGrid.Columns.Add((DataGridViewColumn)columnCollection[0]);
			dataGrid.AllowUserToAddRows = true;
			dataGrid.Rows.Clear();
			dataGrid.Visible = true;
		}
		public void InitData(long Length)
		{
			// Allocates Length zeroed items and counts them all as valid.
			mArray = new double[Convert.ToInt32(Length - 1) + 1];
			mLength = mArray.Length;
			mSize = mLength;
			NotifyDataChange();
		}

		public void InitData(double[] Data)
		{
			// Keeps the array itself, as the constructor does; the ready flag is set only for a
			// non-empty array.
			mArray = Data;
			mLength = mArray.Length;
			mSize = mLength;
			if (mLength > 0)
			{
				mbDataReady = true;
			}
			NotifyDataChange();
		}

		public void InitData(int[] Data)
		{
			InitData(ToDouble(Data));
		}

		public bool InitData(Array Data)
		{
			// Matches the exact runtime type, so only int[] and double[] are taken; any other
			// array returns false and leaves the data as it was.
			Type T = Data.GetType();

			if(T.Equals(typeof(int[])))
			{
				InitData((int[])Data);
				return true;
			}
			else if(T.Equals(typeof(double[])))
			{
				InitData((double[])Data);
				return true;
			}
			else
			{
				return false;
			}
		}

		public void InitData(double[] Data, long StartIndex, long Length)
		{
			// Allocates exactly Length elements and copies them starting from Data[StartIndex].
			mArray = new double[Convert.ToInt32(Length - 1) + 1];
			Array.Copy(Data, StartIndex, mArray, 0, Length);
			mLength = Length;
			mSize = mLength;
			NotifyDataChange();
		}

		public void InitData(int[] Data, long StartIndex, long Length)
		{
			// Reads Data[StartIndex] through Data[StartIndex + Length - 1], converting each to
			// double; for a Length of zero or less only the counts change.
			mLength = Length;
			mSize = mLength;
			if (mLength > 0)
			{
				mbDataReady = true;
				mArray = new double[Convert.ToInt32(mLength - 1) + 1];
				int j = Convert.ToInt32(StartIndex);

				for (int i = 0; i <= Convert.ToInt32(mLength - 1); i++)
				{
					mArray[i] = Convert.ToDouble(Data[j]);
					j++;
				}
			}
			NotifyDataChange();
		}

		protected override void OnDataReset(EventArgs e)
		{
			mArray = null;
			mLength = 0;
			base.OnDataReset(e);
		}

		// Interface Members:
		public virtual BlockGraphCtls.GraphBounds GetBounds()
		{
			// X spans the item indices and Y the smallest to largest valid value; for example [3,
			// 7, 1] gives X 0..2 and Y 1..7. With no items a fixed default box is used.
			BlockGraphCtls.GraphBounds Bounds = new BlockGraphCtls.GraphBoundsClass();
      
			// Determine the graph bounds:
			if (mLength > 0)
			{
				Bounds.XMin = 0;
				Bounds.XMax = mLength - 1;
				Bounds.YMin = mArray[0];
				Bounds.YMax = mArray[0];
      
				for (long i = 1; i <= mLength - 1; i++)
				{
					if (mArray[Convert.ToInt32(i)] > Bounds.YMax)
					{
						Bounds.YMax = mArray[Convert.ToInt32(i)];
					}
					else if (mArray[Convert.ToInt32(i)] < Bounds.YMin)
					{
						Bounds.YMin = mArray[Convert.ToInt32(i)];
					}
				}
			}
			else 
			{
				Bounds.Initialize(0, 0, 10, 10);
			}
			return Bounds;
		}
      
		public virtual BlockGraphCtls.PanelData GetPanel()
		{
			BlockGraphCtls.PanelData Panel = new BlockGraphCtls.PanelDataClass();
			if (mLength > 0)
			{
				// The call takes the data by ref as Array, hence the local; passing mLength limits
				// the series to the valid items.
				Array panelArray = mArray;
				Panel.CreateIntervalData(0, 1, ref panelArray, Convert.ToInt32(mLength), 0, -1, "", true, 255, false, 255, 1, 0, VBRUN.DrawModeConstants.vbCopyPen);
			}
			return Panel;
		}
      
		public virtual void UpdateAxes(BlockGraphCtls.Axis XAxis, BlockGraphCtls.Axis YAxis, BlockGraphCtls.GraphBounds Bounds)
		{
			// Both axes get plain numeric labels with origin 0 and no units or name.
			XAxis.AxisType = 0;
			BlockGraphCtls.AxisFormat XFormat = XAxis.Format;
			XFormat.ValueFormat = BlockGraphCtls.GraphAxisValueFormatConstants.gavNormal;
			XFormat.Origin = 0;
			XFormat.Units = "";
			XFormat.Name = "";

			YAxis.AxisType = 0;
			BlockGraphCtls.AxisFormat YFormat = YAxis.Format;
			YFormat.ValueFormat = BlockGraphCtls.GraphAxisValueFormatConstants.gavNormal;
			YFormat.Origin = 0;
			YFormat.Units = "";
			YFormat.Name = "";
		}
		#region IGridSourceData members
		public virtual IList GetTableSource()
		{
			ArrayList dataList = new ArrayList();		
			// Iterates only the valid items, leaving out any unused capacity beyond Length.
			for (long i = 0; i <= mLength - 1; i++)
			{
				// Each value becomes a Complex with zero imaginary part so the current Format and
				// FormatInfo decide how it is shown.
				dataList.Add(new Complex( mArray[Convert.ToInt32(i)], 0, _format, _formatInfo));
			}

			return dataList;
		}
		
		public virtual   System.Windows.Forms.DataGridTableStyle GetTableStyle()
		{
			System.Windows.Forms.DataGridTableStyle dataSourceTableStyle;
			System.Windows.Forms.DataGridTextBoxColumn dataGridTboxColumn_G;

			dataSourceTableStyle = new System.Windows.Forms.DataGridTableStyle();
			// WinForms DataGrid applies a table style whose MappingName is the bound list's type
			// name, matching the ArrayList from GetTableSource; the column shows each item's
			// IValueString property.
			dataSourceTableStyle.MappingName = "ArrayList";
			dataSourceTableStyle.RowHeaderWidth = 24;

			dataGridTboxColumn_G = new System.Windows.Forms.DataGridTextBoxColumn();
			dataGridTboxColumn_G.HeaderText = "Data";
			dataGridTboxColumn_G.MappingName = "IValueString";
			dataGridTboxColumn_G.ReadOnly = true;

			dataSourceTableStyle.GridColumnStyles.Add(dataGridTboxColumn_G);
			return dataSourceTableStyle;
		}
		#endregion
		// Base Object Members:
		protected override void  CopyTo(WireData Value, bool shallow)
		{
			base.CopyTo(Value, shallow);
			// Copies data only for a WD_Array target, a deep copy and a non-empty source; it takes
			// just the first Length items, and InitData then marks the target ready.
			if (Value is WD_Array && !shallow && mLength > 0)
			{
				double[] Data = new double[Convert.ToInt32(mLength - 1) + 1];
				Array.Copy(mArray, Data, Data.Length);
				((WD_Array)Value).InitData(Data);
			}
		}

		protected override WireData CreateNewCopy(bool shallow)
		{
			// Starts from the default empty buffer, which CopyTo replaces when it copies data.
			WD_Array NewCopy = new WD_Array();
			this.CopyTo(NewCopy, shallow);
			return NewCopy;
		}

		protected override IPythonObject GetPythonObject(int Index)
		{
			// Indices below the base count belong to the base; any higher index returns the array
			// entry, refreshed with the whole buffer, spare capacity included.
			if (Index >= base.GetPythonObjectCount())
			{
				_PyObj[0].Value = mArray;
				return _PyObj[0];
			}
			else
			{
				return base.GetPythonObject(Index);
			}
		}
		protected override int GetPythonObjectCount()
		{
			// One entry for the array on top of the base entries.
			return _PyObj.Length + base.GetPythonObjectCount();
		}
		protected override void SetPythonObject(int Index, IPythonObject obj)
		{
			if (Index >= base.GetPythonObjectCount())
			{
				// Only an object whose Type is double replaces the data, with its Value taken as a
				// double[]; others are ignored.
				if (obj.Type == typeof(double))
				{
					InitData((double[])obj.Value);
				}

			}
			else
			{
				base.SetPythonObject(Index, obj);
			}
		}
		// Class Functions:
		public static int[] ToInteger(double[] values)
		{
			return adianalysis.ConvertToInteger(values);
		}

		public static double[] ToDouble(int[] values)
		{
			return adianalysis.ConvertToDouble(values);
		}
		public override string getToolTip()
		{
			DisplayInfoAttribute attribute = new DisplayInfoAttribute("Undefined");
			string result = "";
			// Falls back to the name Undefined when the type carries no DisplayInfo attribute.
			if (Attribute.IsDefined(Type.GetType(this.ToString()), typeof(DisplayInfoAttribute)))
			{
				attribute = (DisplayInfoAttribute)Attribute.GetCustomAttribute(Type.GetType(this.ToString()), typeof(DisplayInfoAttribute));
			}

			result += attribute.Name + "\n";
			result += "Data Length : " + mLength.ToString() + "\n";
			result += "Data:\n";
			// Lists every item when there are fewer than 20; otherwise the first 10, a "..." line
			// and the last 10, read at i + (mLength - 20), so for 50 items i = 10..19 maps to
			// indices 40..49.
			for (int i = 0; i < 20; i++)
			{
				if (mLength == i)
				{
					break;
				}
				else if (mLength < 20 || i < 10)
				{
					result += mArray[i].ToString() + "\n";
				}
				else if (i >= 10)
				{
					if (i == 10)
					{
						result += "...\n";
					}
					result += mArray[i + (mLength - 20)].ToString() + "\n";
				}
			}

			return result;

		}

		public virtual bool WriteCsvAll(string file_name, GraphDataSettings data_settings)
		{
			return WriteCsvData(file_name);
		}

		public virtual bool WriteCsvData(string file_name)
		{
			// Opening the file is outside the try, so an error there reaches the caller instead of
			// returning false.
			System.IO.StreamWriter sw = new System.IO.StreamWriter(file_name);
			BlockGraphCtls.PanelData panel = GetPanel();
			// Reads back the series GetPanel built at panel[1]; the X array's first two entries
			// serve as start and step for the X column.
			double[] x_array = (double[])((BlockGraphCtls.XYItem_Data)panel[1]).XArray;
			double[] y_array = (double[])((BlockGraphCtls.XYItem_Data)panel[1]).YArray;
			double x_current;
			int i;
			try
			{
				sw.WriteLine("X,Y");
				x_current = x_array[0];
				for (i = 0; i < y_array.Length; i++)
				{
					// Invariant culture keeps "." as the decimal separator whatever the locale, so
					// commas only separate columns.
					sw.WriteLine(x_current.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + (i < y_array.Length ? ((BlockGraphCtls.XYItem_Data)panel[1]).get_Y(i).ToString(System.Globalization.CultureInfo.InvariantCulture) : ""));
					x_current += x_array[1];
				}
			}
			catch (System.Exception)
			{
				sw.Close();
				return false;
			}
			sw.Close();
			return true;
		}

		public virtual bool WriteCsvResults(string file_name, GraphDataSettings data_settings, bool append)
		{
			return false;
		}

		/// <summary>
		/// Read by GetTableSource when it wraps each value, so set it before the table is built.
		/// </summary>
		public string Format
		{
			get { return _format; }
			set { _format = value; }
		}

		public System.IFormatProvider FormatInfo
		{
			get { return _formatInfo; }
			set { _formatInfo = value; }
		}
	}
}

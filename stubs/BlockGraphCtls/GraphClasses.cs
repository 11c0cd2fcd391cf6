// Stand-in for the [ComImport] classes of the charting ActiveX control BlockGraphCtls: plain objects holding what is set on them.
using System;
using System.Collections;
using VBRUN;

namespace BlockGraphCtls
{
	public class GraphBoundsClass : _GraphBounds, GraphBounds
	{
		public double XMin { get; set; }
		public double YMin { get; set; }
		public double XMax { get; set; }
		public double YMax { get; set; }

		public void Initialize(double XMin, double YMin, double XMax, double YMax)
		{
			this.XMin = XMin; this.YMin = YMin; this.XMax = XMax; this.YMax = YMax;
		}

		public void Copy(GraphBounds Bounds) { Initialize(Bounds.XMin, Bounds.YMin, Bounds.XMax, Bounds.YMax); }
	}

	public class AxisFormatClass : _AxisFormat, AxisFormat
	{
		public GraphAxisValueFormatConstants ValueFormat { get; set; }
		public double Origin { get; set; }
		public int ValuePrecision { get; set; }
		public string Units { get; set; } = "";
		public string Name { get; set; } = "";

		public void Copy(AxisFormat NewFormat)
		{
			ValueFormat = NewFormat.ValueFormat; Origin = NewFormat.Origin; ValuePrecision = NewFormat.ValuePrecision;
			Units = NewFormat.Units; Name = NewFormat.Name;
		}
	}

	public class AxisClass : _Axis, Axis
	{
		private AxisFormat _format = new AxisFormatClass();

		public GraphAxisTypeConstants AxisType { get; set; }
		public AxisFormat Format { get { return _format; } }
		public void set_Format(ref AxisFormat format) { _format = format; }
	}

	public class GraphDataClass : _GraphData, GraphData
	{
		private Axis _x_axis = new AxisClass(), _y_axis = new AxisClass();
		private GraphBounds _bounds = new GraphBoundsClass();
		private PanelManager _panels = new PanelManagerClass();

		public Axis get_XAxis() { return _x_axis; }
		public void set_XAxis(ref Axis p0) { _x_axis = p0; }
		public Axis get_YAxis() { return _y_axis; }
		public void set_YAxis(ref Axis p0) { _y_axis = p0; }
		public GraphBounds get_Bounds() { return _bounds; }
		public void set_Bounds(ref GraphBounds p0) { _bounds = p0; }
		public PanelManager PanelList { get { return _panels; } }
	}

	/// <summary>
	/// Lists indexed from 1; an Index outside 1..Count (the default -1) appends.
	/// </summary>
	internal static class ItemList
	{
		public static void Insert(ArrayList list, object item, int Index)
		{
			if (Index < 1 || Index > list.Count) list.Add(item);
			else list.Insert(Index - 1, item);
		}

		public static void Move(ArrayList list, int OldIndex, int NewIndex)
		{
			object item = list[OldIndex - 1];
			list.RemoveAt(OldIndex - 1);
			Insert(list, item, NewIndex);
		}
	}

	public class PanelManagerClass : _PanelManager, PanelManager
	{
		private ArrayList _panels = new ArrayList();

		public void Add(PanelData NewPanel, int Index = -1) { ItemList.Insert(_panels, NewPanel, Index); }
		public void Move(int OldIndex, int NewIndex) { ItemList.Move(_panels, OldIndex, NewIndex); }
		public void Remove(int Index) { _panels.RemoveAt(Index - 1); }
		public void Clear() { _panels.Clear(); }
		public int Count { get { return _panels.Count; } }
		public PanelData this[int Index] { get { return (PanelData)_panels[Index - 1]; } }
	}

	/// <summary>
	/// Holds data, label and shape items in one list; Data, Label and Shape number each kind from 1.
	/// </summary>
	public class PanelDataClass : _PanelData, PanelData
	{
		private ArrayList _items = new ArrayList();

		public int Count { get { return _items.Count; } }
		public int LabelCount { get { return CountOf(typeof(XYItem_Label)); } }
		public int ShapeCount { get { return CountOf(typeof(XYItem_Shape)); } }
		public _XYItem this[int Index] { get { return (_XYItem)_items[Index - 1]; } }

		public void AddItem(_XYItem NewItem, int Index = -1) { ItemList.Insert(_items, NewItem, Index); }
		public void AddData(ref XYItem_Data NewData, int Index = -1) { AddItem((_XYItem)NewData, Index); }
		public void AddLabel(ref XYItem_Label NewLabel, int Index = -1) { AddItem((_XYItem)NewLabel, Index); }
		public void AddShape(ref XYItem_Shape NewShape, int Index = -1) { AddItem((_XYItem)NewShape, Index); }
		public void Move(int OldIndex, int NewIndex) { ItemList.Move(_items, OldIndex, NewIndex); }
		public void Remove(int Index) { _items.RemoveAt(Index - 1); }
		public void Clear() { _items.Clear(); }

		public XYItem_Data get_Data(int DataIndex) { return (XYItem_Data)Nth(typeof(XYItem_Data), DataIndex); }
		public XYItem_Label get_Label(int LabelIndex) { return (XYItem_Label)Nth(typeof(XYItem_Label), LabelIndex); }
		public XYItem_Shape get_Shape(int ShapeIndex) { return (XYItem_Shape)Nth(typeof(XYItem_Shape), ShapeIndex); }

		private int CountOf(Type kind)
		{
			int n = 0;
			foreach (object item in _items) if (kind.IsInstanceOfType(item)) n++;
			return n;
		}

		private object Nth(Type kind, int index)
		{
			foreach (object item in _items)
				if (kind.IsInstanceOfType(item) && --index == 0) return item;
			throw new ArgumentOutOfRangeException("index");
		}

		public XYItem_Data CreateData(ref Array X, ref Array Y, int Length, GraphDataTypeConstants GraphType, int Index = -1, string Name = "", bool Enabled = true, int Color1 = 255, bool InterleavedData = false, int Color2 = 255, int DrawWidth = 1, DrawStyleConstants DrawStyle = DrawStyleConstants.vbSolid, DrawModeConstants DrawMode = DrawModeConstants.vbCopyPen)
		{
			XYItem_DataClass data = new XYItem_DataClass(GraphType, Name, Enabled, Color1, InterleavedData, Color2, DrawWidth, DrawStyle, DrawMode);
			data.SetArrays(ref X, ref Y, Length);
			AddItem(data, Index);
			return data;
		}

		public XYItem_Data CreateIntervalData(double XStart, double XInterval, ref Array Y, int Length, GraphDataTypeConstants GraphType, int Index = -1, string Name = "", bool Enabled = true, int Color1 = 255, bool InterleavedData = false, int Color2 = 255, int DrawWidth = 1, DrawStyleConstants DrawStyle = DrawStyleConstants.vbSolid, DrawModeConstants DrawMode = DrawModeConstants.vbCopyPen)
		{
			XYItem_DataClass data = new XYItem_DataClass(GraphType, Name, Enabled, Color1, InterleavedData, Color2, DrawWidth, DrawStyle, DrawMode);
			data.SetInterval(XStart, XInterval);
			data.SetYArray(ref Y, Length);
			AddItem(data, Index);
			return data;
		}

		public XYItem_Label CreateLabel(ref double X, ref double Y, ref string Text, int Index = -1, string Name = "", int Color = 0, bool Enabled = true)
		{
			XYItem_LabelClass label = new XYItem_LabelClass { X = X, Y = Y, Text = Text, Name = Name, Color = Color, Enabled = Enabled };
			AddItem(label, Index);
			return label;
		}

		public XYItem_Shape CreateShape(ref GraphShapeTypeConstants ShapeType, ref double X1, ref double Y1, ref double X2, ref double Y2, int Index = -1, string Name = "", int Color = 255, bool Fill = false, int FillColor = 255, bool Enabled = true, int DrawWidth = 1, DrawStyleConstants DrawStyle = DrawStyleConstants.vbSolid, DrawModeConstants DrawMode = DrawModeConstants.vbCopyPen)
		{
			XYItem_ShapeClass shape = new XYItem_ShapeClass { ShapeType = ShapeType, X1 = X1, Y1 = Y1, X2 = X2, Y2 = Y2, Name = Name, Color = Color,
				Fill = Fill, FillColor = FillColor, Enabled = Enabled, DrawWidth = DrawWidth, DrawStyle = DrawStyle, DrawMode = DrawMode };
			AddItem(shape, Index);
			return shape;
		}
	}

	/// <summary>
	/// A series: Y values with either X values or a start and interval, and how it is drawn.
	/// </summary>
	public class XYItem_DataClass : _XYItem_Data, XYItem_Data, _XYItem
	{
		internal XYItem_DataClass(GraphDataTypeConstants type, string name, bool enabled, int color1, bool interleaved, int color2, int width, DrawStyleConstants style, DrawModeConstants mode)
		{
			GraphType = type; Name = name; Enabled = enabled; Color1 = color1; InterleavedData = interleaved; Color2 = color2;
			DrawWidth = width; DrawStyle = style; DrawMode = mode;
		}

		internal GraphDataTypeConstants GraphType;
		internal string Name;
		internal bool Enabled;
		internal int Color1;
		internal bool InterleavedData;
		internal int Color2;
		internal int DrawWidth;
		internal DrawStyleConstants DrawStyle;
		internal DrawModeConstants DrawMode;

		public int Length { get; private set; }
		public bool UseInterval { get; private set; }
		public double XStart { get; private set; }
		public double XInterval { get; private set; }
		public Array XArray { get; private set; }
		public Array YArray { get; private set; }

		void _XYItem_Data._VtblGap7_3() { }

		public double get_Y(int lIndex) { return Convert.ToDouble(YArray.GetValue(lIndex)); }
		public void set_Y(int lIndex, double p1) { YArray.SetValue(Convert.ChangeType(p1, YArray.GetType().GetElementType()), lIndex); }

		/// <summary>X value of point i.</summary>
		internal double get_X(int lIndex) { return UseInterval ? XStart + lIndex * XInterval : Convert.ToDouble(XArray.GetValue(lIndex)); }

		public void InitArrays(int NewLength)
		{
			XArray = new double[NewLength];
			YArray = new double[NewLength];
			Length = NewLength;
		}

		public void SetArrays(ref Array X, ref Array Y, int NewLength)
		{
			XArray = X; YArray = Y; Length = NewLength; UseInterval = false;
		}

		public void SetYArray(ref Array Y, int NewLength) { YArray = Y; Length = NewLength; }

		/// <summary>Interval data keeps {start, interval} as its XArray, which the series' readers take as the first X and the step.</summary>
		internal void SetInterval(double start, double interval) { XStart = start; XInterval = interval; XArray = new double[] { start, interval }; UseInterval = true; }
	}

	public class XYItem_LabelClass : _XYItem_Label, XYItem_Label, _XYItem
	{
		public double X { get; set; }
		public double Y { get; set; }
		public int Color { get; set; }
		public string Text { get; set; } = "";
		public string Name { get; set; } = "";
		public bool Enabled { get; set; } = true;

		void _XYItem_Label._VtblGap7_3() { }
		public void set_X(ref double p0) { X = p0; }
		public void set_Y(ref double p0) { Y = p0; }
		public void set_Color(ref int p0) { Color = p0; }
		public void set_Text(ref string p0) { Text = p0; }
	}

	public class XYItem_ShapeClass : _XYItem_Shape, XYItem_Shape, _XYItem
	{
		public GraphShapeTypeConstants ShapeType { get; set; }
		public double X1 { get; set; }
		public double Y1 { get; set; }
		public double X2 { get; set; }
		public double Y2 { get; set; }
		public int Color { get; set; } = 255;
		public bool Fill { get; set; }
		public int FillColor { get; set; } = 255;
		public string Name { get; set; } = "";
		public bool Enabled { get; set; } = true;
		public int DrawWidth { get; set; } = 1;
		public DrawStyleConstants DrawStyle { get; set; }
		public DrawModeConstants DrawMode { get; set; } = DrawModeConstants.vbCopyPen;

		void _XYItem_Shape._VtblGap7_3() { }
		public void set_X1(ref double p0) { X1 = p0; }
		public void set_X2(ref double p0) { X2 = p0; }
		public void set_Y1(ref double p0) { Y1 = p0; }
		public void set_Y2(ref double p0) { Y2 = p0; }
		public void set_Color(ref int p0) { Color = p0; }
		public void set_FillColor(ref int p0) { FillColor = p0; }
		public void set_Fill(ref bool p0) { Fill = p0; }
		public void set_ShapeType(ref GraphShapeTypeConstants p0) { ShapeType = p0; }
	}
}

// Stand-in for AxBlockGraphCtls, the AxImp host wrapper of the charting ActiveX control: a plain control that draws the graph data it is given.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BlockGraphCtls;
using VBRUN;

namespace AxBlockGraphCtls
{
	/// <summary>
	/// Mouse event arguments: VB button (1 left, 2 right, 4 middle) and shift state, position in graph units.
	/// </summary>
	public class __RALDARENGraph_FrameMouseDownEvent
	{
		public short button, shift;
		public double x, y;
		public __RALDARENGraph_FrameMouseDownEvent(short button, short shift, double x, double y) { this.button = button; this.shift = shift; this.x = x; this.y = y; }
	}

	public class __RALDARENGraph_InsideMouseDownEvent
	{
		public short button, shift;
		public double x, y;
		public __RALDARENGraph_InsideMouseDownEvent(short button, short shift, double x, double y) { this.button = button; this.shift = shift; this.x = x; this.y = y; }
	}

	public class __RALDARENGraph_InsideMouseUpEvent
	{
		public short button, shift;
		public double x, y;
		public __RALDARENGraph_InsideMouseUpEvent(short button, short shift, double x, double y) { this.button = button; this.shift = shift; this.x = x; this.y = y; }
	}

	public delegate void __RALDARENGraph_FrameMouseDownEventHandler(object sender, __RALDARENGraph_FrameMouseDownEvent e);
	public delegate void __RALDARENGraph_InsideMouseDownEventHandler(object sender, __RALDARENGraph_InsideMouseDownEvent e);
	public delegate void __RALDARENGraph_InsideMouseUpEventHandler(object sender, __RALDARENGraph_InsideMouseUpEvent e);

	/// <summary>
	/// Draws every panel of the GraphData given to DrawFromSources inside the current view, with a grid,
	/// axis values and axis names. A drag inside the plot marks a box that ZoomBox, ZoomHorizontal or
	/// ZoomVertical then zooms to (called from the InsideMouseUp handler); ZoomOff returns to the data bounds.
	/// </summary>
	public class AxRALDARENGraph : Control, ISupportInitialize
	{
		private const int Divisions = 5;
		private GraphData _data;
		private Axis _x_axis, _y_axis;
		private double _xmin, _ymin, _xmax = 10, _ymax = 10;
		private GraphZoomConstants _zoom_state = GraphZoomConstants.grzOff;
		private bool _dragging, _has_box;
		private Point _drag_start, _drag_end;

		public event __RALDARENGraph_FrameMouseDownEventHandler FrameMouseDown;
		public event __RALDARENGraph_InsideMouseDownEventHandler InsideMouseDown;
		public event __RALDARENGraph_InsideMouseUpEventHandler InsideMouseUp;

		public AxRALDARENGraph()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			BackColor = Color.White;
		}

		public ContainerControl ContainingControl { get; set; }
		/// <summary>
		/// OcxState is stored here but never read; in AxHost, which AxImp wrappers derive from,
		/// this persisted state is loaded into the ActiveX control when the control is created.
		/// </summary>
		public AxHost.State OcxState { get; set; }
		public bool CirclePoints { get; set; }
		public int CircleRadius { get; set; } = 1;
		public bool DataLoaded { get { return _data != null; } }
		public GraphZoomConstants ZoomState { get { return _zoom_state; } }
		public double XMin { get { return _xmin; } }
		public double YMin { get { return _ymin; } }
		public double XMax { get { return _xmax; } }
		public double YMax { get { return _ymax; } }

		/// <summary>
		/// Both methods are empty here, whereas AxHost uses EndInit to finish setting up the hosted
		/// ActiveX control once the designer code has set its properties.
		/// </summary>
		public void BeginInit() { }
		public void EndInit() { }

		public void Clear(bool bRefresh = true)
		{
			_data = null;
			if (bRefresh) Invalidate();
		}

		public void DrawFromSources(ref GraphData SourceData, bool bScaleGraph = false, bool bFormatAxes = false, bool bRefresh = true)
		{
			_data = SourceData;
			if (bFormatAxes) { _x_axis = _data.get_XAxis(); _y_axis = _data.get_YAxis(); }
			if (bScaleGraph) ZoomOff();
			if (bRefresh) Invalidate();
		}

		public void Redraw() { Invalidate(); }

		public void ZoomOff()
		{
			if (_data != null)
			{
				GraphBounds b = _data.get_Bounds();
				SetView(b.XMin, b.YMin, b.XMax, b.YMax);
			}
			_zoom_state = GraphZoomConstants.grzOff;
			Invalidate();
		}

		public void ZoomUser(double XMin, double YMin, double XMax, double YMax)
		{
			SetView(XMin, YMin, XMax, YMax);
			_zoom_state = GraphZoomConstants.grzUser;
			Invalidate();
		}

		public void ZoomBox() { ZoomToBox(true, true, GraphZoomConstants.grzBox); }
		public void ZoomHorizontal() { ZoomToBox(true, false, GraphZoomConstants.grzLeftRight); }
		public void ZoomVertical() { ZoomToBox(false, true, GraphZoomConstants.grzUpDown); }

		private void ZoomToBox(bool x, bool y, GraphZoomConstants state)
		{
			if (!_has_box || (x && _drag_start.X == _drag_end.X) || (y && _drag_start.Y == _drag_end.Y)) return;	// a click is no box
			double x1 = ToX(_drag_start.X), x2 = ToX(_drag_end.X), y1 = ToY(_drag_start.Y), y2 = ToY(_drag_end.Y);
			SetView(x ? Math.Min(x1, x2) : _xmin, y ? Math.Min(y1, y2) : _ymin, x ? Math.Max(x1, x2) : _xmax, y ? Math.Max(y1, y2) : _ymax);
			_zoom_state = state;
			Invalidate();
		}

		private void SetView(double xmin, double ymin, double xmax, double ymax)
		{	// An empty range is widened so the values still map onto the plot
			if (!(xmax > xmin)) { xmin -= 0.5; xmax = xmin + 1; }
			if (!(ymax > ymin)) { ymin -= 0.5; ymax = ymin + 1; }
			_xmin = xmin; _ymin = ymin; _xmax = xmax; _ymax = ymax;
		}

		private Rectangle PlotRect { get { return new Rectangle(60, 20, Math.Max(Width - 72, 1), Math.Max(Height - 56, 1)); } }

		private float Px(double x) { Rectangle r = PlotRect; return Limit(r.Left + (x - _xmin) / (_xmax - _xmin) * r.Width); }
		private float Py(double y) { Rectangle r = PlotRect; return Limit(r.Bottom - (y - _ymin) / (_ymax - _ymin) * r.Height); }
		private double ToX(int px) { Rectangle r = PlotRect; return _xmin + (px - r.Left) * (_xmax - _xmin) / r.Width; }
		private double ToY(int py) { Rectangle r = PlotRect; return _ymin + (r.Bottom - py) * (_ymax - _ymin) / r.Height; }
		private static float Limit(double v) { return double.IsNaN(v) ? 1e6f : (float)Math.Max(-1e6, Math.Min(1e6, v)); }

		private static Color VbColor(int color, DrawModeConstants mode)
		{	// VB colours are 0x00BBGGRR; a mask pen lets what lies beneath show through
			return Color.FromArgb(mode == DrawModeConstants.vbMaskPen ? 128 : 255, color & 255, (color >> 8) & 255, (color >> 16) & 255);
		}

		private static Pen MakePen(int color, int width, DrawStyleConstants style, DrawModeConstants mode)
		{	// VB draw styles 0-4 (solid, dash, dot, dash-dot, dash-dot-dot) match DashStyle
			Pen pen = new Pen(VbColor(color, mode), Math.Max(width, 1));
			if ((int)style > 0 && (int)style <= 4) pen.DashStyle = (DashStyle)(int)style;
			return pen;
		}

		private static string FormatValue(double v, Axis axis)
		{
			if (axis == null) return v.ToString("G4");
			AxisFormat f = axis.Format;
			int digits = Math.Max(f.ValuePrecision, 0);
			if (f.ValueFormat == GraphAxisValueFormatConstants.gavScientific) return v.ToString("E" + digits);
			if (f.ValueFormat == GraphAxisValueFormatConstants.gavPrefix && v != 0)
			{
				int exp = Math.Max(-5, Math.Min(4, (int)Math.Floor(Math.Log10(Math.Abs(v)) / 3)));
				return (v / Math.Pow(1000, exp)).ToString("F" + digits) + "fpnum kMGT".Substring(exp + 5, 1).Trim();
			}
			return v.ToString("F" + digits);
		}

		private static string AxisName(Axis axis)
		{
			if (axis == null) return "";
			AxisFormat f = axis.Format;
			return string.IsNullOrEmpty(f.Units) ? f.Name : string.Format("{0} ({1})", f.Name, f.Units);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle plot = PlotRect;
			g.Clear(BackColor);
			using (Brush text = new SolidBrush(ForeColor))
			{
				StringFormat centre = new StringFormat { Alignment = StringAlignment.Center };
				StringFormat right = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };
				for (int i = 0; i <= Divisions; i++)
				{
					float px = plot.Left + i * plot.Width / (float)Divisions, py = plot.Bottom - i * plot.Height / (float)Divisions;
					g.DrawLine(Pens.Gainsboro, px, plot.Top, px, plot.Bottom);
					g.DrawLine(Pens.Gainsboro, plot.Left, py, plot.Right, py);
					g.DrawString(FormatValue(_xmin + i * (_xmax - _xmin) / Divisions, _x_axis), Font, text, px, plot.Bottom + 3, centre);
					g.DrawString(FormatValue(_ymin + i * (_ymax - _ymin) / Divisions, _y_axis), Font, text, plot.Left - 3, py, right);
				}
				g.DrawString(AxisName(_x_axis), Font, text, plot.Left + plot.Width / 2f, plot.Bottom + 18, centre);
				g.DrawString(AxisName(_y_axis), Font, text, 2, 3);
			}
			g.DrawRectangle(Pens.Black, plot);
			if (_data != null)
			{
				g.SetClip(plot);
				PanelManager panels = _data.PanelList;
				for (int i = 1; i <= panels.Count; i++)
				{
					PanelData panel = panels[i];
					for (int j = 1; j <= panel.Count; j++)
					{
						object item = panel[j];
						if (item is XYItem_DataClass) DrawData(g, (XYItem_DataClass)item);
						else if (item is XYItem_Shape) DrawShape(g, (XYItem_Shape)item);
						else if (item is XYItem_Label) DrawLabel(g, (XYItem_Label)item);
					}
				}
				g.ResetClip();
			}
			if (_dragging)
				using (Pen box = new Pen(Color.Gray) { DashStyle = DashStyle.Dot })
					g.DrawRectangle(box, Math.Min(_drag_start.X, _drag_end.X), Math.Min(_drag_start.Y, _drag_end.Y),
						Math.Abs(_drag_end.X - _drag_start.X), Math.Abs(_drag_end.Y - _drag_start.Y));
		}

		private void DrawData(Graphics g, XYItem_DataClass data)
		{
			int n = data.YArray == null ? 0 : Math.Min(data.Length, data.YArray.Length);
			if (!data.UseInterval && data.XArray != null) n = Math.Min(n, data.XArray.Length);
			if (!data.Enabled || n == 0) return;
			PointF[] points = new PointF[n];
			for (int i = 0; i < n; i++) points[i] = new PointF(Px(data.get_X(i)), Py(data.get_Y(i)));
			using (Pen pen = MakePen(data.Color1, data.DrawWidth, data.DrawStyle, data.DrawMode))
			using (Brush dot = new SolidBrush(pen.Color))
			{
				float zero = Py(0);
				for (int i = 0; i < n; i++)
				{
					PointF p = points[i];
					switch (data.GraphType)
					{
						case GraphDataTypeConstants.gdtDotted: g.FillRectangle(dot, p.X, p.Y, pen.Width, pen.Width); break;
						case GraphDataTypeConstants.gdtImpulse: g.DrawLine(pen, p.X, zero, p.X, p.Y); break;
						case GraphDataTypeConstants.gdtCircle: g.DrawEllipse(pen, p.X - 2, p.Y - 2, 4, 4); break;
						case GraphDataTypeConstants.gdtDiscreteLine:
							if (i > 0) g.DrawLines(pen, new PointF[] { points[i - 1], new PointF(p.X, points[i - 1].Y), p });
							break;
						default: if (i > 0) g.DrawLine(pen, points[i - 1], p); break;
					}
					if (CirclePoints) g.DrawEllipse(pen, p.X - CircleRadius, p.Y - CircleRadius, 2 * CircleRadius, 2 * CircleRadius);
				}
			}
		}

		private void DrawShape(Graphics g, XYItem_Shape shape)
		{
			if (!shape.Enabled) return;
			float x1 = Px(shape.X1), y1 = Py(shape.Y1), x2 = Px(shape.X2), y2 = Py(shape.Y2);
			RectangleF r = RectangleF.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
			using (Pen pen = MakePen(shape.Color, shape.DrawWidth, shape.DrawStyle, shape.DrawMode))
			using (Brush fill = new SolidBrush(VbColor(shape.FillColor, shape.DrawMode)), dot = new SolidBrush(pen.Color))
			{
				switch (shape.ShapeType)
				{
					case GraphShapeTypeConstants.gstLine: g.DrawLine(pen, x1, y1, x2, y2); break;
					case GraphShapeTypeConstants.gstPoint: g.FillEllipse(dot, x1 - pen.Width - 1, y1 - pen.Width - 1, 2 * pen.Width + 2, 2 * pen.Width + 2); break;
					case GraphShapeTypeConstants.gstEllipse:
						if (shape.Fill) g.FillEllipse(fill, r);
						g.DrawEllipse(pen, r);
						break;
					default:
						if (shape.Fill) g.FillRectangle(fill, r);
						g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
						break;
				}
			}
		}

		private void DrawLabel(Graphics g, XYItem_Label label)
		{
			if (label.Enabled)
				using (Brush brush = new SolidBrush(VbColor(label.Color, DrawModeConstants.vbCopyPen)))
					g.DrawString(label.Text, Font, brush, Px(label.X), Py(label.Y));
		}

		private static short VbButton(MouseButtons b) { return (short)(b == MouseButtons.Left ? 1 : b == MouseButtons.Right ? 2 : b == MouseButtons.Middle ? 4 : 0); }

		private static short VbShift()
		{
			Keys k = ModifierKeys;
			return (short)(((k & Keys.Shift) != 0 ? 1 : 0) | ((k & Keys.Control) != 0 ? 2 : 0) | ((k & Keys.Alt) != 0 ? 4 : 0));
		}

		private Point InPlot(Point p)
		{
			Rectangle r = PlotRect;
			return new Point(Math.Max(r.Left, Math.Min(r.Right, p.X)), Math.Max(r.Top, Math.Min(r.Bottom, p.Y)));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (PlotRect.Contains(e.Location))
			{
				_dragging = true;
				_drag_start = _drag_end = e.Location;
				if (InsideMouseDown != null) InsideMouseDown(this, new __RALDARENGraph_InsideMouseDownEvent(VbButton(e.Button), VbShift(), ToX(e.X), ToY(e.Y)));
			}
			else if (FrameMouseDown != null)
				FrameMouseDown(this, new __RALDARENGraph_FrameMouseDownEvent(VbButton(e.Button), VbShift(), ToX(e.X), ToY(e.Y)));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_dragging)
			{
				_drag_end = InPlot(e.Location);
				Invalidate();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (!_dragging) return;
			_dragging = false;
			_drag_end = InPlot(e.Location);
			_has_box = true;	// the handler may zoom to the box
			if (InsideMouseUp != null) InsideMouseUp(this, new __RALDARENGraph_InsideMouseUpEvent(VbButton(e.Button), VbShift(), ToX(_drag_end.X), ToY(_drag_end.Y)));
			_has_box = false;
			Invalidate();
		}
	}
}

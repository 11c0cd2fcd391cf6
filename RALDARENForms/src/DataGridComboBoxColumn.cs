/*
 * Edits a DataGrid column through a single hidden drop-down list that is placed over the current
 * cell. Edit sizes it, selects the cell's value, drops it down and subscribes to its
 * SelectedIndexChanged. Each later selection runs ForceCommit, which hides the list, writes the
 * chosen item into the row and ends the edit. Cell values are matched against the list bound to
 * the combo box's DataSource. A value not found there reads as DBNull and is painted as NullText,
 * and a write of such a value stores the first list item instead. Edit state lives in fields that
 * _EndEdit clears, and painting draws text only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALDAREN.Forms
{
  public class DataGridComboBoxColumn : DataGridColumnStyle
  {
    private const int _x_margin = 2;
    private const int _y_margin = 1;
    /// <summary>
    /// One editor shared by every row; SetDataGridInColumn adds it to the grid's Controls, so cell
    /// bounds taken from the grid place it directly.
    /// </summary>
    private FlatComboBox _combo_box;
    /// <summary>
    /// Kept from Edit for the SelectedIndexChanged handler, which receives no source or row of its
    /// own; _EndEdit resets both.
    /// </summary>
    private CurrencyManager _dataSource = null;
    private int _rowNum = 0;
    /// <summary>
    /// Blocks a second Edit while one is running, and makes Abort and ForceCommit do nothing
    /// outside an edit.
    /// </summary>
    private bool _in_edit = false;
    /// <summary>
    /// Selection at the start of the edit; TextChanged fires only when the committed item differs
    /// from it.
    /// </summary>
    private object _start_object = null;

    public DataGridComboBoxColumn()
    {
      _combo_box = new FlatComboBox();
      _combo_box.BorderStyle = BorderStyle.None;
      _combo_box.DropDownStyle = ComboBoxStyle.DropDownList;
      _combo_box.Visible = false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && _combo_box != null)
        _combo_box.Dispose();
      base.Dispose(disposing);
    }

    public event EventHandler BeginEdit;
    public event EventHandler TextChanged;

    public ComboBox ComboBox { get { return _combo_box; } }

    private int _LineWidth
    {
      // One pixel of width for solid grid lines and none otherwise; GetPreferredSize adds it.
      get { return (this.DataGridTableStyle.GridLineStyle == DataGridLineStyle.Solid ? 1 : 0); }
    }

    protected virtual void OnBeginEdit(EventArgs e)
    {
      if (BeginEdit != null)
        BeginEdit(this, e);
    }
    protected virtual void OnTextChanged(EventArgs e)
    {
      if (TextChanged != null)
        TextChanged(this, e);
    }

    protected override void Abort(int rowNum)
    {
      if (_in_edit)
      {
        _HideComboBox();
        _EndEdit();
      }
    }
    protected override bool Commit(CurrencyManager dataSource, int rowNum)
    {
      // Writes nothing and reports false; values reach the row only through ForceCommit when the
      // selection changes.
      return false;
    }
    protected bool ForceCommit(CurrencyManager dataSource, int rowNum)
    {
      if (_in_edit)
      {
        _HideComboBox();
        object value = _combo_box.SelectedItem;
        SetColumnValueAtRow(dataSource, rowNum, value);
        _EndEdit();
        // Compared after the write, so TextChanged is raised only once the row already holds the
        // new item.
        if (!value.Equals(_start_object))
        {
          this.OnTextChanged(new EventArgs());
        }
        return true;
      }
      return true;
    }
    /// <summary>
    /// Ends the edit with the list hidden, or the next Edit would see it still running and never
    /// show the list again.
    /// </summary>
    protected override void ConcedeFocus()
    {
      _combo_box.Visible = false;
      if (_in_edit)
        _EndEdit();
    }
    protected override void Edit(CurrencyManager source, int rowNum,
      System.Drawing.Rectangle bounds, bool readOnly, string instantText,
      bool cellIsVisible)
    {
      if (!readOnly && cellIsVisible && !_in_edit)
      {
        // Uses the grid's current cell rather than the bounds argument, in the grid's own
        // coordinates.
        _combo_box.Bounds = this.DataGridTableStyle.DataGrid.GetCurrentCellBounds();
        this.OnBeginEdit(new EventArgs());
        object v = GetColumnValueAtRow(source, rowNum);
        _combo_box.Show();
        // GetColumnValueAtRow yields DBNull for any value not in the list, so such rows start on
        // the first item.
        if (v != DBNull.Value)
          _combo_box.SelectedItem = v;
        else
          _combo_box.SelectedIndex = 0;
        _start_object = _combo_box.SelectedItem;
        _combo_box.Focus();
        if (!_combo_box.DroppedDown)
          _combo_box.DroppedDown = true;
        // Subscribed only after the initial selection is set, so filling in the current value does
        // not commit; from here every selection change writes the row.
        _combo_box.SelectedIndexChanged += new System.EventHandler(this._combo_box_SelectedIndexChanged);
        this.ColumnStartedEditing(_combo_box);
        _dataSource = source;
        _rowNum = rowNum;
        _in_edit = true;
      }
    }

    private void _combo_box_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      ForceCommit(_dataSource, _rowNum);
    }

    protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
    {
      // The match uses Equals on each list item. Example: a cell holding 7 with items 1, 2 and 3
      // returns DBNull, which Paint shows as NullText.
      object value = base.GetColumnValueAtRow(source, rowNum);
      CurrencyManager cm =
        (CurrencyManager)(this.DataGridTableStyle.DataGrid.BindingContext[_combo_box.DataSource]);
      foreach (object o in cm.List)
      {
        if (o.Equals(value))
          return value;
      }
      return DBNull.Value;
    }
    protected override void SetColumnValueAtRow(CurrencyManager source, int rowNum, object value)
    {
      object v = value;

      CurrencyManager cm =
        (CurrencyManager)(this.DataGridTableStyle.DataGrid.BindingContext[_combo_box.DataSource]);
      foreach (object o in cm.List)
      {
        if (o.Equals(v))
        {
          base.SetColumnValueAtRow(source, rowNum, v);
          return;
        }
      }
      // Any value not in the list, DBNull included, is replaced by the first list item.
      base.SetColumnValueAtRow(source, rowNum, cm.List[0]);
    }
    protected override void SetDataGridInColumn(DataGrid value)
    {
      base.SetDataGridInColumn(value);
      // Takes the editor out of a previous grid, if any, so it belongs to exactly one grid's
      // Controls.
      if (_combo_box.Parent != value)
      {
        if (_combo_box.Parent != null)
          _combo_box.Parent.Controls.Remove(_combo_box);
        value.Controls.Add(_combo_box);
      }
    }

    protected override int GetMinimumHeight()
    {
      return _combo_box.PreferredHeight + 2;
    }
    protected override int GetPreferredHeight(Graphics g, object value)
    {
      return FontHeight + 1;
    }
    protected override Size GetPreferredSize(Graphics g, object value)
    {
      // Example: text measuring 50.3 by 13 rounds up to 51 by 13, then becomes 56 by 14 with solid
      // grid lines.
      Size sz = Size.Ceiling(g.MeasureString(_GetText(value),
        this.DataGridTableStyle.DataGrid.Font));
      sz.Width += 4 + _LineWidth;
      sz.Height += _y_margin;
      return sz;
    }

    protected override void Paint(System.Drawing.Graphics g,
      System.Drawing.Rectangle bounds, CurrencyManager source, int rowNum)
    {
      // Both shorter overloads end in the brush overload, with colours taken from the table style.
      Paint(g, bounds, source, rowNum, false);
    }
    protected override void Paint(System.Drawing.Graphics g,
      System.Drawing.Rectangle bounds, CurrencyManager source, int rowNum,
      bool alignToRight)
    {
      Paint(g, bounds, source, rowNum,
        new SolidBrush(this.DataGridTableStyle.BackColor),
        new SolidBrush(this.DataGridTableStyle.ForeColor),
        alignToRight);
    }
    protected override void Paint(System.Drawing.Graphics g,
      System.Drawing.Rectangle bounds, CurrencyManager source, int rowNum,
      System.Drawing.Brush backBrush, System.Drawing.Brush foreBrush,
      bool alignToRight)
    {
      string text = _GetText(GetColumnValueAtRow(source, rowNum));
      _PaintText(g, bounds, text, backBrush, foreBrush, alignToRight);
    }

    #region Private methods

    private void _EndEdit()
    {
      // A new delegate for the same instance and method removes the one added in Edit, because
      // delegates compare by target and method.
      _combo_box.SelectedIndexChanged -= new System.EventHandler(this._combo_box_SelectedIndexChanged);
      _dataSource = null;
      _rowNum = 0;
      _in_edit = false;
    }

    private string _GetText(object value)
    {
      // DBNull shows as NullText, null as an empty string, and anything else as its ToString.
      if (DBNull.Value.Equals(value))
        return this.NullText;
      if (value != null)
        return value.ToString();
      return string.Empty;
    }

    private void _HideComboBox()
    {
      // Focus goes back to the grid before the list is hidden whenever the list holds it.
      if (_combo_box.Focused)
        this.DataGridTableStyle.DataGrid.Focus();
      _combo_box.Visible = false;
    }

    private void _PaintText(System.Drawing.Graphics g, Rectangle bounds,
      string text,
      System.Drawing.Brush back_brush, System.Drawing.Brush fore_brush,
      bool align_to_right)
    {
      RectangleF rc = (RectangleF)bounds;
      StringFormat sf = new StringFormat();
      sf.FormatFlags = StringFormatFlags.NoWrap;
      if (align_to_right)
        sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
      // Maps the column alignment to the string alignment; Center and any other value draw
      // centred.
      switch (this.Alignment)
      {
        case HorizontalAlignment.Left:
          sf.Alignment = StringAlignment.Near;
          break;
        case HorizontalAlignment.Right:
          sf.Alignment = StringAlignment.Far;
          break;
        default:
          sf.Alignment = StringAlignment.Center;
          break;
      }
      g.FillRectangle(back_brush, bounds);
      // The background fills the full cell. The text starts 2 pixels lower and its height shrinks
      // by the same amount, so it still ends at the cell bottom.
      rc.Offset(0, 2);
      rc.Height -= 2;
      g.DrawString(text, this.DataGridTableStyle.DataGrid.Font, fore_brush, rc, sf);
      sf.Dispose();
    }
    #endregion
  }
}

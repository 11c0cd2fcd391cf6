/*
 * Bundles a parent Form, a bounding Rectangle and a DockSequence; each property reads or replaces
 * its field with no checks or change notification.
 */
namespace RALDAREN.Forms.Content
	{
	using System.Windows.Forms;
	using System.Drawing;

	public sealed class ContentLayout
		{
		public ContentLayout (Form parent_form, Rectangle bounds, DockSequence sequence)
			{
			_parent_form = parent_form;
			_bounds = bounds;
			_sequence = sequence;
			}

		public Form ParentForm
			{
			get
				{
				return _parent_form;
				}

			set
				{
				_parent_form = value;
				}
			}

		public Rectangle Bounds
			{
			get
				{
				return _bounds;
				}
			set
				{
				_bounds = value;
				}
			}

		public DockSequence Sequence
			{
			get
				{
				return _sequence;
				}
			set
				{
				_sequence = value;
				}
			}

		private Form _parent_form;
		private DockSequence _sequence;
		/// <summary>
		/// Rectangle is a struct, so Bounds hands out copies; assign a whole new Rectangle to
		/// change the stored bounds.
		/// </summary>
		private Rectangle _bounds;
		}
	}

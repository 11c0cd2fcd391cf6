/*
 * Describes one piece of content: its display text, its controls, its type and style, its dock
 * state and two layouts. Layout picks the main layout when the dock state is Main and the child
 * layout otherwise, so changing DockState switches which layout applies.
 */
namespace RALDAREN.Forms.Content
	{
	using System.Resources;
	using System;
	using System.Windows.Forms;

	public sealed class FormContent
		{
		#region Private Members

		private string _display_text;
		private Control [] _controls;
		private ContentStyle _style;
		private ContentType _type;
		private DockState _dock_state;

		private ContentLayout _main_layout;
		private ContentLayout _child_layout;

		#endregion
		#region Public Constructors

		public FormContent (string display_text, Control [] controls,
			ContentType type, ContentStyle style)
			{
			_display_text = display_text;
			_controls = controls;
			_type = type;
			_style = style;
			// New content always starts at Main, so Layout returns MainLayout first. Both layouts
			// stay null until set through the internal setters.
			_dock_state = DockState.Main;
			}

		#endregion
		#region Public Properties

		public string DisplayText
			{
			get
				{
				return _display_text;
				}
			}

		/// <summary>
		/// Returns the array given to the constructor, so callers share it with this object.
		/// </summary>
		public Control [] Controls
			{
			get
				{
				return _controls;
				}
			}

		public DockState DockState
			{
			get
				{
				return _dock_state;
				}
			set
				{
				_dock_state = value;
				}
			}

		public ContentStyle Style
			{
			get
				{
				return _style;
				}
			set
				{
				_style = value;
				}
			}

		public ContentType Type
			{
			get
				{
				return _type;
				}
			}

		#endregion
		#region Internal Properties

		public ContentLayout Layout
			{
			get
				{
				// Every state other than Main falls to the child layout.
				switch (_dock_state)
					{
					case DockState.Main:
						{
						return _main_layout;
						}
					default:
						{
						return _child_layout;
						}
					}
				}
			}

		internal ContentLayout MainLayout
			{
			get
				{
				return _main_layout;
				}

			set
				{
				_main_layout = value;
				}
			}

		internal ContentLayout ChildLayout
			{
			get
				{
				return _child_layout;
				}

			set
				{
				_child_layout = value;
				}
			}

		#endregion
		}
	}

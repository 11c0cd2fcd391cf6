namespace RALDAREN.Forms
	{
	/// <summary>
	/// A Template that can be used to provide starting points for new Tiers.
	/// </summary>
	public class Template
		{
		#region Constructors

		/// <summary>
		/// Constructs a new Template with a blank title.
		/// </summary>
		public Template () : this ("", "", "", 0)
			{
			}

		/// <summary>
		/// Constructs a new Template with the specified title.
		/// </summary>
		public Template (string title, string file_name, string args, int img_index)
			{
			// Values are stored as given. Nulls are kept, and the parameterless constructor uses
			// empty strings and image index 0.
			_title = title;
			_file_name = file_name;
			_args = args;
			_img_index = img_index;
			}

		#endregion
		#region Public Methods

		/// <summary>
		/// The title by which the template is shown.
		/// </summary>
		public string Title
			{
			get
				{
				return _title;
				}
			set
				{
				_title = value;
				}
			}

		/// <summary>
		/// The name of the executable to run to open this template.
		/// </summary>
		public string FileName
			{
			get
				{
				return _file_name;
				}
			set
				{
				_file_name = value;
				}
			}

		/// <summary>
		/// Command line arguments to pass to the program used to open
		/// this template.
		/// </summary>
		public string Args
			{
			get
				{
				return _args;
				}
			set
				{
				_args = value;
				}
			}

		/// <summary>
		/// The index of the image with which to represent the template.
		/// </summary>
		public int ImageIndex
			{
			get
				{
				return _img_index;
				}
			set
				{
				// No range check is made against any image list.
				_img_index = value;
				}
			}

		#endregion
		#region Private Fields

		private string _title;
		private string _file_name;
		private string _args;
		private int _img_index;

		#endregion
		}

	/// <summary>
	/// This holds the templates offered for a tier.
	/// </summary>
	public class TierAttributes
		{
		/// <summary>
		/// This public field is the same list that Templates returns. Additions made through either
		/// one are seen by both, and ArrayList does not restrict entries to Template.
		/// </summary>
		public System.Collections.ArrayList _templates;

		public TierAttributes ()
		{
			_templates = new System.Collections.ArrayList ();
		}

		public System.Collections.ArrayList Templates
		{
			get
			{
				return _templates;
			}
		}

		public bool HasTemplates

		{
			get
			{
				// This is true once the list holds at least one entry.
				return _templates.Count > 0;
			}
		}

		}
	}

using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CustomForms {
	///<summary>Useful object to represent status notification messages</summary>
	public struct StatusMessage {
		///<summary>Message to be displayed</summary>
		public string Description;
		///<summary>Message type</summary>
		public StatusConstants Code;
		///<summary>Initializes by two predefined values</summary>
		///<param name="Description">Message to be displayed</param>
		///<param name="Code">Message type</param>
		public StatusMessage(string Description, StatusConstants Code) { this.Description = Description; this.Code = Code; } }
	///<summary>Describes the interface of objects supporting status notification messages</summary>
	public interface IStatusNotify { 
		/// <summary>Occurs when the message has changed</summary>
		event MessageChangedEventHandler MessageChanged;
		/// <summary>Current message</summary>
		StatusMessage Message { get; }
		/// <summary>Sets new notification message</summary>
		/// <param name="sm">New message</param>
		/// <returns>Previous message</returns>
		StatusMessage SetMessage(StatusMessage sm); 
	}
	///<summary>Describes an object with status notification interface. The object that does not have status notification itself can render the message, it will shown the notification of another object.</summary>
	public interface IStatusNotifier { 
		/// <summary>Current notification object</summary>
		IStatusNotify StatusNotify { get; }
		///<summary>Sets another object to be the source of notification messages</summary>
		///<param name="obj">Object to notify from</param>
		void SetNotify(IStatusNotify obj); 
	}
	/// <summary>Enumerates possible types of status messages</summary>
	public enum StatusConstants : int {
		///<summary>General message</summary> 
		Normal = 0,
		///<summary>Busy state</summary> 
		Busy = 1,
		///<summary>Warning message</summary> 
		Warning = 2, 
		///<summary>Error message (probably failed to process)</summary> 
		Error = 3, 
	}
	/// <summary>Represents the method that will handle the MessageChanged event</summary>
	public delegate void MessageChangedEventHandler(object sender, EventArgs e);
	///<summary>A variant of StatusBarPanel that implements IStatusNotify's methods</summary>
	public class StatusBarPanelMsg : StatusBarPanel, IStatusNotify {
		// Private members
		private StatusMessage mMsg;
		/// <summary>
		/// Cached delegate passed to Parent.Invoke, so the text change and the MessageChanged event
		/// run on the parent's UI thread. While Parent is null the message is stored but the text
		/// and event are not updated.
		/// </summary>
		MethodInvoker _CallSetText;

		//Public members
		/// <summary>Handlers called when text of the message has changed</summary>
		public MessageChangedEventHandler MessageChangedEvent;

		/// <summary>
		/// The interface event maps onto the public delegate field, so handlers added through
		/// either path are raised together.
		/// </summary>
		event MessageChangedEventHandler IStatusNotify.MessageChanged { add { MessageChangedEvent += value; } remove { MessageChangedEvent -= value; } }
		private System.ComponentModel.Container components;

		//Constructors
		/// <summary>Creates a new instance and initializes it</summary>
		public StatusBarPanelMsg(IContainer Container) : this() { 
			// Repeats the assignment already made by the chained parameterless constructor; the
			// container is joined only after initialization.
			_CallSetText = new MethodInvoker(_SetText); 
            Container.Add(this);
		}
		/// <summary>Creates a new instance</summary>
		public StatusBarPanelMsg() { 
			_CallSetText = new MethodInvoker(_SetText); 
			InitializeComponent(); 
		}
		/// <summary>
		/// Only the designer container is disposed here; the panel itself is released by the base
		/// class.
		/// </summary>
		protected override void Dispose(bool disposing) { if (disposing && components != null) { components.Dispose(); } base.Dispose(disposing); }

		#region Component Designer generated code

		/// <summary>Required method for Designer support - do not modify the contents of this method with the code editor</summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}

		#endregion
		/// <summary>Current notification message descriptor</summary>
		public StatusMessage Message { get { return mMsg; } }
		/// <summary>Sets new notification message</summary>
		public StatusMessage SetMessage(StatusMessage sm) { StatusMessage mOldMsg = mMsg; if (!sm.Equals(mMsg)) { mMsg = sm; if (Parent != null) { if (Parent.InvokeRequired) { Parent.Invoke(_CallSetText); } else { _SetText(); } } } return mOldMsg; }
		/// <summary>
		/// Splits on '\n' only, so a "\r\n" message keeps a trailing '\r' on the first line; a
		/// message with no newline shows unchanged. A null Description throws here, and since this
		/// runs through Parent.Invoke the exception reaches the SetMessage caller. For
		/// "Saved\nDetails" the text becomes "Saved [Mouseover for details...]".
		/// </summary>
		private void _SetText() { string[] sStrings = mMsg.Description.Split('\n'); Text = sStrings[0]; if (sStrings.Length > 1) { Text += " [Mouseover for details...]"; } OnMessageChanged(new EventArgs()); }
		/// <summary>
		/// Raised only after Text is set, so handlers read the new text.
		/// </summary>
		protected virtual void OnMessageChanged(EventArgs e) { if (MessageChangedEvent != null) { MessageChangedEvent(this, e); } }
	}
	///<summary>A variant of StatusBarPanel and Label that implements IStatusNotify's methods</summary>
	public class ToolStripLabelMsg : ToolStripStatusLabel, IStatusNotify {
		// Private members
		private StatusMessage mMsg;
		/// <summary>
		/// Cached delegate passed to Parent.Invoke, so the text change and the MessageChanged event
		/// run on the parent's UI thread. While Parent is null the message is stored but the text
		/// and event are not updated.
		/// </summary>
		MethodInvoker _CallSetText;

		//Public members
		/// <summary>Handlers called when text of the message has changed</summary>
		public MessageChangedEventHandler MessageChangedEvent;

		/// <summary>
		/// The interface event maps onto the public delegate field, so handlers added through
		/// either path are raised together.
		/// </summary>
		event MessageChangedEventHandler IStatusNotify.MessageChanged { add { MessageChangedEvent += value; } remove { MessageChangedEvent -= value; } }
		private System.ComponentModel.Container components;

		//Constructors
		/// <summary>Creates a new instance and initializes it</summary>
		public ToolStripLabelMsg(IContainer Container) : this() { _CallSetText = new MethodInvoker(_SetText); Container.Add(this); }
		/// <summary>Creates a new instance</summary>
		public ToolStripLabelMsg() { _CallSetText = new MethodInvoker(_SetText); InitializeComponent(); }
		protected override void Dispose(bool disposing) { if (disposing && components != null) { components.Dispose(); } base.Dispose(disposing); }

		#region Component Designer generated code
		/// <summary>Required method for Designer support - do not modify the contents of this method with the code editor</summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent() { this.components = new System.ComponentModel.Container(); }
		#endregion

		/// <summary>Current notification message descriptor</summary>
		public StatusMessage Message { get { return mMsg; } }
		/// <summary>Sets new notification message</summary>
		public StatusMessage SetMessage(StatusMessage sm) { StatusMessage mOldMsg = mMsg; if (!sm.Equals(mMsg)) { mMsg = sm; if (Parent != null) { if (Parent.InvokeRequired) { Parent.Invoke(_CallSetText); } else { _SetText(); } } } return mOldMsg; }
		/// <summary>
		/// Splits on '\n' only, so a "\r\n" message keeps a trailing '\r' on the first line. A null
		/// Description throws here and reaches the SetMessage caller through Parent.Invoke. For
		/// "Saved\nDetails" the text becomes "Saved [Mouseover for details...]".
		/// </summary>
		private void _SetText() { string[] sStrings = mMsg.Description.Split('\n'); Text = sStrings[0]; if (sStrings.Length > 1) { Text += " [Mouseover for details...]"; } OnMessageChanged(new EventArgs()); }
		/// <summary>
		/// Raised only after Text is set, so handlers read the new text.
		/// </summary>
		protected virtual void OnMessageChanged(EventArgs e) { if (MessageChangedEvent != null) { MessageChangedEvent(this, e); } }
	}
}

/*
 * Holds a log message's text and status type, both set once in the constructor;
 * BaseBlock.UpdateLogData turns them into a StatusMessage.
 */
using System;
using CustomForms;

namespace BaseBlockControls
{
	public class LogEventArgs : EventArgs
	{
		#region construct
		public LogEventArgs(string description, StatusConstants eventType)
		{
			Description = description;
			EventType = eventType;
		}
		#endregion
		#region Properties
		public string Description { get; private set; }
		public StatusConstants EventType { get; private set; }
		#endregion
	}
}

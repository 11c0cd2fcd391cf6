/*
 * Declares a lookup returning a settings object for a requested type.
 */
using System;

namespace RALDAREN.Signal
{
	public interface ISettingsProvider
	{
		object GetSettings( Type settings_type );
	}
}

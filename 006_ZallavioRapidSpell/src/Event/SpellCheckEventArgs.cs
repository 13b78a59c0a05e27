using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Arguments of the spell check started and finished events.
	/// </summary>
	public class SpellCheckEventArgs : EventArgs
	{
	}
}

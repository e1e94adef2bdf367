using System;

namespace Special.Gui
{
	/// <summary>
	/// Keyboard modifiers held down.
	/// </summary>
	[Flags]
	public enum ModifierKeys
	{
		/// <summary>No modifier.</summary>
		None = 0,
		/// <summary>Shift key.</summary>
		Shift = 1,
		/// <summary>Control key.</summary>
		Control = 2,
		/// <summary>Alt key.</summary>
		Alt = 4
	}
}

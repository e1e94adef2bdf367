/*
 * Exception type for GUI errors; each constructor hands its arguments unchanged to the base
 * Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Special.Gui
{
	public class GuiException : Exception
	{

		public 
		GuiException(string message, Exception innerException) : base (message, innerException)
		{
		}

		public 
		GuiException(string message) : base (message)
		{
		}

		/// <summary>
		/// Rebuilds the exception from serialized data during deserialization.
		/// </summary>
		protected 
		GuiException(SerializationInfo info, StreamingContext context) : base (info, context)
		{
		}

	}
}

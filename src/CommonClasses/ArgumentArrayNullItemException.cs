using System;

namespace Special.CommonClasses
{
	/// <summary>
	/// The exception thrown when an array argument holds a null item.
	/// </summary>
	public class ArgumentArrayNullItemException : ArgumentException
	{
		/// <summary>
		/// Creates the exception for the named array parameter.
		/// </summary>
		/// <param name="paramName">Name of the array parameter that holds a null item.</param>
		public ArgumentArrayNullItemException(string paramName)
			: base("Array should not contain null items.", paramName)
		{
		}
	}
}

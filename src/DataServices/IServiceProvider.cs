using System;

namespace Special.DataServices
{
	/// <summary>
	/// Gives the service registered for a source type.
	/// </summary>
	public interface IServiceProvider
	{
		/// <summary>
		/// Returns the service registered for the type or a type it derives from, or null.
		/// </summary>
		object GetService(Type sourceType);
	}
}

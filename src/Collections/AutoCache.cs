using System.Collections;

namespace Special.Collections
{
	/// <summary>
	/// Cache of values by key; keys compare by Equals and GetHashCode, so equal keys share one value.
	/// </summary>
	public class AutoCache
	{
		private Hashtable values = new Hashtable();

		/// <summary>
		/// Gets the value cached for the key, or null when there is none.
		/// </summary>
		public object this[object key]
		{
			get { return values[key]; }
		}

		/// <summary>
		/// Caches the value for the key.
		/// </summary>
		public void Add(object value, object key)
		{
			values.Add(key, value);
		}
	}
}

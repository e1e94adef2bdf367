using System;
using System.Reflection;
using System.Resources;

namespace Special.LocalizationService
{
	/// <summary>
	/// Gives the texts stored in an assembly's resources; a key that no resource holds is its own
	/// text.
	/// </summary>
	public class ResourceAdmin
	{
		private ResourceManager[] managers;

		/// <summary>
		/// Creates the admin over the assembly's resources named by the base name and, after it,
		/// by each of the other base names.
		/// </summary>
		/// <param name="baseName">Base name of the resources looked in first.</param>
		/// <param name="assembly">Assembly holding the resources.</param>
		/// <param name="otherBaseNames">Base names of further resources, looked in in order.</param>
		public ResourceAdmin(string baseName, Assembly assembly, string[] otherBaseNames)
		{
			managers = new ResourceManager[otherBaseNames.Length + 1];
			managers[0] = new ResourceManager(baseName, assembly);
			for (int i = 0; i < otherBaseNames.Length; i++)
			{
				managers[i + 1] = new ResourceManager(otherBaseNames[i], assembly);
			}
		}

		/// <summary>
		/// Gets the text stored for the key, or the key itself where no resource holds it.
		/// </summary>
		/// <param name="key">The key, which is also the text by default.</param>
		public string GetString(string key)
		{
			foreach (ResourceManager manager in managers)
			{
				try
				{
					string text = manager.GetString(key);
					if (text != null) return text;
				}
				catch (MissingManifestResourceException)
				{
					// No such resources in the assembly: the next ones are tried.
				}
			}
			return key;
		}
	}
}

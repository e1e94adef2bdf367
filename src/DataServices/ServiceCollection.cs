using System;
using System.Collections;

namespace Special.DataServices
{
	/// <summary>
	/// Base of registries that bind services to source types. A look-up that finds nothing here
	/// asks the parent provider, where one was given.
	/// </summary>
	public class ServiceCollection : IServiceProvider
	{
		private ServiceTable services;

		/// <summary>
		/// Makes a collection with no parent.
		/// </summary>
		public ServiceCollection()
			: this(null)
		{
		}

		/// <summary>
		/// Makes a collection that asks <paramref name="parent"/> when it finds nothing itself.
		/// </summary>
		public ServiceCollection(IServiceProvider parent)
		{
			services = new ServiceTable(parent);
		}

		/// <summary>
		/// Gets the registry of services.
		/// </summary>
		protected ServiceTable Services
		{
			get { return services; }
		}

		/// <summary>
		/// Returns the service registered for the type or a type it derives from, or null.
		/// </summary>
		public object GetService(Type sourceType)
		{
			return services[sourceType];
		}

		/// <summary>
		/// Services by the source type they are registered for.
		/// </summary>
		protected sealed class ServiceTable
		{
			private Hashtable services = new Hashtable();
			private IServiceProvider parent;

			internal ServiceTable(IServiceProvider parent)
			{
				this.parent = parent;
			}

			/// <summary>
			/// Registers the service for sources of <paramref name="sourceType"/> and of types
			/// derived from it.
			/// </summary>
			public void Add(object service, Type sourceType)
			{
				services.Add(sourceType, service);
			}

			/// <summary>
			/// Removes the service from every type it is registered for.
			/// </summary>
			public void Remove(object service)
			{
				ArrayList types = new ArrayList();
				foreach (DictionaryEntry entry in services)
				{
					if (entry.Value == service)
						types.Add(entry.Key);
				}
				foreach (Type type in types)
					services.Remove(type);
			}

			/// <summary>
			/// Gets the service registered for the type of the source or a type it derives from.
			/// </summary>
			public object this[object source]
			{
				get { return this[source.GetType()]; }
			}

			/// <summary>
			/// Gets the service registered for the type or the nearest type it derives from; null
			/// when neither this registry nor its parent has one.
			/// </summary>
			public object this[Type sourceType]
			{
				get
				{
					for (Type type = sourceType; type != null; type = type.BaseType)
					{
						object service = services[type];
						if (service != null)
							return service;
					}
					return parent == null ? null : parent.GetService(sourceType);
				}
			}
		}
	}
}

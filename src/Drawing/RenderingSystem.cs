/*
 * Picks a rendering surface provider for a drawing target and asks it for a surface. A static
 * service collection holds the providers. The static constructor fills it once with a GDI+
 * provider for Graphics and another for Control. CreateSurface looks up a provider for the given
 * object and throws when none matches. Further providers can be registered or removed through
 * Providers.
 */
using System;
using Special.DataServices;
using Special.Drawing.GdiPlus;

namespace Special.Drawing
{
	/// <summary>
	/// Summary description for RenderingSystem.
	/// </summary>
	public sealed class RenderingSystem
	{
		public RenderingSystem()
		{
		}

		static SurfaceProviderService providers;
		
		static RenderingSystem()
		{
			//init service collection
			providers	= new SurfaceProviderService();
			
			//create and add gdi providers
			providers.RegisterProvider(new GdiPlusSurfaceProvider(), typeof(System.Drawing.Graphics));
			// Each type gets its own provider instance, and RemoveProvider removes by instance, so
			// each of these registrations can be removed on its own.
			providers.RegisterProvider(new GdiPlusSurfaceProvider(), typeof(System.Windows.Forms.Control));
		}
		
		public static RenderingSurface CreateSurface(object surfaceSource)
		{
			if(surfaceSource == null)
				throw new ArgumentNullException("surfaceSource");

			IRenderingSurfaceProvider provider = providers[surfaceSource];
			if(provider == null)
				throw new NotSupportedException(string.Format("Cannot create rendering surface from '{0}' instance.", surfaceSource.GetType()));
				
			return provider.CreateSurface(surfaceSource);
		}

		public static SurfaceProviderService Providers{get{return providers;}}
	}

	//a collection wraper for surface providers - it is used to register and retrieve an appropriate surface provider
	public class SurfaceProviderService : ServiceCollection
	{
		public SurfaceProviderService()
			:base()
		{
		}
		
		public SurfaceProviderService(Special.DataServices.IServiceProvider serviceProvider)
			:base(serviceProvider)
		{
		}

		public void RegisterProvider(IRenderingSurfaceProvider surfaceProvider, Type surfaceSourceType)
		{
			// The provider is stored together with the source type it serves.
			Services.Add(surfaceProvider, surfaceSourceType);
		}

		public void RemoveProvider(IRenderingSurfaceProvider surfaceProvider)
		{
			Services.Remove(surfaceProvider);
		}

		public IRenderingSurfaceProvider this[object surfaceSource]
		{
			get{return this.Services[surfaceSource] as IRenderingSurfaceProvider;}
		}
		
		public IRenderingSurfaceProvider this[Type surfaceSourceType]
		{
			get{return this.Services[surfaceSourceType] as IRenderingSurfaceProvider;}
		}

	}
}

/*
 * Gives static access to one ResourceAdmin, created once in the static constructor for this
 * assembly; the private constructor keeps the class from being instantiated.
 */
using System.ComponentModel.Design;
using System.Reflection;
using Special.LocalizationService;

namespace Special.Gui {
    public sealed class GuiServices {
		// поля
		private static ResourceAdmin resourceAdmin;

		// конструкторы
		static GuiServices() {
			resourceAdmin = new ResourceAdmin("special.gui.controls", typeof(GuiServices).Assembly, new string[] {"Special.Gui.GuiServices"});
		}

		private GuiServices() {
		}

		// static props
		public static ResourceAdmin Resources {
			get {
				return resourceAdmin;
			}
		}
    }
}

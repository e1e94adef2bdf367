using System;
using System.Windows.Forms;

namespace Special.Gui
{
	/// <summary>
	/// Базовый класс для стратегий передачи сообщений глифам.
	/// </summary>
	/// <remarks>
	/// Стратегия отвечает только за передачу сообщений от глифа его дочерним глифам.
	/// Реальные функции, выполняющие передачу, - DispatchXXX(). Они защищены, а вызываются
	/// через вложенный класс GlyphMessagesDispatcher, экземпляр которого доступен
	/// через свойства Dispatcher и DispatcherInternal.
	/// </remarks>
	public abstract class DispatchingStrategy
	{
		/// <summary>
		/// Принадлежащий этой стратегии глиф, который считается хост-глифом для всех дочерних глифов.
		/// </summary>
		public abstract Glyph OwnerGlyph
		{
			get;
		}

		/// <summary>
		/// Находится ли мышь над владельцем стратегии.
		/// </summary>
		public abstract bool ContainsMouse
		{
			get;
		}

		/// <summary>
		/// Преобразует координаты родительской глифы в координаты дочерней глифы.
		/// </summary>
		/// <param name="child">Дочерняя глифа.</param>
		/// <param name="point">Координаты родительской глифы.</param>
		/// <returns>Координаты дочерней глифы.</returns>
		public abstract Drawing.Point TranslateToChildPoint(Glyph child, Drawing.Point point);

		/// <summary>
		/// Преобразует локальные координаты дочерней глифы в координаты родительской.
		/// </summary>
		/// <param name="child">Глиффа, от которой идет преобразование координат.</param>
		/// <param name="point">Координаты дочерней глиффы.</param>
		/// <returns>Координаты родительской глифы.</returns>
		public abstract Drawing.Point TranslateFromChildPoint(Glyph child, Drawing.Point point);

		/// <summary>
		/// Each Dispatch method passes one message from the owner glyph to its children; the bool
		/// results report whether some glyph took the message, and paint returns nothing because it
		/// is always delivered.
		/// </summary>
		protected abstract void DispatchPaint(RenderingPaintEventArgs e);

		protected abstract bool DispatchMouseMove(System.Windows.Forms.MouseEventArgs e);

		protected abstract bool DispatchMouseUp(System.Windows.Forms.MouseEventArgs e);

		protected abstract bool DispatchMouseDown(System.Windows.Forms.MouseEventArgs e);

		protected abstract bool DispatchMouseWheel(System.Windows.Forms.MouseEventArgs e);

		protected abstract bool DispatchClick(System.Windows.Forms.MouseEventArgs e);

		protected abstract bool DispatchDoubleClick(System.Windows.Forms.MouseEventArgs e);

		protected abstract bool DispatchDragOver(DragDropEventArgs e);

		protected abstract bool DispatchDragDrop(DragDropEventArgs e);

		protected abstract bool DispatchKeyPress(System.Windows.Forms.KeyPressEventArgs e);

		protected abstract bool DispatchKeyDown(System.Windows.Forms.KeyEventArgs e);

		protected abstract bool DispatchKeyUp(System.Windows.Forms.KeyEventArgs e);

		/// <summary>
		/// Класс-обертка для вызыва функций передачи сообщения от одного глифа к другому.
		/// Имплементация всех методов приведена в классе DispatchingStrategy.
		/// </summary>
		public class GlyphMessagesDispatcher
		{
			/// <summary>
			/// The wrapper keeps no state of its own; every call goes straight to the protected
			/// method of this strategy.
			/// </summary>
			private DispatchingStrategy owner;
			
			internal GlyphMessagesDispatcher(DispatchingStrategy owner)
			{
				this.owner = owner;
			}

			public void DispatchPaint(RenderingPaintEventArgs e)
			{
				owner.DispatchPaint(e);
			}

			public bool DispatchMouseMove(MouseEventArgs e)
			{
				return owner.DispatchMouseMove(e);
			}

			public bool DispatchMouseUp(MouseEventArgs e)
			{
				return owner.DispatchMouseUp(e);
			}

			public bool DispatchMouseDown(MouseEventArgs e)
			{
				return owner.DispatchMouseDown(e);
			}

			public bool DispatchMouseWheel(MouseEventArgs e)
			{
				return owner.DispatchMouseWheel(e);
			}

			public bool DispatchClick(MouseEventArgs e)
			{
				return owner.DispatchClick(e);
			}

			public bool DispatchDoubleClick(MouseEventArgs e)
			{
				return owner.DispatchDoubleClick(e);
			}

			public bool DispatchDragOver(DragDropEventArgs e)
			{
				return owner.DispatchDragOver(e);
			}

			public bool DispatchDragDrop(DragDropEventArgs e)
			{
				return owner.DispatchDragDrop(e);
			}

			public bool DispatchKeyPress(KeyPressEventArgs e)
			{
				return owner.DispatchKeyPress(e);
			}

			public bool DispatchKeyDown(System.Windows.Forms.KeyEventArgs e)
			{
				return owner.DispatchKeyDown(e);
			}

			public bool DispatchKeyUp(System.Windows.Forms.KeyEventArgs e)
			{
				return owner.DispatchKeyUp(e);
			}

			
		}
		
		protected DispatchingStrategy()
		{
			// The wrapper is made once per strategy and lives as long as it, so Dispatcher and
			// DispatcherInternal always return the same instance.
			dispatcher = new GlyphMessagesDispatcher(this);
		}
		private GlyphMessagesDispatcher dispatcher;
		
		
		/// <summary>
		/// Защищенный аксессор обертки диспетчеризатора для вызыва		
		/// </summary>
		protected GlyphMessagesDispatcher Dispatcher
		{
			get
			{
				return dispatcher;
			}
		}

		/// <summary>
		/// Внутренний аксессор обертки диспетчеризатора для вызыва		
		/// </summary>
		internal GlyphMessagesDispatcher DispatcherInternal
		{
			get
			{
				return dispatcher;
			}
		}
		

		/// <summary>
		/// Защищенный аксессор обертки диспетчеризатора по глифе для получения 
		/// свойства Dispather с уровня стратегии без находки на ошибку доступа.
		/// </summary>
		/// <param name="glyph">Глиффа, от которой запрашивается диспетчер.</param>
		/// <returns></returns>
		protected GlyphMessagesDispatcher GetDispatcher(Glyph glyph)
		{
			// Null is rejected here so the caller gets an argument error naming the glyph rather
			// than a null reference inside the call.
			if (glyph == null)
			{
				throw new ArgumentNullException("glyph");
			}
			else
			{
				// Lets one strategy reach another glyph's dispatcher, which otherwise is internal,
				// so messages can be passed down the tree.
				return glyph.DispatcherInternal;
			}
		}

		/// <summary>
		/// Защищенный аксессор обертки диспетчеризатора по стратегии для получения 
		/// свойства Dispather с уровня стратегии без находки на ошибку доступа.
		/// </summary>
		/// <param name="strategy">Стратегия, от которой запрашивается диспетчер.</param>
		/// <returns></returns>
		protected GlyphMessagesDispatcher GetDispatcher(DispatchingStrategy strategy)
		{
			if (strategy == null)
			{
				throw new ArgumentNullException("strategy");
			}
			else
			{
				// Reads the private field of another strategy directly; C# allows this for any
				// instance of the same class.
				return strategy.dispatcher;
			}
		}

		/// <summary>
		/// Доступ ко всем детям глифы только для чтения.
		/// </summary>
		protected IGlyphCollection AllChildren
		{
			get
			{
				// These views read OwnerGlyph every time, so an OwnerGlyph that is still null here
				// would throw.
				return OwnerGlyph.AllChildrenInternal.FixedView;
			}
		}

		/// <summary>
		/// Доступ к публичным детям глифы только для чтения.
		/// </summary>
		protected IGlyphCollection PublicChildren
		{
			get
			{
				return OwnerGlyph.PublicChildrenInternal.FixedView;
			}
		}

		/// <summary>
		/// Доступ к приватным детям глифы только для чтения.
		/// </summary>
		protected IGlyphCollection PrivateChildren
		{
			get
			{
				return OwnerGlyph.PrivateChildrenInternal.FixedView;
			}
		}
	}

}

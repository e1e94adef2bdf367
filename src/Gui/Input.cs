using System;
using System.Windows.Forms;

namespace Special.Gui
{
	/// <summary>
	/// Некоторый класс, описывающий ввод в GUI.
	/// </summary>
	public abstract class Input
	{
		/// <summary>
		/// Позвляет начать операцию drag&amp;drop.
		/// </summary>
		/// <param name="dragDropData">Пересылаемые данные.</param>
		/// <param name="dropEffects">Разрешенный эффект, с которым должна осуществляться операция drag&amp;drop.</param>
		/// <returns>true если операция drag&amp;drop выполнена успешно.</returns>
		public abstract bool DoDragDrop(DragDropData dragDropData, DragDropEffects dropEffects);

		/// <summary>
		/// Проверят, есть ли операция drag&amp;drop в данный момент.
		/// </summary>
		/// <returns>true если операция drag&amp;drop сейчас выполняется.</returns>
		public abstract bool DragDropInProcess { get; }

		/// <summary>
		/// Останавливает drag&amp;drop.
		/// </summary>
		public abstract void StopDragging();

		/// <summary>
		/// Нажаты ли какие-либо кнопки мыши.
		/// </summary>
		public abstract MouseButtons MouseButtons { get; }

		/// <summary>
		/// Возвращает положение мыши.
		/// </summary>
		public abstract Drawing.Point MousePosition { get; }

		/// <summary>
		/// Возвращает положение модификаторов клавиатуры.
		/// </summary>
		public abstract ModifierKeys ModifierKeys { get; }

		/// <summary>
		/// Курсор мыши.
		/// </summary>
		public abstract Cursor Cursor { get; set; }

		private Glyph currentFocused;
		private Glyph currentCapture;

		protected Input()
		{}

		/// <summary>
		/// Глиф, имеющий фокус ввода.
		/// </summary>
		public Glyph CurrentFocused
		{
			get
			{
				return currentFocused;
			}
			set
			{
				// Setting the same glyph again does nothing, so it gets no drop-focus and
				// set-focus pair.
				if (!object.ReferenceEquals(currentFocused, value))
				{
					// A glyph may take focus only if it belongs to this Input; otherwise the
					// exception leaves the current focus unchanged.
					if (value != null && !object.ReferenceEquals(value.Input, this))
						throw new ArgumentException("Сannot set focus to glyph contained in different Input object.");

					// The old glyph loses focus before the field changes, and the new one is told
					// after, so only one glyph is ever focused.
					if (currentFocused != null)
						currentFocused.OnInput_DropFocus();

					currentFocused = value;

					if (currentFocused != null)
						currentFocused.OnInput_SetFocus();
				}
			}
		}

		/// <summary>
		/// Переводит фокус ввода на следующий глиф 
		/// в таб-последовательности.
		/// </summary>
		public void TabulateToNext()
		{
			if (currentFocused == null)
			{
				return;
			}

			// Depth-first walk: go to the first child if there is one, otherwise to the next
			// sibling, climbing as far as needed. It stops at the first glyph that is
			// MeantToGetFocus.
			Glyph next = currentFocused;

			do
			{
				if (next.Children.Count > 0)
				{
					// вниз в следующую иерархию
					next = next.Children[0];
				}
				else
				{
					// вверх, на одну иерархию и оттуда на следующий глиф
					Glyph parent = next.Parent;
					// Reaching the root means nothing follows, so focus stays where it was.
					if (parent == null)
						return;
					else
						next = GetNeighbourGlyph(next);
				}
			}
			while (next == null || !next.MeantToGetFocus);

			next.Focused = true;
		}

		private Glyph GetNeighbourGlyph(Glyph glyph)
		{
			if (glyph.Parent == null)
				return glyph;

			// IndexOf plus one is the next sibling's index; past the last child the search goes up
			// to the parent's next sibling.
			int n = glyph.Parent.Children.IndexOf(glyph) + 1;

			if (n >= glyph.Parent.Children.Count)
				return GetNeighbourGlyph(glyph.Parent);
			else
				return glyph.Parent.Children[n];
		}

		

		/// <summary>
		/// Глиффа, которая "захватила" ввод с мыши. Сообщения мыши передаются только ей.
		/// Устанавливается функцией SetCapture.
		/// </summary>
		public Glyph CurrentCapture
		{
			get
			{
				return currentCapture;
			}

		}

		/// <summary>
		/// Захватить ввод данной глифой.
		/// </summary>
		public void SetCapture(Glyph glyph)
		{
			// Null is allowed and releases the capture; the message text says focus although this
			// sets capture.
			if (glyph != null && !object.ReferenceEquals(glyph.Input, this))
				throw new ArgumentException("cannot set focus to glyph contained in different Input object");

			// Both hooks always run, even when the glyph is the same as the current one.
			OnCaptureChanging();
			currentCapture = glyph;
			OnCaptureChanged();
		}

	
		/// <summary>
		///  Вызывпается перед сменой хозяина (currentCapture) события мыши.
		/// </summary>
		protected virtual void OnCaptureChanging()
		{}

		/// <summary>
		/// Вызывается после сменой хозяина (currentCapture) события мыши.
		/// </summary>
		protected virtual void OnCaptureChanged()
		{}


		/// <summary>
		/// Позвляет начать операцию drag&amp;drop.
		/// </summary>
		/// <param name="data">Пересылаемые данные.</param>
		/// <param name="dropEffects">Разрешенный эффект, с которым должна осуществляться операция drag&amp;drop.</param>
		/// <returns>true если операция drag&amp;drop выполнена успешно.</returns>
		public bool DoDragDrop(object data, System.Windows.Forms.DragDropEffects dropEffects)
		{
			// Plain objects are wrapped in DragDropData so that every drag goes through the same
			// abstract overload.
			return DoDragDrop(new DragDropData(data), dropEffects);
		}

		public event EventHandler ModifierKeysChanged;

		protected void OnModifierKeysChanged()
		{
			// The delegate is read twice, so a handler removed between the check and the call
			// could leave null.
			if (ModifierKeysChanged != null)
			{
				ModifierKeysChanged(this, EventArgs.Empty);
			}
		}
		
		
		
		/// <summary>
		/// Каретка.
		/// </summary>
		public Caret Caret
		{
			get
			{
				return caret;
			}
		}				

		private Caret caret = new Caret();		
		

		/// <summary>
		/// Передает сообщение о том, что надо обновить 
		/// графическое представление всей поверхности рисования.
		/// </summary>
		public void DispatchPaint()
		{
			DispatchPaint(new RenderingPaintEventArgs(
				RenderingSurfaceSource, Drawing.Rectangle.Infinite));
		}


		/// <summary>
		/// Источник рисования.
		/// </summary>
		public abstract object RenderingSurfaceSource { get; }



		/// <summary>
		/// Обновляет информацию о том какой глиф находится под мышкой.
		/// </summary>
		public abstract void DispatchMouseTrembling();	
	
	

		#region Методы сообщения глифам
		public abstract void DispatchPaint(RenderingPaintEventArgs e);

		public abstract bool DispatchMouseMove(MouseEventArgs e);

		public abstract bool DispatchMouseDown(MouseEventArgs e);

		public abstract bool DispatchMouseUp(MouseEventArgs e);

		public abstract bool DispatchMouseWheel(MouseEventArgs e);

		public abstract bool DispatchClick(MouseEventArgs e);

		public abstract bool DispatchDoubleClick(MouseEventArgs e);

		public abstract bool DispatchKeyPress(KeyPressEventArgs e);

		public abstract bool DispatchKeyDown(KeyEventArgs e);

		public abstract bool DispatchKeyUp(KeyEventArgs e);

		protected DispatchingStrategy.GlyphMessagesDispatcher GetDispatcher(Glyph glyph)
		{
			if (glyph == null)
			{
				throw new ArgumentNullException("glyph");
			}
			else
			{
				return glyph.DispatcherInternal;
			}
		}


		#endregion
	}

}

using System;
using System.Windows.Forms;

namespace Special.Gui
{
	/// <summary>
	/// Класс ввода графических компонент, управляемых глифами, внедренными в один из элементов Windows.Forms.
	/// </summary>	
	public partial class GlyphHostedInput : Input
	{
		private ControlHostedGlyph host;
		private DragDropData currentDragDropData = null;
		private DragDropEffects allowedDropEffects = DragDropEffects.None;
		private Exception dragDropException = null;
		private Gui.ModifierKeys modifierKeys = Gui.ModifierKeys.None;
		
		/// <summary>
		/// Создает новый экземпляр класса <see cref="GlyphHostedInput"/> из глифы, которая
		/// описывает размеры владельца.
		/// </summary>
		/// <param name="host">Глифа, описывающая размеры владельца.</param>
		public GlyphHostedInput(ControlHostedGlyph host)
		{
			if (host == null)
			{
				throw new ArgumentNullException("host");
			}

			this.host = host;
		}

		/// <summary>
		/// Источник рисоания.
		/// </summary>
		public override object RenderingSurfaceSource
		{
			get { return host.ParentControl; }
		}

		/// <summary>
		/// Курсор элемента управления, в который внедрена глифа.
		/// </summary>
		public override Cursor Cursor
		{
			get { return host.ParentControl.Cursor; }
			set { host.ParentControl.Cursor = value; }
		}

		/// <summary>
		/// Начинает операцию drag&amp;drop.
		/// </summary>
		/// <param name="dragDropData">Пересылаемые данные.</param>
		/// <param name="dropEffects">Разрешенный эффект, с которым должна осуществляться операция drag&amp;drop.</param>
		
		public override bool DoDragDrop(DragDropData dragDropData, DragDropEffects dropEffects)
		{
			if (dragDropData == null)
			{
				throw new ArgumentNullException("dragDropData");
			}

			if (host.ParentControl == null)
			{
				throw new InvalidOperationException(
					"Cannot process drag operation because current input glyph have no parent window.");
			}

			dragDropException = null;
			// Dropping is allowed on both the control and the root glyph, so a drag started here
			// can land back on it.
			host.ParentControl.AllowDrop = true;
			host.AllowDragDrop = true;
			
			// A drag that is still open is ended first, so its targets get the final drag-over
			// without data.
			if (currentDragDropData != null)
				StopDragging();

			currentDragDropData = dragDropData;
			allowedDropEffects = dropEffects;
			
			// Simple data is given to Windows Forms unwrapped, so other applications can read it;
			// other data is sent as the DragDropData object.
			if (dragDropData.IsSimpleData)
				host.ParentControl.DoDragDrop(dragDropData.GetSimpleData(), dropEffects);
			else
				host.ParentControl.DoDragDrop(dragDropData, dropEffects);

			// Capture is released and the mouse position dispatched again so hover state is
			// correct after the drag. The result is always true, whatever the drop result was.
			SetCapture(null);
			DispatchMouseTrembling();
			return true;

		}

		/// <summary>
		/// Проверяет, выполняется ли сейчас операция drag&amp;drop.
		/// </summary>
		/// <returns>true если операция drag&amp;drop сейчас выполняется.</returns>		

		public override bool DragDropInProcess
		{
			get { return currentDragDropData != null; }
		}

		internal void ProcessDragEnter(DragEventArgs e)
		{
			DragDropData data = null;

			// A drag from outside has no data set here yet, so it is read from the event: our own
			// DragDropData when present, otherwise the Windows Forms data wrapped.
			if (!DragDropInProcess)
			{
				if (e.Data.GetDataPresent(typeof(DragDropData)))
					data = e.Data.GetData(typeof(DragDropData)) as DragDropData;
				else
					data = new DragDropData(new DragDropWinctrlsItem(e.Data));
			
				if (currentDragDropData != null)
					StopDragging();

				currentDragDropData = data;
				allowedDropEffects = e.AllowedEffect;							
			}

			// Drag events give screen coordinates; they are turned into client coordinates of the
			// control before dispatch.
			Drawing.Point point = new Drawing.Point(e.X, e.Y);
			DragDropEventArgs ea = new DragDropEventArgs(currentDragDropData, 
				host.ParentControl.PointToClient(point),  allowedDropEffects);

			// A glyph that still holds mouse capture from the press that began the drag must not
			// keep getting messages.
			SetCapture(null);
			host.DispatcherInternal.DispatchDragOver(ea);
			// The effect chosen by the glyphs goes back to Windows Forms, here and on every drag
			// over.
			e.Effect = ea.Effect;
		}

		internal void ProcessDragOver(DragEventArgs e)
		{
			Drawing.Point point = new Drawing.Point(e.X, e.Y);
			DragDropEventArgs ea = new DragDropEventArgs(currentDragDropData, 
				host.ParentControl.PointToClient(point),
				allowedDropEffects);
			host.DispatcherInternal.DispatchDragOver(ea);
			e.Effect = ea.Effect;
		}

		internal void ProcessDragDrop(DragEventArgs e)
		{
			try
			{
				Drawing.Point point = new Drawing.Point(e.X, e.Y);
				host.DispatcherInternal.DispatchDragDrop(new DragDropEventArgs(currentDragDropData, 
					host.ParentControl.PointToClient(point), allowedDropEffects));
				currentDragDropData = null;
				SetCapture(null);
			}
			catch (Exception ex)
			{
				// If a glyph throws, the drag ends all the same, and the exception is kept for
				// CheckForDragDropExceptions and then thrown on.
				currentDragDropData = null;
				dragDropException = ex;
				throw;
			}
		}

		internal void ProcessDragLeave(EventArgs e)
		{
			StopDragging();
		}

		private void CheckForDragDropExceptions()
		{
			if (dragDropException != null)
			{
				// The field is cleared before the throw so the same exception is reported once
				// only.
				Exception e = dragDropException;
				dragDropException = null;
				throw new GuiException("Exception during drag drop.", e);
			}
		}

		/// <summary>
		/// Останавливает операцию drag&amp;drop.
		/// </summary>
		public override void StopDragging()
		{
			// The data is cleared before the last drag-over so DragDropInProcess is already false
			// for glyphs handling it, while the event still carries the old data.
			DragDropData endedData = currentDragDropData;
			currentDragDropData = null;
			SetCapture(null);
			host.DispatcherInternal.DispatchDragOver(
				new DragDropEventArgs(endedData, MousePosition, allowedDropEffects));
			// An exception kept from a failed drop comes out here, wrapped in GuiException, after
			// the drag state is reset.
			CheckForDragDropExceptions();
		}

		/// <summary>
		/// Нажаты ли какие-либо кнопки мыши.
		/// </summary>
		/// <returns></returns>
		public override MouseButtons MouseButtons
		{
			get { return System.Windows.Forms.Control.MouseButtons; }
		}

		/// <summary>
		/// Возвращает положение мыши.
		/// </summary>
		/// <returns></returns>		
		public override Drawing.Point MousePosition
		{
			// Control.MousePosition is in screen coordinates; it is turned into coordinates of the
			// root glyph.
			get { return host.PointToClient(System.Windows.Forms.Control.MousePosition); }
		}

		/// <summary>
		/// Возвращает положение модификаторов клавиатуры.
		/// </summary>
		/// <returns></returns>		
		public override ModifierKeys ModifierKeys
		{
			get { return modifierKeys; }
		}

		/// <summary>
		/// Передает сообщение рисования.
		/// </summary>
		/// <param name="e">Информация о перерисовке.</param>
		public override void DispatchPaint(RenderingPaintEventArgs e)
		{
			host.DispatcherInternal.DispatchPaint(e);			
		}

		/// <summary>
		/// Передает сообщение о "клике" мыши.
		/// </summary>
		/// <param name="e">Информация о клике.</param>
		public override bool DispatchClick(MouseEventArgs e)
		{
			return host.DispatcherInternal.DispatchClick(e);
		}

		/// <summary>
		/// Передает сообщение о двойном "клике" мыши.
		/// </summary>
		/// <param name="e">Информация о двойном клике.</param>
		public override bool DispatchDoubleClick(MouseEventArgs e)
		{
			return host.DispatcherInternal.DispatchDoubleClick(e);
		}

		/// <summary>
		/// Передает сообщение о том, что кнопка мыши нажата.
		/// </summary>
		/// <param name="e">Информация о кнопке мыши.</param>
		/// <returns>true если кто-то принял сообщение.</returns>
		public override bool DispatchMouseDown(MouseEventArgs e)
		{
			return host.DispatcherInternal.DispatchMouseDown(e);
		}

		/// <summary>
		/// Передает сообщение о том, что мышь просто шевельнулась.
		/// </summary>
		/// <param name="e">Информация о перемещении мыши.</param>
		/// <returns>true если кто-то принял сообщение.</returns>
		public override bool DispatchMouseMove(MouseEventArgs e)
		{
			// An exception kept from a failed drop is thrown by the next mouse move.
			CheckForDragDropExceptions();
			// During a drag every mouse move is sent as drag-over, and capture is not used.
			if (DragDropInProcess)
			{
				Drawing.Point point = new Drawing.Point(e.X, e.Y);
				return host.DispatcherInternal.DispatchDragOver(new DragDropEventArgs(
					currentDragDropData, point, allowedDropEffects));
			}

			if (CurrentCapture != null)
			{
				// The point goes to screen coordinates and then to the capturing glyph's
				// coordinates, so that glyph gets positions relative to itself wherever it sits.
				Drawing.Point screenPt = host.PointToScreen(new Drawing.Point(e.X, e.Y));
				Drawing.Point capturedPt = CurrentCapture.PointToClient(screenPt);
				return CurrentCapture.ReceiveMouseMove(new MouseEventArgs(
					e.Button, e.Clicks, capturedPt.X, capturedPt.Y, e.Delta));
			}
			else
			{
				// обычная передача без всяких причуд
				return host.DispatcherInternal.DispatchMouseMove(e);	
			}
			
		}


		/// <summary>
		/// Передает сообщение о том, что кнопка мыши отожмется.
		/// </summary>
		/// <param name="e">Информация о кнопке мыши.</param>
		/// <returns>true если кто-то принял сообщение.</returns>
		public override bool DispatchMouseUp(MouseEventArgs e)
		{
			if (CurrentCapture != null)
			{
				Drawing.Point location = 
					host.PointToScreen(new Drawing.Point(e.X, e.Y));
				Drawing.Point capturedLocation = CurrentCapture.ToParentPoint(CurrentCapture.PointToClient(location));

				// Mouse up goes through the captured glyph's dispatcher, so its children may get
				// it; move and wheel go to ReceiveXXX of the glyph itself. The dispatcher takes
				// the point in the parent's coordinates.
				return CurrentCapture.DispatcherInternal.DispatchMouseUp(
					new MouseEventArgs(e.Button, e.Clicks, capturedLocation.X, capturedLocation.Y, e.Delta));
			}
			
			else
			{
				// обычная передача без всяких причуд
				return host.DispatcherInternal.DispatchMouseUp(e);	
			}	
			
		}

		/// <summary>
		/// Передает сообщение о том, что колесо мыши прокручено.
		/// </summary>
		/// <param name="e">Информация о кнопке мыши.</param>
		/// <returns>true если кто-то принял сообщение.</returns>
		public override bool DispatchMouseWheel(MouseEventArgs e)
		{
			if (CurrentCapture != null)
			{
				Drawing.Point location = host.PointToScreen(new Drawing.Point(e.X, e.Y));
				Drawing.Point capturedLocation = CurrentCapture.PointToClient(location);
				return CurrentCapture.ReceiveMouseWheel(new MouseEventArgs(e.Button, e.Clicks,
					capturedLocation.X, capturedLocation.Y, e.Delta));
			}
			else
			{
				// обычная передача без всяких причуд				
				return host.DispatcherInternal.DispatchMouseWheel(e);	
			}	
		}

		/// <summary>
		/// Передает сообщение о нажатии на кнопку.
		/// </summary>
		/// <param name="e">Информация о клавиатуре.</param>
		/// <returns>true если глифы обработали сообщение.</returns>
		public override bool DispatchKeyPress(KeyPressEventArgs e)
		{
			// With no focused glyph, keys go to the root glyph.
			if (CurrentFocused == null)
			{
				return host.DispatcherInternal.DispatchKeyPress(e);
			}
			else
			{
				return CurrentFocused.DispatcherInternal.DispatchKeyPress(e);
			}
		}

		/// <summary>
		/// Передает сообщение о нажатии клавиши.
		/// </summary>
		/// <param name="e">Информация о клавиатуре.</param>
		/// <returns>true если глифы обработали сообщение.</returns>
		public override bool DispatchKeyDown(KeyEventArgs e)
		{
			AcceptModifierKeys(e);
			if (CurrentFocused == null)
			{
				return host.DispatcherInternal.DispatchKeyDown(e);
			}
			else
			{
				return CurrentFocused.DispatcherInternal.DispatchKeyDown(e);
			}
		}

		/// <summary>
		/// Передает сообщение об отпускании клавиши.
		/// </summary>
		/// <param name="e">Информация о клавиатуре.</param>
		/// <returns>true если глифы обработали сообщение.</returns>
		public override bool DispatchKeyUp(KeyEventArgs e)
		{
			AcceptModifierKeys(e);
			if (CurrentFocused == null)
			{
				return host.DispatcherInternal.DispatchKeyUp(e);
			}
			else
			{
				return CurrentFocused.DispatcherInternal.DispatchKeyUp(e);
			}
		}

		private void AcceptModifierKeys(KeyEventArgs e)
		{
			// The key event's modifiers are those held after the key went down or up.
			Gui.ModifierKeys keys = Gui.ModifierKeys.None;
			if (e.Shift) keys |= Gui.ModifierKeys.Shift;
			if (e.Control) keys |= Gui.ModifierKeys.Control;
			if (e.Alt) keys |= Gui.ModifierKeys.Alt;
			if (keys != modifierKeys)
			{
				modifierKeys = keys;
				OnModifierKeysChanged();
			}
		}

		/// <summary>Передает сообщение о перемещении мыши в ее текущем положении.</summary>
		public override void DispatchMouseTrembling()
		{
			// Sends a move with no buttons at the current cursor position, so hover state is
			// refreshed after changes made without mouse input.
			Drawing.Point location = host.PointToClient(System.Windows.Forms.Control.MousePosition);
			DispatchMouseMove(
				new MouseEventArgs(MouseButtons.None, 0, location.X, location.Y, 0));
		}

	}
}

/*
 * Draws a 13×13 box stroked with DrawingBrush and filled with Background, plus, when IsChecked, an
 * X of two black diagonal lines, directly in OnRender. Both dependency properties are registered
 * in the static constructor, which also points the default style key at this type. A change to
 * DrawingBrush schedules a redraw at ContextIdle priority. A change to IsChecked invalidates the
 * visual at once. Once the template has supplied PART_DrawingCanvas, an IsChecked change also
 * briefly sets DrawingBrush to black and lets the dispatcher run, then restores the brush's
 * previous binding or local value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace Sollavo.Runtime.Controls.LorviLin
{
	[TemplatePart(Name = DrawingCanvasName, Type = typeof(Canvas))]
	public class CheckBoxDisplayControl : Control
	{
		#region Constructors

		/// <summary>
		/// Overriding the default style key makes the control look up the implicit style keyed by
		/// its own type.
		/// </summary>
		static CheckBoxDisplayControl()
		{
			DrawingBrushProperty = DependencyProperty.Register("DrawingBrush", typeof(Brush), typeof(CheckBoxDisplayControl), new UIPropertyMetadata(Brushes.Black, new PropertyChangedCallback(OnDrawingBrushChanged)));
			IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(CheckBoxDisplayControl), new UIPropertyMetadata(false, new PropertyChangedCallback(OnIsCheckedChanged)));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckBoxDisplayControl), new FrameworkPropertyMetadata(typeof(CheckBoxDisplayControl)));
		}

		#endregion Constructors

		#region Fields

		/// <summary>
		/// Must match the element name in the control template. If no Canvas by that name exists,
		/// _canvas stays null and ForceRender does nothing.
		/// </summary>
		private const string DrawingCanvasName = "PART_DrawingCanvas";
		private Canvas _canvas;
		public static readonly DependencyProperty DrawingBrushProperty;

		public static readonly DependencyProperty IsCheckedProperty;

		#endregion Fields

		#region Methods

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			_canvas = GetTemplateChild(DrawingCanvasName) as Canvas;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);

			// Render the background rectangle.
			Pen backgroundPen = new Pen
			{
				Brush = DrawingBrush,
				StartLineCap = PenLineCap.Round,
				EndLineCap = PenLineCap.Round,
				Thickness = 2
			};
			// The box is fixed at 13×13 units from the top-left corner, whatever size the control
			// is laid out at.
			drawingContext.DrawRectangle(Background, backgroundPen, new Rect(0, 0, 13, 13));
			if (IsChecked)
			{
				// Render the check marks.
				Pen checkPen = new Pen
				{
					Brush = Brushes.Black,
					StartLineCap = PenLineCap.Round,
					EndLineCap = PenLineCap.Round,
					Thickness = 2
				};
				// The check pen is always black, independent of DrawingBrush. Corners 3 and 10
				// keep the X inside the 13-unit box.
				drawingContext.DrawLine(checkPen, new Point(3, 3), new Point(10, 10));
				drawingContext.DrawLine(checkPen, new Point(3, 10), new Point(10, 3));
			}
		}

		#endregion Methods

		#region Properties

		public Brush DrawingBrush
		{
			get { return (Brush)GetValue(DrawingBrushProperty); }
			set { SetValue(DrawingBrushProperty, value); }
		}

		private static void OnDrawingBrushChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			CheckBoxDisplayControl me = o as CheckBoxDisplayControl;
			if (me != null)
				me.OnDrawingBrushChanged((Brush)e.OldValue, (Brush)e.NewValue);
		}

		protected virtual void OnDrawingBrushChanged(Brush oldValue, Brush newValue)
		{
			// Defers the redraw to ContextIdle, so it runs after pending higher-priority
			// dispatcher work. Each brush change queues its own invalidation.
			Dispatcher.BeginInvoke(new Action(InvalidateVisual), DispatcherPriority.ContextIdle);
		}

		public bool IsChecked
		{
			get { return (bool)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}

		private static void OnIsCheckedChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			CheckBoxDisplayControl me = o as CheckBoxDisplayControl;
			if (me != null)
				me.OnIsCheckedChanged((bool)e.OldValue, (bool)e.NewValue);
		}

		protected virtual void OnIsCheckedChanged(bool oldValue, bool newValue)
		{
			InvalidateVisual();
			ForceRender();
		}

		private void ForceRender()
		{
			if (_canvas != null)
			{
				// Trigger first render by forcing DrawingBrush to reset.
				DependencyProperty prop = CheckBoxDisplayControl.DrawingBrushProperty;
				// Assigning DrawingBrush below replaces any binding on it, so the binding and the
				// local value are both captured first.
				Binding binding = BindingOperations.GetBinding(this, prop);
				object localValue = ReadLocalValue(prop);

				// Assign the brush from the checkbox so that it will update if it changes.
				DrawingBrush = Brushes.Black;
				// Synchronously runs an empty delegate at Render priority, so queued work at that
				// priority or above runs while the brush is black, before the restore.
				Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate
				{ }));

				// Restores the saved binding or local value so DrawingBrush follows its source again.
				if (binding != null)
					this.SetBinding(prop, binding);
				else if (localValue == DependencyProperty.UnsetValue)
					ClearValue(prop);
				else
					SetValue(prop, localValue);
			}
		}

		#endregion Properties
	}
}

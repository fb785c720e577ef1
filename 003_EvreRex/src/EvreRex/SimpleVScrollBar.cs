/*
 * Keeps scroll bar state in plain fields and paints it as a filled thumb inside a one-pixel border
 * on a Graphics the caller passes in. The Value setter clamps to Minimum..Maximum and raises
 * ValueChanged only when the stored value really changes. The Minimum and Maximum setters do not
 * re-clamp Value. ThumbRect scales LargeChange and Value against the Maximum-Minimum range to get
 * the thumb's height and offset within Size.Height.
 */
#region Using directives

using System;
using System.Drawing;
using System.Runtime.CompilerServices;

#endregion

namespace EvreRex {
	public class SimpleVScrollBar : IVScrollBar {
		#region Fields

		private int m_Value;
		private System.Drawing.Point m_Location;
		private System.Drawing.Size m_Size;
		private bool m_Visible;
		private int m_LargeChange;
		private int m_Maximum;
		private int m_Minimum;
		private int m_SmallChange;
		/// <summary>
		/// Draw reads these public colours at each paint, so a change shows on the next Draw.
		/// </summary>
		public Color BorderColor = Color.DarkGray;
		public Color ScrollBarColor = Color.DarkGray;
		private EventHandler ValueChangedEventHandler;

		#endregion

		#region Virtual ValueChanged Method

		protected virtual void OnValueChanged(System.EventArgs e) {
			if (ValueChangedEventHandler != null) {
				ValueChangedEventHandler(this, e);
			}
		}

		#endregion

		#region IVScrollBar Members

		public System.Drawing.Point Location {
			get { return m_Location; }
			set { m_Location = value; }
		}

		public System.Drawing.Size Size {
			get { return m_Size; }
			set { m_Size = value; }
		}

		public bool Visible {
			get { return m_Visible; }
			set { m_Visible = value; }
		}

		public int LargeChange {
			get { return m_LargeChange; }
			set { m_LargeChange = value; }
		}

		public int Maximum {
			get { return m_Maximum; }
			set { m_Maximum = value; }
		}

		public int Minimum {
			get { return m_Minimum; }
			set { m_Minimum = value; }
		}

		public int SmallChange {
			get { return m_SmallChange; }
			set { m_SmallChange = value; }
		}

		public int Value {
			get { return m_Value; }
			set {
				if (value != m_Value) {
					int oldValue = m_Value;
					if (value < Minimum) {
						m_Value = Minimum;
					} else if (value > Maximum) {
						m_Value = Maximum;
					} else {
						m_Value = value;
					}
					// Clamping can land on the current value, so the event is raised only on a
					// real change. Example: Minimum 0, Maximum 100, Value 100; setting 150 clamps
					// back to 100 and raises nothing.
					if (oldValue != m_Value) {
						OnValueChanged(System.EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Synchronized accessors lock on the instance while the handler list changes.
		/// </summary>
		public event EventHandler ValueChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { ValueChangedEventHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { ValueChangedEventHandler -= value; }
		}


		/// <param name="gr">painting graphics- context</param>
		public void Draw(System.Drawing.Graphics gr) {
			// paint only if is visible
			if (!Visible) return;

			// The thumb is filled in ScrollBarColor.
			Rectangle thumbRect = ThumbRect;

			using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(ScrollBarColor))
				gr.FillRectangle(brush, thumbRect);

			// The border is drawn after the thumb, so it paints over the thumb's edges. Width and
			// height are one less because DrawRectangle's outline extends one pixel past the given
			// size.
			using (
				System.Drawing.Pen pen = new System.Drawing.Pen(BorderColor)) {
				System.Drawing.Rectangle rect = new System.Drawing.Rectangle(this.Location.X, this.Location.Y, Size.Width - 1, Size.Height - 1);
				gr.DrawRectangle(pen, rect);
			}
		}

		#endregion

		#region Private helper

		private Rectangle ThumbRect {
			get {
				float minThumpSize, controlHeight, controlWidth;
				// The bar's width is the smallest thumb height allowed.
				minThumpSize = Size.Width;
				controlHeight = Size.Height;
				controlWidth = Size.Width;

				float dotsOutByPage;

				dotsOutByPage = (float)LargeChange;

				float fullRange = Maximum - Minimum;

				// Example: height 200, LargeChange 20, range 100 gives 40. The height cap is
				// applied first and the width floor second, so a bar wider than it is tall gets a
				// thumb as tall as its width.
				int Thumpsize = (int)(Size.Height * (dotsOutByPage / fullRange));
				if (Thumpsize > controlHeight) {
					Thumpsize = (int)controlHeight;
				}
				if (Thumpsize < minThumpSize) {
					Thumpsize = (int)minThumpSize;
				}

				float dotsOutByCursor = (float)(Value - Minimum);

				// Value is offset by Minimum. Example: Value 50, Minimum 0, range 100, height 200
				// gives 100, then capped at the height less the thumb.
				int ThumbPosition = (int)(Size.Height * (dotsOutByCursor / fullRange));
				// Keeps the thumb inside the bar. At Value equal to Maximum the offset equals the
				// height and is pulled back to height minus thumb size.
				if (ThumbPosition > (Size.Height - Thumpsize)) {
					ThumbPosition = Size.Height - Thumpsize;
				}
				if (ThumbPosition < 0) {
					ThumbPosition = 0;
				}

				return new Rectangle(Location.X, (this.Location.Y + ThumbPosition), Size.Width, Thumpsize);
			}
		}

		#endregion
	}
}

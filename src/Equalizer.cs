/*
 * Custom control that draws one column per channel, each showing a green line for the
 * lowest-to-highest range seen so far and an orange dot for the current value, all on one vertical
 * scale from the overall minimum to the overall maximum. Update feeds in new values and widens the
 * ranges; ResetValues makes the next Update start over. Painting goes through an offscreen bitmap
 * that is cleared on resize and rebuilt at the new size.
 */
namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using DRAVEVIO.Robotics.Paint.TPU;
	using DRAVEVIO.Robotics.Paint.IO;
	
	
	public class Equalizer : Control
	{
		/// <summary>
		/// Per channel: current value, and lowest and highest value since the last restart.
		/// </summary>
		int[] m_Values;
		int[] m_ValuesMin;
		int[] m_ValuesMax;
		/// <summary>
		/// Overall extremes across all channels; their difference sets the vertical scale.
		/// </summary>
		int Min;
		int Max;
		/// <summary>
		/// Margin in pixels; the drawing area is inset by twice this on each side.
		/// </summary>
		int Spacing;
		Pen m_PenWorkingArea;
		Pen m_PenBlack;
		Brush m_BrushCurrentValue;
		Bitmap m_bmpOffscreen;
		
		public Equalizer()
		{
			Min = 0;
			Max = 0;
			Spacing = 3;
			
			m_bmpOffscreen = null;
			m_PenWorkingArea = new Pen(Color.LightGreen);
			m_PenBlack = new Pen(Color.Black);
			m_BrushCurrentValue = new SolidBrush(Color.Orange);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);		
			// Create bitmap if it doesn't exist
			if (m_bmpOffscreen == null)
			{
				m_bmpOffscreen = new Bitmap(ClientSize.Width,ClientSize.Height);
			}
			
			Graphics g;
			Rectangle rc = ClientRectangle;
			
			// draw in our offscreen bitmap new stuff
			g = Graphics.FromImage(m_bmpOffscreen);
			g.Clear(Color.White); // Clear and reinitialize offscreen bitmap with background color
			
			DoDrawGraphics(new DrawEventArgs(g, e.ClipRectangle), rc);
			// don't forget to dispose and release the graphics object
			g.Dispose();
			
			// now put it to the screen
			e.Graphics.DrawImage(m_bmpOffscreen,0,0);
		}
		
		/// <summary>
		/// The background is not erased because OnPaint covers the whole client area with the
		/// bitmap.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Don't erase the background
		}
		
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			if (m_bmpOffscreen != null) m_bmpOffscreen.Dispose();
			m_bmpOffscreen = null; // force re-create to new size later
		}
		
		
		private void DoDrawGraphics(DrawEventArgs e, Rectangle rc)
		{
			// Generate equalizer object
			Graphics g = e.Graphics;
			if (m_Values == null)
				return;
			
			// At least two channels are needed because the column step divides by the count minus
			// one.
			if (m_Values.GetLength(0) < 2)
				return;

			rc.Inflate(-(Spacing << 1), -(Spacing << 1));
			
			// Example: inner width 200 and 5 channels give a step of 50, so the columns sit at
			// left, +50, +100, +150 and +200.
			int iSpacing = rc.Width / (m_Values.GetLength(0) - 1);
			int iPos = rc.Left;
			int iBottom = rc.Bottom;
			int iHeight;
			int iMinMax = (Max - Min);
			// A zero range would divide by zero; this happens while every value seen is equal.
			if (iMinMax == 0) 
			{
				// Not possible to calc
				return;
			}
			
			// Marks the zero level when the scale spans both signs; with Min -100, Max 100 and
			// height 200 it sits 100 pixels above the bottom.
			if (Max > 0 && Min < 0)
			{
				// Draw middle horizontal line
				g.DrawLine(m_PenBlack, rc.Left, iBottom + (Min * rc.Height / iMinMax), rc.Right, iBottom + (Min * rc.Height / iMinMax));
			}
			
			// Values map as bottom minus (value - Min) * height / range, so Min lands on the
			// bottom edge and Max on the top.
			for(int i = 0; i < m_Values.GetLength(0); i++)
			{
				// Draw lines
				g.DrawLine(
					m_PenWorkingArea, 
					iPos, 
					iBottom - ((m_ValuesMin[i] - Min) * rc.Height / iMinMax), 
					iPos, 
					iBottom - ((m_ValuesMax[i] - Min) * rc.Height / iMinMax)
					);
				
				
				// Draw current STOP-value
				iHeight = iBottom - ((m_Values[i] - Min) * rc.Height / iMinMax);
				
				{
					// A 3-by-3 marker centred on the column and the value.
					g.FillRectangle(
						m_BrushCurrentValue,
						iPos - 1, 
						iHeight - 1, 
						3, 
						3);
				}
				
				iPos += iSpacing;
			}
		}
		
		/// <summary>
		/// Also stops drawing until the next Update.
		/// </summary>
		public void ResetValues()
		{
			m_Values = null;
		}
		
		// ===========================================
		//		Update
		// ===========================================
		public void Update(int[] values)
		{
			
			// Ranges restart on the first call or when the channel count changes. This method does
			// not repaint; a redraw must be requested separately.
			if (m_Values == null || m_Values.GetLength(0) != values.GetLength(0))
			{
				Min = values[0];
				Max = values[0];
				m_Values = new int[values.GetLength(0)];
				m_ValuesMin = new int[values.GetLength(0)];
				m_ValuesMax = new int[values.GetLength(0)];
				
				for(int i = 0; i < values.GetLength(0); i++)
				{
					m_ValuesMin[i] = values[i];
					m_ValuesMax[i] = values[i];
				}
			}
			
			for(int i = 0; i < values.GetLength(0); i++)
			{
				m_Values[i] = values[i];
				// The else is enough because Min never exceeds Max, so a value below Min cannot
				// also be above Max; the same holds per channel below.
				if (values[i] < Min)
				{
					Min = values[i];
				}
				else
				if (values[i] > Max)
				{
					Max = values[i];
				}
				
				if (values[i] < m_ValuesMin[i])
				{
					m_ValuesMin[i] = values[i];
				}
				else
				if (values[i] > m_ValuesMax[i])
				{
					m_ValuesMax[i] = values[i];
				}
			}
		}
	}

}

/*
 * Draws text as a monochrome LCD-style grid of 20 characters by 4 rows on a picture box. Setting
 * Lines stores the text and raises a flag. On each paint, OnPaint builds a background bitmap once
 * and redraws the text bitmap while the flag is set. It then copies both bitmaps onto the control
 * with blue pixels keyed out as transparent. Cell sizes come from the control's current size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace BRANORA.Graphic
{
	/// <summary>
	/// A label, that emulates a display in the style of LCD (Monochrome)
	/// </summary>
	public class SELCD : BRANORA.Common.SEPictureBox, BRANORA.Base.ISEUIGraphic
	{
		/// <summary>
		/// The one-pixel gap is added to each letter's X advance, and the 19 gaps in a row are
		/// taken out of the width before cells are sized.
		/// </summary>
		private const int LETTER_SPACING = 1;
		private const int NUM_OF_LETTERS_IN_ROW = 20;
		private const int NUM_OF_ROWS = 4;

		/// <summary>
		/// Blue acts as the color key: Flip skips any pixel of exactly this color in either canvas,
		/// so visible drawing must avoid it.
		/// </summary>
		private static Color COLOR_TRANSPARENT = Color.Blue;
		private static Color COLOR_TEXT = Color.White;

		private System.ComponentModel.IContainer components = null;

		private Font _font;
		private List<string> _lines = null;

		private Bitmap _backCanvas;
		private Graphics _backG;
		private SolidBrush _backBrush;

		private Bitmap _textCanvas;
		private Graphics _textG;
		private List<string> _previousLines = null;
		private SolidBrush _textBrush;
		/// <summary>
		/// While true, each paint rebuilds the text canvas from _lines.
		/// </summary>
		private bool _shouldUpdateText = false;
		private float _nextDrawingX = 0;
		private float _nextDrawingY = 0;
		private float _letterWidth = 0;
		private float _letterHeight = 0;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		#region Public members

		public List<string> Lines
		{
			get { return _lines; }
			set 
			{ 
				// Nothing repaints here, so the new text appears at the next OnPaint. The list is
				// kept by reference, so later edits to it show up on a later text redraw.
				_previousLines = _lines;
				_lines = value;
				_shouldUpdateText = true;
			}
		}

		#endregion

		#region Public methods

		public SELCD()
		{
			// IMPORTANT: This call is required by the Windows Forms Designer.
			this.InitializeComponent();
			_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10F, System.Drawing.FontStyle.Bold);
		}

		#endregion

		#region Private methods

		private void ReleaseBackMemory()
		{
			if (null != _backBrush)
			{
				_backBrush.Dispose();
				_backBrush = null;
			}
			if (null != _backG)
			{
				_backG.Dispose();
				_backG = null;
			}
			if (null != _backCanvas)
			{
				_backCanvas.Dispose();
				_backCanvas = null;
			}
		}

		private void ReleaseTextMemory()
		{
			if (null != _textBrush)
			{
				_textBrush.Dispose();
				_textBrush = null;
			}
			if (null != _textG)
			{
				_textG.Dispose();
				_textG = null;
			}
			if (null != _textCanvas)
			{
				_textCanvas.Dispose();
				_textCanvas = null;
			}
		}

		private void ClearTextCanvas()
		{
			ReleaseTextMemory();
			_nextDrawingX = 0;
			_nextDrawingY = 0;
			// The text canvas is rebuilt at the current size on every text redraw, while the back
			// canvas keeps the size it was created with and Flip stretches it over the control.
			_textCanvas = new Bitmap(this.Width, this.Height);
			_textG = Graphics.FromImage(_textCanvas);
			_textBrush = new SolidBrush(COLOR_TEXT);
			// This starts the text canvas as all key color, so only the glyphs survive Flip. It
			// needs _backBrush, which DrawBackground creates before DrawText runs in OnPaint.
			_textG.FillRectangle(_backBrush, 0, 0, this.Width, this.Height);
		}

		private void DrawBackground()
		{
			if (null == _backCanvas || null == _backG)
			{
				_backCanvas = new Bitmap(this.Size.Width, this.Size.Height);
				_backG = Graphics.FromImage(_backCanvas);
				_backBrush = new SolidBrush(COLOR_TRANSPARENT);
				_backG.FillRectangle(_backBrush, 0, 0, this.Width, this.Height);
			}
		}


		private void DrawText()
		{
			if (!_shouldUpdateText)
				return;

			//calculate size
			int horizontalPadding = NUM_OF_LETTERS_IN_ROW - 1;
			int verticalPadding = NUM_OF_ROWS - 1;
			// For a 219 by 103 control, letter width is (219 - 19) / 20 = 10 and letter height is
			// (103 - 3) / 4 = 25, so rows start at y 0, 26, 52 and 78.
			_letterWidth = (this.Width - horizontalPadding) / (float)NUM_OF_LETTERS_IN_ROW;
			_letterHeight = (this.Height - verticalPadding) / (float)NUM_OF_ROWS;
			ClearTextCanvas();
			//Draw
			int lineCount = null != _lines ? _lines.Count : 0;
			for (int lineNum = 0; lineNum < lineCount; lineNum++)
			{
				char[] letters = _lines[lineNum].ToCharArray();
				int lenLetters = letters.Length;
				for (int letterNum = 0; letterNum < lenLetters; letterNum++)
				{
					DrawLetter(letters[letterNum], letterNum, lineNum);
				}
			}
		}

		private void DrawLetter(char c, int pos, int lineNum)
		{
			// Each row starts at x 0. Position 20 also resets X but keeps the same row, so letters
			// after the twentieth are drawn over the start of that row.
			if ((pos % NUM_OF_LETTERS_IN_ROW) == 0)
			{
				_nextDrawingX = 0;
				_nextDrawingY = lineNum * (_letterHeight + 1);
			}
			// '#' shows as an empty cell.
			if (c.Equals('#'))
			{
				c = ' ';
			}
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			_textG.DrawString(c.ToString(), _font, _textBrush, new RectangleF(_nextDrawingX, _nextDrawingY, _letterWidth, _letterHeight), format);
			_nextDrawingX += (_letterWidth + LETTER_SPACING);
		}

		private void Flip(Graphics g)
		{
			ImageAttributes imageAttr = new ImageAttributes();
			imageAttr.SetColorKey(COLOR_TRANSPARENT, COLOR_TRANSPARENT);

			// The background goes first and the text on top. Both are stretched to the control's
			// bounds.
			g.DrawImage(_backCanvas, new Rectangle(0, 0, this.Width, this.Height), 0, 0, _backCanvas.Width, _backCanvas.Height, GraphicsUnit.Pixel, imageAttr);
			if (null != _textCanvas)
			{
				g.DrawImage(_textCanvas, new Rectangle(0, 0, this.Width, this.Height), 0, 0, _textCanvas.Width, _textCanvas.Height, GraphicsUnit.Pixel, imageAttr);
			}
		}
		#endregion

		#region Overridables
		/// <summary>
		/// DrawBackground must run before DrawText, because clearing the text canvas uses the
		/// background brush.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			DrawBackground();
			DrawText();
			Flip(e.Graphics);
			base.OnPaint(e);
		}
		#endregion
	}
}

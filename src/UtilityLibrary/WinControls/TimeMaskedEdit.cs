/*
 * A single-line text box that edits a time as a fixed five-character mask: hours and minutes
 * ("00:00"), or, with UseFloatFormat, hours as a decimal number using the current culture's
 * separator. SetupMask builds m_format, which the key and mouse handlers read to keep the
 * selection on digit positions, and Prev and Next step between those positions. Edits rewrite Text
 * one digit at a time. ParseNewTime turns each new text into the TimeSpan held in m_oldValue, and
 * rejects text that fails to parse or reaches a full day.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Globalization;

namespace UtilityLibrary.WinControls
{
	public class TimeMaskedEdit : TextBoxEx
	{
		const char MASK_KEY = '@';

		/// <summary>
		/// Template that runs parallel to Text: m_inpChar at each digit position and the separator
		/// elsewhere, plus one trailing '&lt;' so that indexing at the end position still gives a
		/// non-digit.
		/// </summary>
		string m_format;
		char m_inpChar;

		Hashtable m_regexps;

		/// <summary>
		/// Maps each digit position to its index in the format string; only digit positions are
		/// keys.
		/// </summary>
		Hashtable m_posNdx;

		/// <summary>
		/// Selection anchor: the digit where the keyboard selection started. Shift-navigation
		/// compares it with SelectionStart to decide whether to grow or shrink the selection.
		/// </summary>
		int m_caret;

		int m_reqdCnt;

		TimeSpan m_oldValue = TimeSpan.Zero;

		bool m_bUseFloatFormat;

		#region LifeCycle: Constructor

		public TimeMaskedEdit()
		{
			m_inpChar = '0';
			m_format = "";
			m_caret = 0;
			m_oldValue = TimeSpan.Zero;
			Text = "00:00";

			SetupMask();

			base.Multiline = false;
		}

		#endregion

		#region Properties: public

		/// <summary>
		/// Returns the current value.
		/// </summary>
		[DefaultValue(typeof(TimeSpan), "00:00")]
		[Description("GET / SET Value of the control.")]
		[Browsable(true)]
		public TimeSpan Value
		{
			get { return m_oldValue; }
			set
			{
				// TimeSpan.ToString gives "hh:mm:ss" for spans under a day, so the first five
				// characters are hours and minutes; in float mode 1.5 hours gives "01.50".
				string text = m_bUseFloatFormat ? value.TotalHours.ToString("00.00") : value.ToString().Substring(0, 5);
				Text = text;
				// A span that the Text setter rejects, such as one day or more, keeps the previous value.
				if (Text == text)
					m_oldValue = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(false)]
		[Description("If set, value will be shown as number, that show count of hours.")]
		public bool UseFloatFormat
		{
			get { return m_bUseFloatFormat; }
			set
			{
				if (m_bUseFloatFormat != value)
				{
					m_bUseFloatFormat = value;
					this.OnUseFloatFormatChanged();
				}
			}
		}

		#endregion

		#region Properties: override public

		[Browsable(false)]
		public override bool Multiline
		{
			get { return base.Multiline; }
		}

		/// <summary>
		/// Hidden by a read-only property, so writes go through base.SelectionStart;
		/// SelectionLength overrides only its getter and keeps the inherited setter.
		/// </summary>
		[Browsable(false)]
		public new int SelectionStart
		{
			get { return base.SelectionStart;}
		}

		[Browsable(false)]
		public override int SelectionLength
		{
			get { return base.SelectionLength;}
		}

		[Browsable(false)]
		public override string Text
		{
			get { return base.Text; }
			set
			{
				// The text is written first because ParseNewTime reads Text; if parsing fails, the
				// previous text is restored.
				if (base.Text != value)
				{
					string oldValue = base.Text;
					base.Text = value;
					if (!ParseNewTime())
					{
						base.Text = oldValue;
					}
				}
			}
		}

		[Browsable(false)]
		public override int MaxLength
		{
			get { return 5; }
		}

		#endregion

		#region Event handlers

		void OnUseFloatFormatChanged()
		{
			SetupMask();
			// The mask is rebuilt first so that its separator matches the new mode before the
			// value is rewritten in it.
			this.Text = m_bUseFloatFormat ? m_oldValue.TotalHours.ToString("00.00") : m_oldValue.ToString().Substring(0, 5);
		}

		#endregion

		#region Props

		Hashtable RegExps
		{
			get
			{
				if (m_regexps == null)
				{
					m_regexps = new Hashtable();
					m_regexps.Add('0', "[0-9]");
				}
				return m_regexps;
			}
		}

		#endregion

		#region Methods: protected
		/// <summary>
		/// checks to see if the user entered character is valid for the given position
		/// </summary>
		private bool IsValidChar(char input, int pos)
		{
			return (input >= '0' && input <= '9');
		}

		/// <summary>
		/// sets up the mask
		/// </summary>
		private void SetupMask()
		{
			string formatString = m_bUseFloatFormat ? "00" + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + "00" : "00:00";
			m_format = "";
			if (m_posNdx == null)
				m_posNdx = new Hashtable();
			else
				m_posNdx.Clear();
			int pos = 0;
			m_reqdCnt = 0;
			// Each '0' in the pattern becomes an input position: for "00:00", positions 0, 1, 3
			// and 4 are recorded and m_reqdCnt ends at 4.
			for (int i = 0; i < formatString.Length; i++)
			{
				if (formatString[i] == '0')
				{
					m_posNdx.Add(pos, i);
					m_format += m_inpChar;
					m_reqdCnt++;
				}
				else
					m_format += formatString[i].ToString();
				pos++;
			}
			m_format += '<'; // <--- this one covers a Shift + Del/End case
		}

		/// <summary>
		/// Returns the nearest digit position left of startPos, or startPos when there is none;
		/// with "00:00", Prev(3) is 1 and Prev(0) is 0.
		/// </summary>
		private int Prev(int startPos)
		{
			int i = startPos;
			int retPos = i;
			while (i > 0)
			{
				i--;
				if (m_format[i] == m_inpChar)
					return i;
			}

			return retPos;
		}

		/// <summary>
		/// Returns the nearest digit position right of startPos, scanning no further than MaxLength
		/// - 1, or startPos when there is none. Next(-1) gives 0, and Next(1) skips the separator
		/// to give 3.
		/// </summary>
		private int Next(int startPos)
		{
			int i = startPos;
			int retPos = i;
			while (i < MaxLength - 1)
			{
				i++;
				if (m_format[i] == m_inpChar)
					return i;
			}

			return retPos;
		}

		#endregion


		#region Methods: protected override

		protected override void OnMouseUp(MouseEventArgs e)
		{
			int ss = SelectionStart;
			int ss1 = ss;
			int sl = SelectionLength;
			// A click on the separator or at base.MaxLength moves the start to the next digit, or
			// to the previous one when no digit lies to the right.
			if (ss == base.MaxLength || m_format[ss] != m_inpChar)
			{
				if (Next(ss) == ss)
					ss = Prev(ss);
				else
					ss = Next(ss);

				base.SelectionStart = ss;
			}

			// A plain click selects one digit; a selection ending on the separator is widened to
			// the next digit.
			if (sl < 1)
				SelectionLength = 1;
			else if (m_format[ss1 + sl - 1] != m_inpChar)
			{
				sl += Next(ss + sl) - (ss + sl);
				SelectionLength = sl;
			}
			m_caret = ss;
			base.OnMouseUp(e);
		}

		/// <summary>
		/// intercepts the system command keys that make sense to the masked cell
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			int ss = SelectionStart;
			int sl = SelectionLength;
			int ss1 = ss + SelectionLength - 1;
			string s = Text;

			// A selection starting off a digit is treated as the first digit alone.
			if (m_format[ss] != m_inpChar)
			{
				ss = Next(-1);
				sl = 1;
			}
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Up:
				{
					int prev = Prev(ss);
					if (prev != ss)
					{
						base.SelectionStart = prev;
						SelectionLength = 1;
					}
					m_caret = prev;
					return true;
				}
				case Keys.Left | Keys.Shift:
				case Keys.Up | Keys.Shift:
				{
					// The selection grows leftwards while it lies at or left of the anchor;
					// otherwise its right end pulls back one digit. Example: anchor 0 and sl 2
					// give ss1 = 1, so the length becomes 2 - (1 - 0) = 1.
					if (ss < m_caret || ss == m_caret && sl <= 1)
					{
						int prev = Prev(ss);
						base.SelectionStart -= (ss - prev);
						SelectionLength = sl + (ss - prev);
					}
					else
					{
						SelectionLength = sl - (ss1 - Prev(ss1));
					}
					return true;
				}
				case Keys.Right:
				case Keys.Down:
				{
					int next = Next(ss);
					if (next != ss)
					{
						base.SelectionStart = next;
						SelectionLength = 1;
					}
					m_caret = next;
					return true;
				}
				case Keys.Right | Keys.Shift:
				case Keys.Down | Keys.Shift:
				{
					// Example for ss == m_caret: with anchor 1 and one digit selected, Next(1) is
					// 3, so the length becomes 3 and covers positions 1 to 3.
					if (ss < m_caret)
					{
						int next = Next(ss);
						base.SelectionStart += (next - ss);
						SelectionLength = sl - (next - ss);
					}
					else if (ss == m_caret)
					{
						int next = Next(ss1);
						SelectionLength = sl + (next - ss1);
					}
					return true;
				}
				case Keys.Delete:
				{
					// Selected characters are overwritten with the mask, so deleted digits become
					// '0' and the text keeps its length.
					Text = s.Substring(0, ss) + m_format.Substring(ss, sl) + s.Substring(ss + sl);
					base.SelectionStart = ss;
					SelectionLength = 1;
					m_caret = ss;
					return true;
				}
				case Keys.Home:
				{
					base.SelectionStart = Next(-1);
					SelectionLength = 1;
					m_caret = SelectionStart;
					return true;
				}
				case Keys.Home | Keys.Shift:
				{
					// With only the anchor selected, the selection grows back to the first digit;
					// otherwise it becomes the range from the first digit through the anchor.
					if (ss <= m_caret && sl <= 1)
					{
						int next = Next(-1);
						base.SelectionStart -= (ss - next);
						SelectionLength = sl + (ss - next);
					}
					else
					{
						int next = Next(-1);
						base.SelectionStart = next;
						SelectionLength = m_caret - next + 1;
					}
					return true;
				}
				case Keys.End:
				{
					base.SelectionStart = Prev(MaxLength);
					SelectionLength = 1;
					m_caret = SelectionStart;
					return true;
				}
				case Keys.End | Keys.Shift:
				{
					// Left of the anchor, the selection becomes the anchor through the last digit;
					// at the anchor, its right end moves to Prev(MaxLength), which is 4.
					if (ss < m_caret)
					{
						int prev = Prev(MaxLength);
						base.SelectionStart = m_caret;
						SelectionLength = prev - m_caret + 1;
					}
					else if (ss == m_caret)
					{
						int prev = Prev(MaxLength);
						SelectionLength = sl + (prev - ss1);
					}
					return true;
				}
				case Keys.Control | Keys.V:
				case Keys.Shift | Keys.Insert:
				{
					// eats the Paste functionality
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			int ss = SelectionStart;
			int sl = SelectionLength;

			// Backspace resets the previous digit to '0' and selects it; at the first digit Prev
			// returns ss, so the text is left unchanged. It writes base.Text directly, so only
			// OnTextChanged parses the result.
			if (e.KeyChar == (char)8) // <BACKSPACE>
			{
				string s = this.Text;
				int prev = Prev(ss);
				if (prev != ss)
				{
					base.Text = s.Substring(0, prev) + m_inpChar + s.Substring(prev + 1);
					base.SelectionStart = prev;
					SelectionLength = 1;
				}
				m_caret = prev;
				e.Handled = true; // eats the key press
			}
			else
			{
				if (m_format[ss] != m_inpChar)
				{
					ss = Next(-1);
					sl = 1;
				}
				else if (sl < 1)
					sl = 1;
				// The new text is the text before ss, the typed digit, mask characters for the
				// rest of the selection, then the text after it. Example: "12:34" with position 1
				// selected and '5' typed gives "15:34", and the caret moves to 3.
				if (IsValidChar(e.KeyChar, (int)m_posNdx[ss]))
				{
					string s = this.Text.Substring(0, ss);
					s += e.KeyChar.ToString();
					if (ss + sl != base.MaxLength)
					{
						s += m_format.Substring(ss + 1, sl - 1);
						s += Text.Substring(ss + sl);
					}
					else
						s += m_format.Substring(ss + 1);
					base.Text = s;
					ss = Next(ss);
					base.SelectionStart = ss;
					m_caret = ss;
					SelectionLength = 1;
				}
				// Every other key press is marked handled, so non-digits never reach the text box.
				e.Handled = true;
			}
		}

		protected virtual bool ParseNewTime()
		{
			try
			{
				TimeSpan tms;
				
				tms = m_bUseFloatFormat ? 
					TimeSpan.FromHours(Double.Parse(this.Text, NumberStyles.Float)) :
					TimeSpan.Parse(this.Text);

				// Spans of one day or more are rejected; for example, "25.00" in float mode is one
				// day and one hour. A parse exception also returns false.
				if (tms.Days > 0)
					return false;

				if (tms != m_oldValue)
				{
					m_oldValue = tms;
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// Keeps m_oldValue in step with each text change, including direct base.Text writes.
			// The result is ignored, so text that does not parse leaves the last value.
			ParseNewTime();
			
			base.OnTextChanged(e);
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			// Cancelling keeps focus in the control while its text does not parse.
			if (!ParseNewTime())
			{
				e.Cancel = true;
			}
			base.OnValidating(e);
		}

		#endregion
	}
}

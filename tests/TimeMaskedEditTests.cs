/*
 * Drives TimeMaskedEdit through the hooks Windows Forms uses for keys and validation, on an hh:mm
 * mask whose digits sit at positions 0, 1, 3 and 4 around the separator at 2. The tests cover
 * overtyping, moving and growing the selection, clearing digits, blocked paste, refusing text that
 * is not a time under a day, and decimal hours.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using UtilityLibrary.WinControls;
using Xunit;

public class TimeMaskedEditTests
{
    // Hands keys to the control the way Windows Forms does: command keys, then typed characters.
    class Edit : TimeMaskedEdit
    {
        public bool Press(Keys keys)
        {
            Message msg = new Message();
            return ProcessCmdKey(ref msg, keys);
        }

        public void Type(string chars)
        {
            foreach (char c in chars)
                OnKeyPress(new KeyPressEventArgs(c));
        }

        public bool Validate()
        {
            CancelEventArgs e = new CancelEventArgs();
            OnValidating(e);
            return !e.Cancel;
        }

        public string Selected { get { return SelectionStart + "+" + SelectionLength; } }
    }

    static Edit Create(TimeSpan value)
    {
        Edit edit = new Edit();
        edit.CreateControl();
        edit.Value = value;
        return edit;
    }

    [Fact]
    public void TypingOverTheMaskSetsTheValue()
    {
        Edit edit = Create(TimeSpan.Zero);
        edit.Press(Keys.Home);
        edit.Type("0915");
        Assert.Equal("09:15", edit.Text);
        Assert.Equal(new TimeSpan(9, 15, 0), edit.Value);

        // A caret set in code on a digit, with nothing selected, still overtypes that digit.
        edit.Select(3, 0);
        // Typing over position 3 turns 09:15 into 09:45 and moves the one-digit selection on to
        // position 4.
        edit.Type("4");
        Assert.Equal("09:45", edit.Text);
        Assert.Equal("4+1", edit.Selected);
    }

    [Fact]
    public void KeysMoveAndGrowTheSelectionOverDigits()
    {
        Edit edit = Create(new TimeSpan(12, 34, 0));
        edit.Press(Keys.Home);
        Assert.Equal("0+1", edit.Selected);
        // On 12:34, Down moves right like Right and Up moves left like Left; both step over the
        // colon and stop at the last digit.
        edit.Press(Keys.Right);
        edit.Press(Keys.Down);
        Assert.Equal("3+1", edit.Selected);
        edit.Press(Keys.Right);
        edit.Press(Keys.Right);
        Assert.Equal("4+1", edit.Selected);
        edit.Press(Keys.Left);
        edit.Press(Keys.Up);
        Assert.Equal("1+1", edit.Selected);

        edit.Press(Keys.Home);
        edit.Press(Keys.Right | Keys.Shift);
        // Shift grows the selection from a fixed anchor at 0 and passes over the colon both ways:
        // 0+2, then 0+4, then back to 0+2.
        edit.Press(Keys.Down | Keys.Shift);
        Assert.Equal("0+4", edit.Selected);
        edit.Press(Keys.Left | Keys.Shift);
        Assert.Equal("0+2", edit.Selected);
        edit.Press(Keys.End | Keys.Shift);
        Assert.Equal("0+5", edit.Selected);

        edit.Press(Keys.End);
        Assert.Equal("4+1", edit.Selected);
        edit.Press(Keys.Left | Keys.Shift);
        edit.Press(Keys.Up | Keys.Shift);
        Assert.Equal("1+4", edit.Selected);
        // With the anchor at the end, Shift+Right moves the start instead, shrinking 1+4 to 3+2.
        edit.Press(Keys.Right | Keys.Shift);
        Assert.Equal("3+2", edit.Selected);
        edit.Press(Keys.Home | Keys.Shift);
        Assert.Equal("0+5", edit.Selected);
    }

    [Fact]
    public void DeleteAndBackspaceClearDigitsAndPasteIsEaten()
    {
        Edit edit = Create(new TimeSpan(12, 34, 0));
        edit.Press(Keys.Home);
        edit.Type("\b");
        Assert.Equal("12:34", edit.Text);
        edit.Press(Keys.Right | Keys.Shift);
        // Delete zeroes every selected digit and leaves the first of them selected.
        edit.Press(Keys.Delete);
        Assert.Equal("00:34", edit.Text);
        Assert.Equal("0+1", edit.Selected);
        edit.Press(Keys.End);
        // Backspace with position 4 selected clears the digit before it, at 3, and selects that
        // digit; Value follows at once.
        edit.Type("\b");
        Assert.Equal("00:04", edit.Text);
        Assert.Equal("3+1", edit.Selected);
        Assert.Equal(new TimeSpan(0, 4, 0), edit.Value);

        // Both paste keys are reported as handled, so nothing is pasted, and a non-digit key press
        // changes nothing.
        Assert.True(edit.Press(Keys.Control | Keys.V));
        Assert.True(edit.Press(Keys.Shift | Keys.Insert));
        edit.Type("x");
        Assert.Equal("00:04", edit.Text);
    }

    [Fact]
    public void RejectsTextThatIsNotATimeUnderADay()
    {
        Edit edit = Create(new TimeSpan(12, 34, 0));
        int validating = 0;
        edit.Validating += (sender, e) => validating++;
        edit.Text = "25:00";
        edit.Text = "abc";
        // Text set in code that is not a valid time is refused without raising Validating, so the
        // final count of 2 comes only from the two Validate calls.
        Assert.Equal("12:34", edit.Text);

        edit.Press(Keys.Home);
        edit.Type("9");
        Assert.Equal("92:34", edit.Text);
        // Typing may leave 92:34 on screen, but validation cancels and Value keeps the last good
        // time.
        Assert.False(edit.Validate());
        Assert.Equal(new TimeSpan(12, 34, 0), edit.Value);
        edit.Press(Keys.Home);
        edit.Type("0");
        Assert.True(edit.Validate());
        Assert.Equal(new TimeSpan(2, 34, 0), edit.Value);
        Assert.Equal(2, validating);
    }

    [Fact]
    public void FloatFormatShowsAndEditsDecimalHours()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // Invariant culture makes '.' the decimal separator, and the finally block puts the
        // thread's culture back.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Edit edit = Create(new TimeSpan(1, 30, 0));
            edit.UseFloatFormat = true;
            // 1 h 30 min shows as 1.5 hours, padded to 01.50, and 24.00 is refused because it is
            // not under a day.
            Assert.Equal("01.50", edit.Text);
            edit.Text = "24.00";
            Assert.Equal("01.50", edit.Text);
            edit.Press(Keys.Home);
            edit.Press(Keys.End | Keys.Shift);
            edit.Press(Keys.Delete);
            Assert.Equal("00.00", edit.Text);
            edit.Type("0225");
            // Typing 0225 gives 02.25 hours, which is 2 h 15 min.
            Assert.Equal(new TimeSpan(2, 15, 0), edit.Value);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}

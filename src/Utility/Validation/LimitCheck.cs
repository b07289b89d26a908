/*
 * Checks user input for the wizard: file names in a folder, numeric ranges, and WPF textbox
 * contents. The CheckLimitValue overloads parse text, fill a LimitCheckDouble and pass it through
 * CheckRangeDouble, then warn through MessageUtils unless told to stay silent. The Number handlers
 * are attached to textbox events. The RoutedEventArgs handlers test the whole text and, on
 * failure, show an error and reset the box to "0" ("1" for axis numbers).
 * ValidateTextBoxInputAsDouble blocks keystrokes before they land, while
 * ValidateTextBoxInputAsInteger rewrites text after it changes. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Resources.Strings;

namespace Wizard.Utility.Validation
{
    public static class IO
    {
        /// <summary>
        /// Returns true as soon as one file name in the folder, not its subfolders, contains either
        /// program name; an empty folder returns false.
        /// </summary>
        internal static bool IsValidInstallDirectory(string directory)
        {
            // Matches a substring of each file's name, with a case-sensitive comparison. Throws if
            // the directory does not exist.
            var files = new List<string>(System.IO.Directory.GetFiles(directory));       

            foreach(var file in files)
            {
                var name = System.IO.Path.GetFileName(file);
                if(name.Contains(PageText.MillProgramName) || name.Contains(PageText.LatheProgramName))
                {
                    return true;
                }
            }
            return false;
        }
    }


    /// <summary>
    /// CheckRangeDouble does the clamping, and both CheckLimitValue overloads wrap it with parsing
    /// and optional warning messages.
    /// </summary>
    public class Limit
    {
        /// <summary>
        /// Carries a value with its inclusive bounds; success is written only by CheckRangeDouble,
        /// and a default instance has every field zero and success false.
        /// </summary>
        public struct LimitCheckDouble
        {
            public double storeValue;
            public double highRange;
            public double lowRange;
            public bool success;
        }

        /// <summary>
        /// Clamps storeValue into [lowRange, highRange] and reports whether it was already inside;
        /// with low 0 and high 10, a value of 10 passes, while 12 becomes 10 with success false. A
        /// NaN value fails both comparisons and counts as in range.
        /// </summary>
        public static LimitCheckDouble CheckRangeDouble(LimitCheckDouble rangeCheck)
        {
            if (rangeCheck.storeValue > rangeCheck.highRange)
            {
                rangeCheck.storeValue = rangeCheck.highRange;
                rangeCheck.success = false;
            }
            else if (rangeCheck.storeValue < rangeCheck.lowRange)
            {
                rangeCheck.storeValue = rangeCheck.lowRange;
                rangeCheck.success = false;
            }
            else
            {
                rangeCheck.success = true;
            }
            // The struct is a copy, so the caller sees the clamped value and the success flag only
            // through this return value.
            return rangeCheck;
        }

        /// <summary>
        /// Returns true only when value parses as a double and lies within [low, high]. For
        /// example, with high 100 and low 0, "150" shows the range warning and returns false, while
        /// "abc" shows the invalid-value warning; the clamped value is not handed back.
        /// </summary>
        public static bool CheckLimitValue(double high, double low, string value, bool showErrorMessage = true)
        {
            if (double.TryParse(value, out double result))
            {
                // default zeroes the struct, so success stays false until CheckRangeDouble sets
                // it.
                LimitCheckDouble rangeCheck = default(LimitCheckDouble);
                rangeCheck.lowRange = low;
                rangeCheck.highRange = high;
                rangeCheck.storeValue = result;

                rangeCheck = CheckRangeDouble(rangeCheck);

                if (rangeCheck.success)
                {
                    return true;
                }
                else
                {
                    // The warning is shown only when showErrorMessage is true, so callers can
                    // validate silently.
                    if(showErrorMessage)
                    MessageUtils.ShowWarningMessage(String.Format(Wizard.Resources.Strings.Messages.CheckLimit, rangeCheck.lowRange, rangeCheck.highRange));
                    return false;
                }
            }
            // Reached only when parsing fails.
            if(showErrorMessage)
            MessageUtils.ShowWarningMessage(Wizard.Resources.Strings.Messages.InvalidValue);
            return false;
        }
        
        /// <summary>
        /// Takes the bounds from a prepared struct, and any storeValue or success already in it is
        /// overwritten. Because the struct arrives by value, the caller's copy keeps its old
        /// fields.
        /// </summary>
        public static bool CheckLimitValue(LimitCheckDouble limit, string value, bool showErrorMessage = true)
        {
            if (double.TryParse(value, out double result))
            {
                limit.storeValue = result;

                limit = CheckRangeDouble(limit);

                if (limit.success)
                {
                    return true;
                }
                else
                {
                    if(showErrorMessage)
                    MessageUtils.ShowWarningMessage(String.Format(Wizard.Resources.Strings.Messages.CheckLimit, limit.lowRange, limit.highRange));
                    return false;
                }
            }
            if(showErrorMessage)
            MessageUtils.ShowWarningMessage(Wizard.Resources.Strings.Messages.InvalidValue);
            return false;
        }
    }

    public static class Number
    {
        /// <summary>
        /// Only allows 0 or 1 
        /// </summary>
        public static void IsTextBoxTextBit(object sender, System.Windows.RoutedEventArgs e)
        {
            // sender must be a TextBox; any other sender makes the cast yield null, and reading
            // Text then throws.
            string text = (sender as System.Windows.Controls.TextBox).Text;
            // int.TryParse accepts surrounding whitespace and a leading sign, so " 1" also passes;
            // anything other than 0 or 1 falls through to the error and the reset to "0".
            if (text.Length > 0 && int.TryParse(text, out int value))
            {
                if (value == 0 || value == 1)
                {
                    return;
                }
            }
            MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.BitMessage);
            (sender as System.Windows.Controls.TextBox).Text = "0";
        }

        /// <summary>
        /// Only allows doubles
        /// </summary>
        public static void IsTextBoxTextDouble(object sender, System.Windows.RoutedEventArgs e)
        {
            string text = (sender as System.Windows.Controls.TextBox).Text;
            // TryParse uses the current culture, which decides the decimal separator that is
            // accepted.
            if (text.Length > 0 && double.TryParse(text, out double value))
            {
                return;
            }
            MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.DoubleMessage);
            (sender as System.Windows.Controls.TextBox).Text = "0";
        }

        /// <summary>
        /// Only allows doubles
        /// </summary>
        public static void IsTextBoxTextPositiveDouble(object sender, System.Windows.RoutedEventArgs e)
        {
            string text = (sender as System.Windows.Controls.TextBox).Text;
            // Any text starting with '-' is rejected before parsing, so "-0" fails even though it
            // parses; "0" and positive numbers pass after TryParse.
            if ((text.Length > 0 && !text.StartsWith("-")) || text == "0")
            {
                if (double.TryParse(text, out double value))
                {
                    return;
                }
            }
            MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.PositiveDouble);
            (sender as System.Windows.Controls.TextBox).Text = "0";
        }

        /// <summary>
        /// Only allows doubles
        /// </summary>
        public static void IsTextBoxTextNegativeDouble(object sender, System.Windows.RoutedEventArgs e)
        {
            string text = (sender as System.Windows.Controls.TextBox).Text;
            // Only text starting with '-', or exactly "0", reaches TryParse, so "5" is rejected
            // while "-5" and "0" pass.
            if ((text.Length > 0 && text.StartsWith("-")) || text == "0")
            {
                if (double.TryParse(text, out double value))
                {
                    return;
                }
            }
            MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.NegativeDouble);
            (sender as System.Windows.Controls.TextBox).Text = "0";
        }

        /// <summary>
        /// Only allows ints
        /// </summary>
        public static void IsTextBoxTextInteger(object sender, System.Windows.RoutedEventArgs e)
        {
            string text = (sender as System.Windows.Controls.TextBox).Text;
            // A leading '-' is rejected before parsing and int.TryParse rejects fractions, so "3"
            // passes while "-3" and "3.5" reset to "0".
            if ((text.Length > 0 && !text.StartsWith("-")) || text == "0")
            {
                if (int.TryParse(text, out int value))
                {
                    return;
                }
            }
            MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.IsInterger);
            (sender as System.Windows.Controls.TextBox).Text = "0";
        }

        /// <summary>
        /// Only allows ints
        /// </summary>
        public static void IsTextBoxTextAxisNumber(object sender, System.Windows.RoutedEventArgs e)
        {
            string text = (sender as System.Windows.Controls.TextBox).Text;
            // Accepts whole numbers from 1 to Constants.NumAxes inclusive; text that is out of
            // range or unparseable resets to "1" rather than "0".
            if ((text.Length > 0 && !text.StartsWith("-")) || text == "1")
            {
                if (int.TryParse(text, out int value))
                {
                    if (value >= 1 && value <= Constants.NumAxes)
                    {
                        return;
                    }
                }
            }
            MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.IsAxisNumber);
            (sender as System.Windows.Controls.TextBox).Text = "1";
        }

        /// <summary>
        /// Event to keep track of changes inside a textbox. Allows only numbers. If user enters any whitespace or any other characters except numbers,
        /// then reverts to the last saved text.
        /// </summary>
        public static void ValidateTextBoxInputAsInteger(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
            // Hands the box to the ref overload, which rewrites its text; the event args are not
            // read.
            ValidateTextBoxInputAsInteger(ref textBox);
        }

        //Duplicate in ones being used at this time. This is for certain things in ATC
        internal static void ValidateTextBoxInputAsDouble(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Text of other than one character, as from composed input, passes only as digits.
            if (e.Text.Length != 1)
            {
                // Setting Handled to true stops the text from being inserted; an empty string
                // passes All and is let through.
                e.Handled = !e.Text.All(char.IsDigit);
                return;
            }
            char typed = e.Text[0];

            // Lets through control characters, digits, '.' and '-'; the checks below can still
            // block '.' and '-'.
            if (!char.IsControl(typed) && !char.IsDigit(typed) && typed != '.' && typed != '-')
            {
                e.Handled = true;
            }
            // Blocks a second decimal point; the check reads the whole text, not only the part
            // outside the selection.
            if (typed == '.' && (sender as System.Windows.Controls.TextBox).Text.IndexOf('.') > -1)
            {
                e.Handled = true;
            }
            // A second minus is blocked only if the existing '-' would not be replaced by typing
            // over the selection.
            bool noNegativeInSelectedText = (sender as System.Windows.Controls.TextBox).SelectedText.Count(x => x == '-') <= 0;
            bool negativeExistInText = (sender as System.Windows.Controls.TextBox).Text.IndexOf('-') > -1;

            // Blocks '-' only when the box is non-empty, already holds a '-', and the selection
            // does not contain it; the caret position is not checked.
            if (typed == '-' && (sender as System.Windows.Controls.TextBox).Text.Length > 0 && !((sender as System.Windows.Controls.TextBox).SelectedText.Length < 0) && negativeExistInText && noNegativeInSelectedText)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Parses with the current culture. On failure it shows the invalid-value error and sets
        /// value to -999 as well as returning false, so callers should test the return value rather
        /// than value.
        /// </summary>
        internal static bool IsValidNumber(string number, out double value)
        {
            if (double.TryParse(number, out value))
            {
                return true;
            }
            MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.InvalidValue);
            value = -999;
            return false;
        }

        /// <summary>
        /// Overload for when an existing textbox needs to be used instead of sender.
        /// </summary>
        internal static void ValidateTextBoxInputAsInteger(ref System.Windows.Controls.TextBox textBox)
        {
            // The caret position is saved so it can be restored after the text is rebuilt.
            int selStart = textBox.SelectionStart;
            string storeString = string.Empty;
            string textboxString = textBox.Text;
            // Keeps only digits and control characters, so "12a3" becomes "123" and "-5" becomes
            // "5".
            for (int i = 0; i < textboxString.Length; ++i)
            {
                char letter = textboxString[i];
                if (char.IsDigit(letter) || char.IsControl(letter))
                {
                    storeString += letter;
                }
            }
            if (storeString != string.Empty)
            {
                textBox.Text = storeString;
                // Caps the caret at the new length, since removed characters can leave the old
                // position past the end; for example, "12ab" with the caret at 4 becomes "12" with
                // the caret at 2.
                textBox.SelectionStart = selStart <= textBox.Text.Length ? selStart : textBox.Text.Length;
            }
            else
            {
                // With no digits left, the box shows "0" selected, so the next keystroke replaces
                // it.
                textBox.Text = "0";
                textBox.SelectAll();
            }
        }
    }
}

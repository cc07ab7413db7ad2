/*
 * Static checks and parsing that turn strings into numbers. IsInteger uses Int32.TryParse with the
 * current culture, while IsNumeric and GetDoubleList use the invariant culture with
 * NumberStyles.Any, and GetDoubleList splits on commas before any parsing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Quamezo.Utilities
{
    public class Numeric
    {
        #region Functions
        public static bool IsInteger(string value)
        {
            int newValue;
            // Accepts only whole numbers within Int32 range: "12" is true, while "12.0" and values
            // past Int32.MaxValue are false.
            if (Int32.TryParse(value, out newValue))
            {
                return true;
            }
            return false;
        }

        public static bool IsNumeric(string value)
        {
            double dbVal;

            return Double.TryParse(value,
                                   NumberStyles.Any,
                                   NumberFormatInfo.InvariantInfo,
                                   out dbVal);
        }

        public static bool IsEven(int value)
        {
            // Also right for negatives: -4 % 2 is 0.
            return value % 2 == 0;
        }

        public static bool IsOdd(int value)
        {
            // In C# -3 % 2 is -1, so testing for non-zero rather than for 1 keeps negative odd
            // numbers odd.
            return value % 2 != 0;
        }

        public static List<double> GetDoubleList(string value)
        {
            List<double> dblist = new List<double>();
            // Empty entries are kept, so "1,,2" or an empty string yields an empty entry that
            // fails IsNumeric and throws; "1.5,2" gives 1.5 and 2.
            string[] valuelist = value.Split(new[] { "," }, StringSplitOptions.None);
            foreach (string tval in valuelist)
            {
                if (IsNumeric(tval))
                {
                    // Parses with the same style and culture as the IsNumeric check, so a value
                    // that passed the check parses.
                    dblist.Add(Double.Parse(tval, NumberStyles.Any, NumberFormatInfo.InvariantInfo));
                }
                else
                {
                    throw new ArgumentException("Input list contains non-numeric number!");
                }
            }

            return dblist;
        }
        #endregion
    }
}

/*
 * Reshapes text for display by passing each line to ArabicFixerTool.FixLine. Before that, it
 * stores the tashkeel and Hindu-numeral choices in static fields of ArabicFixerTool, and FixLine
 * runs with them. The three-argument Fix does the real work. The one-argument form fixes the whole
 * input with tashkeel off and Hindu numerals on. The left-to-right form cuts the text into runs of
 * words, fixes each run and leaves Latin-looking words in place between them.
 */
using System;

namespace ArabicSupport
{
    /// <summary>
    /// Class that has helper methods to fix(ar-re-shape) a arabic text so it can be written in Unity.
    /// </summary>
    public class ArabicFixer
    {
        /// <summary>
        /// method: Fix
        /// desc: a method that fixes string containing arabic letters(rshape it, or making it present fro right to left)
        /// using FixLine Method..
        /// Also show tashkeel and use hindi numerals
        /// </summary>
        /// <param name="str">The string to be fixed</param>
        /// <returns>a string that contains arabic letters(rshaped) so it can be written in Unity</returns>
        public static string Fix(string str)
        {
            // Passes showTashkeel false and useHinduNumbers true; both stay set on ArabicFixerTool
            // after this call returns.
            return Fix(str, false, true);
        }
        /// <summary>
        /// method: Fix
        /// desc: a method that fixes string containing arabic letters(rshape it, or making it present fro right to left)
        /// </summary>
        /// <param name="str">The string to be fixed</param>
        /// <param name="rtl">a flag to specify whether to present each line from right to left or from left to right, 
        /// where true means that the string is presented from right to left, and false if it is presented from left to right</param>
        /// <returns>a string that contains arabic letters(rshaped) so it can be written in Unity</returns>
        public static string Fix(string str, bool rtl)
        {
            if (rtl)
            {
                return Fix(str);
            }
            else
            {
                string[] words = str.Split(' ');
                string fixedword = "";
                string wordtofix = "";
                foreach (string word in words)
                {
                    //following if statement checks if the word has any non-arabic (probably english) letters,
                    //if so, then it doesn't fix it, and add it to the variable fixedword to maintain the same original order
                    if (word.Length > 0 && Char.IsLower(word.ToLower()[word.Length / 2]))
                    {
                        // The pending run is fixed before the Latin word is appended, so both keep
                        // their original order. With no pending run, Fix("") returns null, which
                        // string concatenation treats as empty.
                        fixedword += Fix(wordtofix) + word + " ";
                        wordtofix = "";
                    }
                    else
                    {
                        // Words are rejoined with single spaces, so the run passed to Fix keeps a
                        // trailing space; empty words from doubled spaces are kept too.
                        wordtofix += word + " ";
                    }
                }
                if (wordtofix != "")
                {
                    fixedword += Fix(wordtofix);
                }
                return fixedword;
            }
        }
        /// <summary>
        /// method: Fix
        /// desc: a method that fixes string containing arabic letters(rshape it, or making it present fro right to left)
        /// </summary>
        /// <param name="str">The string to be fixed</param>
        /// <param name="showTashkeel">a flag to show tashkeel or not</param>
        /// <param name="useHinduNumbers">a flag to use hindi numbers of not</param>
        /// <returns>a string that contains arabic letters(rshaped) so it can be written in Unity</returns>
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            // The flags are stored before the empty check, so even a null or empty call changes
            // them.
            ArabicFixerTool.showTashkeel = showTashkeel;
            ArabicFixerTool.useHinduNumbers = useHinduNumbers;
            // Null or empty input gives null, not an empty string.
            if (string.IsNullOrEmpty(str))
                return null;

            // Every "\n" becomes Environment.NewLine so there is one separator to split on; where
            // NewLine is "\n" the text is unchanged.
            if (str.Contains("\n")) //should work on windows
                str = str.Replace("\n", Environment.NewLine);

            if (!str.Contains(Environment.NewLine))
            {
                return ArabicFixerTool.FixLine(str);
            }
            else
            {
                string[] lines = str.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                if (lines.Length == 0)
                {
                    return ArabicFixerTool.FixLine(str);
                }

                else if (lines.Length == 1)
                {
                    return ArabicFixerTool.FixLine(str);
                }

                else
                {
                    // Each line is fixed on its own and rejoined with Environment.NewLine in
                    // top-to-bottom order, so "a\nb" yields FixLine("a"), a newline, then
                    // FixLine("b").
                    string ret = ArabicFixerTool.FixLine(lines[0]);

                    int i = 1;
                    if (lines.Length > 1)
                    {
                        for (; i < lines.Length; i++)
                        {
                            ret += Environment.NewLine + ArabicFixerTool.FixLine(lines[i]);
                        }
                    }
                    return ret;
                }
            }
        }
    }
}

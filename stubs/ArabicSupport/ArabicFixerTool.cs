// Stand-in for Arabic Support for Unity's ArabicFixerTool: joins Arabic letters into their presentation forms and lays a line out right to left.
using System;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixerTool
    {
        public static bool showTashkeel = true;
        public static bool useHinduNumbers = false;

        // Forms in Presentation Forms-B for U+0621..U+064A: 1 isolated only, 2 isolated/final, 4 isolated/final/initial/medial, 0 none.
        const string FormCounts = "122224242444442222444444440000004444444224";
        static readonly int[] FirstForm = new int[FormCounts.Length];

        static ArabicFixerTool()
        {
            for (int i = 0, code = 0xFE80; i < FormCounts.Length; i++)
            {
                FirstForm[i] = code;
                code += FormCounts[i] - '0';
            }
        }

        static int Forms(char c)
        {
            return c == '\u0640' ? 4 : c >= '\u0621' && c <= '\u064A' ? FormCounts[c - 0x621] - '0' : 0;
        }

        static bool IsTashkeel(char c)
        {
            return c >= '\u064B' && c <= '\u065F' || c == '\u0670';
        }

        static int LamAlef(char c)
        {
            return c == '\u0622' ? 0xFEF5 : c == '\u0623' ? 0xFEF7 : c == '\u0625' ? 0xFEF9 : c == '\u0627' ? 0xFEFB : 0;
        }

        public static string FixLine(string str)
        {
            var letters = new StringBuilder();
            bool arabic = false;
            foreach (char c in str)
            {
                if (IsTashkeel(c) && !showTashkeel) continue;
                arabic |= Forms(c) > 0;
                letters.Append(useHinduNumbers && c >= '0' && c <= '9' ? (char)(c - '0' + 0x660) : c);
            }
            if (!arabic) return letters.ToString();

            var shaped = new StringBuilder();
            for (int i = 0; i < letters.Length; i++)
            {
                char c = letters[i];
                int forms = Forms(c);
                if (forms == 0 || c == '\u0640') { shaped.Append(c); continue; }
                int p = i - 1, n = i + 1;
                while (p >= 0 && IsTashkeel(letters[p])) p--;
                while (n < letters.Length && IsTashkeel(letters[n])) n++;
                bool joinPrev = p >= 0 && Forms(letters[p]) == 4;
                bool joinNext = forms == 4 && n < letters.Length && Forms(letters[n]) > 0;
                int ligature = c == '\u0644' && n < letters.Length ? LamAlef(letters[n]) : 0;
                if (ligature != 0)
                {
                    shaped.Append((char)(ligature + (joinPrev ? 1 : 0)));
                    i = n;
                    continue;
                }
                int form = joinPrev && joinNext ? 3 : joinNext ? 2 : joinPrev && forms > 1 ? 1 : 0;
                shaped.Append((char)(FirstForm[c - 0x621] + form));
            }

            // Right to left: the whole line is reversed, then runs of left-to-right text are put back in order.
            char[] line = shaped.ToString().ToCharArray();
            Array.Reverse(line);
            for (int i = 0; i < line.Length; )
            {
                int j = i;
                while (j < line.Length && IsLeftToRight(line[j])) j++;
                while (j > i && line[j - 1] == ' ') j--;
                Array.Reverse(line, i, j - i);
                i = Math.Max(j, i + 1);
            }
            return new string(line);
        }

        static bool IsLeftToRight(char c)
        {
            return c < 0x590 && (char.IsLetterOrDigit(c) || c == ' ' || c == '.' || c == ':' || c == '%') || c >= '\u0660' && c <= '\u0669';
        }
    }
}

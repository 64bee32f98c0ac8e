using System.Collections.Generic;
using System.Text;

namespace ChildCheckIn.Helpers
{
    /// <summary>
    /// Code 39 bar code patterns, free of WPF types. The badges print a person's ID with it, and a
    /// scanner types the ID back to the main window.
    /// </summary>
    public static class Code39
    {
        /// <summary>
        /// Each character's nine elements, bar and space in turn starting with a bar; "1" marks a
        /// wide element.
        /// </summary>
        private static readonly Dictionary<char, string> Patterns = new Dictionary<char, string>
        {
            { '0', "000110100" }, { '1', "100100001" }, { '2', "001100001" }, { '3', "101100000" },
            { '4', "000110001" }, { '5', "100110000" }, { '6', "001110000" }, { '7', "000100101" },
            { '8', "100100100" }, { '9', "001100100" }, { 'A', "100001001" }, { 'B', "001001001" },
            { 'C', "101001000" }, { 'D', "000011001" }, { 'E', "100011000" }, { 'F', "001011000" },
            { 'G', "000001101" }, { 'H', "100001100" }, { 'I', "001001100" }, { 'J', "000011100" },
            { 'K', "100000011" }, { 'L', "001000011" }, { 'M', "101000010" }, { 'N', "000010011" },
            { 'O', "100010010" }, { 'P', "001010010" }, { 'Q', "000000111" }, { 'R', "100000110" },
            { 'S', "001000110" }, { 'T', "000010110" }, { 'U', "110000001" }, { 'V', "011000001" },
            { 'W', "111000000" }, { 'X', "010010001" }, { 'Y', "110010000" }, { 'Z', "011010000" },
            { '-', "010000101" }, { '.', "110000100" }, { ' ', "011000100" }, { '$', "010101000" },
            { '/', "010100010" }, { '+', "010001010" }, { '%', "000101010" }, { '*', "010010100" }
        };

        /// <summary>
        /// Wide elements are this many narrow ones.
        /// </summary>
        private const int WideWidth = 3;

        /// <summary>
        /// Returns the modules of the text framed by the * start and stop characters, one character
        /// per narrow width: '1' for bar, '0' for space, with one narrow space between characters.
        /// Letters are taken in upper case. Returns null for blank text or a character Code 39
        /// cannot hold (such as '*' inside the text).
        /// </summary>
        public static string Encode(string text)
        {
            if (string.IsNullOrWhiteSpace(text) || text.Contains("*"))
            {
                return null;
            }

            var modules = new StringBuilder();
            foreach (char character in "*" + text.Trim().ToUpperInvariant() + "*")
            {
                string pattern;
                if (!Patterns.TryGetValue(character, out pattern))
                {
                    return null;
                }
                if (modules.Length > 0)
                {
                    modules.Append('0');
                }
                for (int element = 0; element < pattern.Length; element++)
                {
                    // Even elements are bars and odd ones spaces.
                    modules.Append(element % 2 == 0 ? '1' : '0', pattern[element] == '1' ? WideWidth : 1);
                }
            }
            return modules.ToString();
        }
    }
}

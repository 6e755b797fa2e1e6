/*
 * Reads the treasure-hunt board, Resources/Config/XunBaoConfig.csv, once: a header row, then one row
 * per cell with the columns Type, Value, ValueFu, Info; Value and ValueFu are numbers split by '|'.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DataBase
{
    public class XunBaoConfigDefine
    {
        public int Type;
        public int[] Value;
        public int[] ValueFu;
        public string Info;
    }

    public class BinDataReader : Singleton<BinDataReader>
    {
        /// <summary>
        /// Null until the first GetXunBaoConfigData call, which fills it once; after that, calls
        /// only index into it.
        /// </summary>
        private List<XunBaoConfigDefine> xunBaoList;

        public XunBaoConfigDefine GetXunBaoConfigData(int index)
        {
            if (xunBaoList == null)
            {
                xunBaoList = new List<XunBaoConfigDefine>();
                // Splitting on '\n' and then trimming '\r' from each row reads files with either
                // line ending.
                string[] lines = Resources.Load<TextAsset>("Config/XunBaoConfig").text.Split('\n');
                // Starts at 1 to skip the header row.
                for (int i = 1; i < lines.Length; i++)
                {
                    // At most four parts, so commas inside Info stay in that last column; a row
                    // with fewer than four parts, such as the empty one after a final newline, is
                    // skipped.
                    string[] cols = lines[i].Trim('\r').Split(',', 4);
                    if (cols.Length < 4)
                    {
                        continue;
                    }
                    xunBaoList.Add(new XunBaoConfigDefine { Type = int.Parse(cols[0]), Value = __Ints(cols[1]), ValueFu = __Ints(cols[2]), Info = cols[3] });
                }
            }
            // The index counts kept rows, not file lines: index 0 is the first data row after the
            // header. An index outside the list throws ArgumentOutOfRangeException.
            return xunBaoList[index];
        }

        /// <summary>
        /// An empty field gives an empty array; "3|5" gives {3, 5}.
        /// </summary>
        private static int[] __Ints(string s)
        {
            if (s == "")
            {
                return new int[0];
            }
            string[] parts = s.Split('|');
            int[] ints = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                ints[i] = int.Parse(parts[i]);
            }
            return ints;
        }
    }
}

/*
 * Holds one row of a finance tree built from presentation arcs: its element id, label name, chosen
 * label role, up to three Taxonomy values, and children keyed by float order so enumeration runs
 * in ascending order. CheckClumn tells whether a given column has a value anywhere in this
 * subtree.
 */
using System.Collections.Generic;
using LorreTec.XBRLClassLibrary.data;

namespace LorreTec.XBRLClassLibrary
{
    /// <summary>
    /// 会計ツリー表に載せる情報を持つクラス
    /// </summary>
    public class FinanceTree
    {
        public string name = "";
        public string elementID = "";
        public string preferredLabel = "";
        public Taxonomy firstFinanceData;
        public Taxonomy secondFinanceData;
        public Taxonomy thirdFinanceData;
        public SortedDictionary<float, FinanceTree> childFinanceTree = new SortedDictionary<float, FinanceTree>();

        /// <summary>
        /// Columns are numbered 1 to 3. Any other i leaves column null, so the answer comes from
        /// the children alone, and a leaf then gives false.
        /// </summary>
        public bool CheckClumn(int i)
        {
            bool ret = false;
            Taxonomy column = null;

            switch (i)
            {
                case 1:
                    column = firstFinanceData;
                    break;
                case 2:
                    column = secondFinanceData;
                    break;
                case 3:
                    column = thirdFinanceData;
                    break;
            }

            if (column != null)
            {
                ret = true;
            }
            else
            {
                foreach (FinanceTree child in this.childFinanceTree.Values)
                {
                    ret = child.CheckClumn(i);
                    if (ret)
                    {
                        break;
                    }
                }
            }
            return ret;
        }
    }
}

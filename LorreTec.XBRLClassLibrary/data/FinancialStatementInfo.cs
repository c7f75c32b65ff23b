/*
 * Holds report settings read out of a FinanceTree: the label role and, for each of three columns,
 * a presentation role, calculation roles and context IDs. setInfo looks only at the tree's direct
 * children, and the values stay empty until it is called. Xbrl.GetFinanceReport and GetContexts
 * then read them.
 */
using System;


namespace LorreTec.XBRLClassLibrary.data
{
    public class FinancialStatementInfo
    {

        #region プロパティ

        private string _extendedLinkRoleLabel = "";
        public string ExtendedLinkRoleLabel
        {
            get
            {
                return _extendedLinkRoleLabel;
            }
        }

        private XBRLColumn _firstColumn = new XBRLColumn();
        public XBRLColumn FirstColumn
        {
            get
            {
                return _firstColumn;
            }
        }

        private XBRLColumn _secondColumn = new XBRLColumn();
        public XBRLColumn SecondColumn
        {
            get
            {
                return _secondColumn;
            }
        }

        private XBRLColumn _thirdColumn = new XBRLColumn();
        public XBRLColumn ThirdColumn
        {
            get
            {
                return _thirdColumn;
            }
        }

        #endregion

        public void setInfo(FinanceTree financeTree)
        {

            foreach (FinanceTree childFinanceTree in financeTree.childFinanceTree.Values)
            {
                string elementID = childFinanceTree.elementID;
                // Children are matched by a substring of their element ID, tested in this order
                // with the first match taken. The value is read from firstFinanceData, which must
                // be non-null for any child that matches.
                if (elementID.IndexOf("ExtendedLinkRoleLabel") != -1)
                {
                    _extendedLinkRoleLabel = childFinanceTree.firstFinanceData.Values;
                }
                else if (elementID.IndexOf("FirstColumn") != -1)
                {
                    FirstColumn.setColumn(childFinanceTree);
                }
                else if (elementID.IndexOf("SecondColumn") != -1)
                {
                    SecondColumn.setColumn(childFinanceTree);
                }
                else if (elementID.IndexOf("ThirdColumn") != -1)
                {
                    ThirdColumn.setColumn(childFinanceTree);
                }
            }
        }
    }
}

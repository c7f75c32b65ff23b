/*
 * Holds one report column's settings: the presentation role, any calculation roles, and up to
 * three context IDs for the start, span and end of the period. setColumn fills them from a column
 * node's children. Xbrl.getColumnData and GetContexts then turn the IDs into contexts, and IDs
 * left empty resolve to null.
 */
using System;
using System.Collections.Generic;


namespace LorreTec.XBRLClassLibrary.data
{
    public class XBRLColumn
    {

        private string _extendedLinkRolePresentation = "";
        public string ExtendedLinkRolePresentation
        {
            get
            {
                return _extendedLinkRolePresentation;
            }
        }

        private List<string> _extendedLinkRoleCalculations = new List<string>();
        public List<string> ExtendedLinkRoleCalculations
        {
            get
            {
                return _extendedLinkRoleCalculations;
            }
        }

        private string _contextIDBeginningOfPeriod = "";
        public string ContextIDBeginningOfPeriod
        {
            get
            {
                return _contextIDBeginningOfPeriod;
            }
        }

        private string _contextIDPeriod = "";
        public string ContextIDPeriod
        {
            get
            {
                return _contextIDPeriod;
            }
        }

        private string _contextIDEndOfPeriod = "";
        public string ContextIDEndOfPeriod
        {
            get
            {
                return _contextIDEndOfPeriod;
            }
        }

        public void setColumn(FinanceTree financeTree) 
        {

            foreach(FinanceTree childFinanceTree in financeTree.childFinanceTree.Values)
            {
                string elementID = childFinanceTree.elementID;
                // Children are matched by a substring of their element ID, with only the first
                // matching test applied. Each value is read from firstFinanceData, which must be
                // non-null for any child that matches.
                if (elementID.IndexOf("ExtendedLinkRolePresentation") != -1)
                {
                    _extendedLinkRolePresentation = childFinanceTree.firstFinanceData.Values;
                }
                else if (elementID.IndexOf("ExtendedLinkRole") != -1 && elementID.IndexOf("Calculation") != -1)
                {
                    // Calculation roles are appended, so every matching child adds one and a
                    // second setColumn call adds them again. The single-valued fields are instead
                    // overwritten by the last matching child.
                    _extendedLinkRoleCalculations.Add(childFinanceTree.firstFinanceData.Values);
                }
                else if (elementID.IndexOf("ContextIDBeginning") != -1)
                {
                    _contextIDBeginningOfPeriod = childFinanceTree.firstFinanceData.Values;
                }
                else if (elementID.IndexOf("ContextIDPeriod") != -1)
                {
                    _contextIDPeriod = childFinanceTree.firstFinanceData.Values;
                }
                else if (elementID.IndexOf("ContextIDEnd") != -1)
                {
                    _contextIDEndOfPeriod = childFinanceTree.firstFinanceData.Values;
                }
            }
        }

    }
}

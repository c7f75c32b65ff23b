/*
 * Plain data holder for one context: identifier, start and end dates, instant, a non-consolidated
 * marker and a name, all kept as strings that start empty, plus a string-keyed dictionary of
 * Taxonomy values.
 */
using System.Collections.Generic;

namespace LorreTec.XBRLClassLibrary.data
{
    public class Context
    {
        //基本情報
        private string _identifier = "";
        private string _startDate = "";
        private string _endDate = "";
        private string _instant = "";
        private string _nonConsolidated = "";

        /// <summary>
        /// The dictionary starts empty, but the FinanceData setter below accepts any replacement,
        /// null included, so readers cannot assume it is non-null after a set.
        /// </summary>
        private Dictionary<string, Taxonomy> _financeData = new Dictionary<string, Taxonomy>();
        private string _name = "";

        //属性
        public string Identifier
        {
            get { return _identifier; }
            set { _identifier = value; }
        }
        public string StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        public string EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }
        public string Instant
        {
            get { return _instant; }
            set { _instant = value; }
        }
        public string NonConsolidated
        {
            get { return _nonConsolidated; }
            set { _nonConsolidated = value; }
        }
        public Dictionary<string, Taxonomy> FinanceData
        {
            get { return _financeData; }
            set { _financeData = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}

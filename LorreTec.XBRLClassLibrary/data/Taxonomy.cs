/*
 * Holds one reported fact: its element name, namespace, decimals, unit and context references, and
 * its text value. NumericalValue scales that text by the decimals attribute.
 */
using System;
using System.Globalization;


namespace LorreTec.XBRLClassLibrary.data
{
    public class Taxonomy
    {

        private string _nameSpace;
        public string NameSpace
        {
            get
            {
                return _nameSpace;
            }
            set
            {
                _nameSpace = value;
            }
        }

        /// <summary>
        /// Element local name. It is the same name under which a context's FinanceData stores this
        /// fact.
        /// </summary>
        private string _name = "";
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        private string _decimals = "";
        public string Decimals
        {
            get
            {
                return _decimals;
            }
            set
            {
                _decimals = value;
            }
        }


        private string _unitRef = "";
        public string UnitRef
        {
            get
            {
                return _unitRef;
            }
            set
            {
                _unitRef = value;
            }
        }


        /// <summary>
        /// 文字型財務データ
        /// </summary>
        private string _value = "";
        /// <summary>
        /// Text content of the fact as read, including any thousands separators. NumericalValue
        /// parses it.
        /// </summary>
        public string Values
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        private string _contextRef = "";
        public string ContextRef
        {
            get
            {
                return _contextRef;
            }
            set
            {
                _contextRef = value;
            }
        }

        /// <summary>
        /// 数値型財務データ
        /// </summary>
        public double NumericalValue
        {
            get
            {
                // Both strings are parsed with TryParse, which leaves 0 on failure. An unparsable
                // Values gives 0, and an empty or unparsable Decimals gives a factor of 1.
                // Example: Values "1,234,000" with Decimals "-3" parses to 1234000 times 10^-3,
                // giving 1234; with Decimals "2" it gives 123400000.
                double numericalValue = 0;
                double zeroCount;
                // XBRL writes decimals with ".", whatever the machine's culture.
                double.TryParse(this.Decimals, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out zeroCount);
                double values;
                double.TryParse(this.Values, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out values);

                numericalValue = values * Math.Pow(10, zeroCount);

                return numericalValue;
            }
        }
    }
}

/*
 * Base for extended links. It keeps locators keyed by their xlink label and maps a label to the
 * element id that follows '#' in the locator's href. Subclasses fill Locators and their own arc
 * index through Add.
 */
using System;
using System.Collections.Generic;

namespace LorreTec.XBRLClassLibrary.data
{
    public abstract class ExtendedLink
    {
        private Dictionary<string, Locator> _locators = new Dictionary<string, Locator>();
        /// <summary>
        /// プロパティ
        /// </summary>
        public Dictionary<string, Locator> Locators { get { return _locators; } set { _locators = value; } }

        /// <summary>
        /// ラベルから要素名を取得する
        /// </summary>
        /// <param name="label">ラベル</param>
        /// <returns>要素名</returns>
        protected String getElementName(string label)
        {
            // An unknown label, or an href without exactly one '#', gives an empty element name
            // instead of throwing.
            string elementName = "";
            if (Locators.ContainsKey(label))
            {
                Locator locator = Locators[label];
                elementName = locator.Id;
            }
            return elementName;
        }

        /// <summary>
        /// 全情報取得メソッド
        /// </summary>
        /// <param name="xLink">拡張リンク</param>
        public abstract void Add(XLink xLink);
    }
}

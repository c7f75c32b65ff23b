/*
 * Collects label resources from XLink data and indexes them by element id, label type and
 * language, then writes the chosen label text into a FinanceTree. Add can be called with several
 * XLinks, and locators and labels accumulate across calls. getLabelWithFinanceTree walks the tree
 * recursively, picking each node's label type from the role in its preferredLabel.
 */
using System;
using System.Collections.Generic;
using LorreTec.CommonClassLibrary;

namespace LorreTec.XBRLClassLibrary.data
{
    public class LabelExtendedLink : ExtendedLink
    {
        /// <summary>
        /// Three-level index: element id, then label type, then language, leading to the one
        /// Resource kept for that combination.
        /// </summary>
        private Dictionary<string, Dictionary<LabelType, Dictionary<LanguageType, Resource>>> _arcs = new Dictionary<string, Dictionary<LabelType, Dictionary<LanguageType, Resource>>>();
        private Dictionary<string, Dictionary<LabelType, Dictionary<LanguageType, Resource>>> _resources = new Dictionary<string, Dictionary<LabelType, Dictionary<LanguageType, Resource>>>();

        /// <summary>
        /// プロパティ
        /// </summary>
        public Dictionary<string, Dictionary<LabelType, Dictionary<LanguageType, Resource>>> Arcs { get { return _arcs; } set { _arcs = value; } }
        public Dictionary<string, Dictionary<LabelType, Dictionary<LanguageType, Resource>>> Resources { get { return _resources; } set { _resources = value; } }

        public override void Add(XLink xLink)
        {
            setArcs(xLink);
        }

        /// <summary>
        /// arcを設定する
        /// </summary>
        /// <param name="xLink">拡張リンク</param>
        private void setArcs(XLink xLink)
        {
            //Locator
            setLocators(xLink.locators);

            //Arc
            Dictionary<string, List<Arc>> arcs = xLink.arcs;
            Dictionary<string, List<Resource>> resources = xLink.resources;
            // Each key is a locator label that is local to its link. It is resolved to an element
            // id, so labels from several XLinks merge under the same element. The locators are
            // registered first so that these labels resolve.
            foreach (string from in arcs.Keys)
            {
                Dictionary<LabelType, Dictionary<LanguageType, Resource>> resourceDic = null;
                //fromの要素名を取得
                string elementName = getElementName(from);
                if (Arcs.ContainsKey(elementName))
                {
                    resourceDic = Arcs[elementName];
                }
                else
                {
                    resourceDic = new Dictionary<LabelType, Dictionary<LanguageType, Resource>>();
                    Arcs.Add(elementName, resourceDic);
                }

                List<Arc> arcList = arcs[from];
                foreach (Arc arc in arcList)
                {
                    string to = arc.to;
                    // A prohibited arc links no label.
                    if (resources.ContainsKey(to) && arc.use != UseType.prohibited)
                    {
                        foreach (Resource resource in resources[to])
                        {
                            // If an entry already exists for this type and language, it is removed
                            // only when the new role URI is longer. For example, a role of 40
                            // characters displaces a stored one of 35.
                            if (resourceDic.ContainsKey(resource.LabelType) && resourceDic[resource.LabelType].ContainsKey(resource.lang))
                            {
                                //roleが標準ラベルに該当するものを使用する
                                if (resource.role.Length > resourceDic[resource.LabelType][resource.lang].role.Length)
                                {
                                    resourceDic[resource.LabelType].Remove(resource.lang);
                                }
                            }
                            CollectionsCommon.DictionaryAddToDictionary(ref resourceDic, resource.LabelType, resource.lang, resource);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// locatorを登録する
        /// </summary>
        /// <param name="locators">locatorDictionary</param>
        private void setLocators(Dictionary<string, List<Locator>> locators)
        {
            // Only the first locator seen for each label is kept, both within one list and across
            // earlier Add calls.
            foreach (string label in locators.Keys)
            {
                List<Locator> locatorList = locators[label];
                foreach (Locator locator in locatorList)
                {
                    if (!Locators.ContainsKey(label))
                    {
                        Locators.Add(label, locator);
                    }
                }
            }
        }

        /// <summary>
        /// 指定した画面に応じたラベルを返すメソッド
        /// </summary>
        /// <param name="financeTree">画面</param>
        /// <param name="labelType">画面に比する会計ラベルの定義</param>
        /// <param name="languageType">言語定義</param>
        /// <returns>ラベル</returns>
        public string getLabel(FinanceTree financeTree, LabelType labelType, LanguageType languageType)
        {
            // Returns the label for an explicitly given type and language, or an empty string when
            // any level of the index lacks the key. The node's preferredLabel is not consulted
            // here.
            string label = "";
            string elementName = financeTree.elementID;
            if (Arcs.ContainsKey(elementName) && Arcs[elementName].ContainsKey(labelType) && Arcs[elementName][labelType].ContainsKey(languageType))
            {
                Resource resource = Arcs[elementName][labelType][languageType];
                label = resource.name;
            }
            return label;
        }

        /// <summary>
        /// financeTreeにラベルをセットする
        /// </summary>
        /// <param name="financeTree">表紙</param>
        /// <param name="languageType">言語</param>
        public void getLabelWithFinanceTree(ref FinanceTree financeTree, LanguageType languageType)
        {
            string elementName = financeTree.elementID;
            string preferredLabel = financeTree.preferredLabel;
            // The label type is the last path segment of preferredLabel. For example,
            // '.../role/totalLabel' gives 合計ラベル, and an unrecognised segment maps to none, which
            // falls back to the standard label.
            string[] preferredLabelArray = preferredLabel.Split('/');
            string labelName = preferredLabelArray[preferredLabelArray.Length - 1];
            LabelType labelType = Resource.GetLabelType(labelName);
            if (labelType == LabelType.none)
            {
                labelType = LabelType.標準ラベル;
            }

            // When no label matches, name keeps whatever value it already had.
            if (Arcs.ContainsKey(elementName) && Arcs[elementName].ContainsKey(labelType) && Arcs[elementName][labelType].ContainsKey(languageType))
            {
                Resource resource = Arcs[elementName][labelType][languageType];
                financeTree.name = resource.name;
            }

            //financeTreeのchildにもラベルを当分
            foreach (float order in financeTree.childFinanceTree.Keys)
            {
                FinanceTree childFinanceTree = financeTree.childFinanceTree[order];
                getLabelWithFinanceTree(ref childFinanceTree, languageType);
            }
        }
    }
}

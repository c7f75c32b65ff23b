/*
 * Turns presentation arcs into a FinanceTree. Add merges each XLink's locators and arcs, grouping
 * the arcs by parent element id into a SortedDictionary keyed by order, so one instance can gather
 * arcs from several files. getFinanceTree then takes as root the first parent that is no one's
 * child and builds the children recursively in ascending order. Node names stay empty until
 * LabelExtendedLink.getLabelWithFinanceTree fills them from each node's preferredLabel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorreTec.XBRLClassLibrary.data
{
    //data/linkbase/presentationLinkbase/extendedLink
    public class PresentationExtendedLink : ExtendedLink
    {
        /// <summary>
        /// Maps a parent element id to its child arcs keyed by order. setArcs keeps each float key
        /// unique per parent.
        /// </summary>
        private Dictionary<string, SortedDictionary<float, Arc>> _arcs = new Dictionary<string, SortedDictionary<float, Arc>>();
        /// <summary>
        /// プロパティ
        /// </summary>
        public Dictionary<string, SortedDictionary<float, Arc>> Arcs { get { return _arcs; } set { _arcs = value; } }

        /// <summary>
        /// 関連する表紙を作成する
        /// </summary>
        /// <returns>表紙</returns>
        public FinanceTree getFinanceTree()
        {
            // An empty Arcs gives an empty root id and a root with no children.
            string rootElement = getRootElement();

            FinanceTree financeTree = new FinanceTree();
            financeTree.elementID = rootElement;

            createFinanceData(ref financeTree, rootElement);
            return financeTree;
        }

        /// <summary>
        /// 表紙作成処理
        /// </summary>
        /// <param name="financeTree">表紙</param>
        /// <param name="element">要素</param>
        private void createFinanceData(ref FinanceTree financeTree, string element)
        {
            // Elements with no outgoing arcs become leaves. Because there is no visited check, the
            // arcs must form no cycle, or the recursion never ends.
            if (Arcs.ContainsKey(element))
            {
                SortedDictionary<float, Arc> arcDic = Arcs[element];
                foreach (float order in arcDic.Keys)
                {
                    Arc arc = arcDic[order];
                    // A prohibited arc cancels the relationship it stands for, so it adds no child.
                    if (arc.use == UseType.prohibited)
                    {
                        continue;
                    }
                    string elementName = getElementName(arc.to);

                    FinanceTree childFinanceTree = new FinanceTree();
                    childFinanceTree.elementID = elementName;
                    createFinanceData(ref childFinanceTree, elementName);
                    // preferredLabel belongs to the arc into this child, so it is set on the child
                    // node rather than the parent.
                    childFinanceTree.preferredLabel = arc.preferredLabel;

                    // The add cannot collide, because order is already a unique key of arcDic.
                    financeTree.childFinanceTree.Add(order, childFinanceTree);
                }
            }
        }

        /// <summary>
        /// 全情報取得メソッド
        /// </summary>
        /// <param name="xLink">拡張リンク</param>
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
            // Arc keys are locator labels local to one link, so each one is turned into an element
            // id before grouping. This lets parents from several files share one entry.
            foreach (string from in arcs.Keys)
            {
                SortedDictionary<float, Arc> orderArcsDic = null;
                //fromの要素名を取得
                string elementName = getElementName(from);
                if (Arcs.ContainsKey(elementName))
                {
                    orderArcsDic = Arcs[elementName];
                }
                else
                {
                    orderArcsDic = new SortedDictionary<float, Arc>();
                    Arcs.Add(elementName, orderArcsDic);
                }

                List<Arc> arcList = arcs[from];
                foreach (Arc arc in arcList)
                {
                    float order = arc.order;
                    // Order is the unique key under a parent: an arc to another child with the
                    // same order takes the next free key, so both children stay in the order read.
                    while (orderArcsDic.ContainsKey(order) && getElementName(orderArcsDic[order].to) != getElementName(arc.to))
                    {
                        // The float's bits are read as an int and incremented, which gives the
                        // next larger representable float for a positive order. For example, 1.0
                        // becomes about 1.00000012, which sorts right after the first child and
                        // before 2.0. The loop repeats while further collisions occur.
                        order = BitConverter.ToSingle(BitConverter.GetBytes(BitConverter.ToInt32(BitConverter.GetBytes(order), 0) + 1), 0);
                    }
                    // Two arcs to the same child collide, and the later one replaces the stored one
                    // only with strictly higher priority, so equal priority keeps the first.
                    if (orderArcsDic.ContainsKey(order))
                    {
                        //タグがかぶっていた場合、priorityの高い方を優先する
                        Arc nowArc = orderArcsDic[order];
                        // For example, a later arc to the same child with priority 1 replaces a
                        // stored one with priority 0.
                        if (arc.priority > nowArc.priority)
                        {
                            orderArcsDic.Remove(order);
                            orderArcsDic.Add(order, arc);
                        }
                    }
                    else
                    {
                        orderArcsDic.Add(order, arc);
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
            // Only the first locator seen for each label is kept, including across earlier Add
            // calls.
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
        /// RootElementを返すメソッド
        /// </summary>
        /// <returns>RootElement</returns>
        private String getRootElement()
        {
            // Collects every parent id and every child id, removes the parents that also appear as
            // children, and returns the first one left in Arcs key order. For example, arcs A→B
            // and B→C leave only A. If every parent is also a child, the result is empty.
            string rootElementName = "";
            List<String> fromElementList = new List<string>();
            List<String> toElementList = new List<string>();

            foreach (string from in Arcs.Keys)
            {
                SortedDictionary<float, Arc> orderArcDic = Arcs[from];
                fromElementList.Add(from);
                foreach (float order in orderArcDic.Keys)
                {
                    Arc arc = orderArcDic[order];
                    string toElementName = getElementName(arc.to);
                    toElementList.Add(toElementName);
                }
            }

            foreach (string element in toElementList)
            {
                if (fromElementList.Contains(element))
                {
                    fromElementList.Remove(element);
                }
            }
            if (fromElementList.Count > 0)
            {
                rootElementName = fromElementList[0];
            }
            return rootElementName;
        }
    }
}

/*
 * Holds one element's name, id, item type, balance, period type and abstract flag. Enums start at
 * none, strings at empty and the flag at false, so an element never filled in reads as none or
 * empty rather than null.
 */
namespace LorreTec.XBRLClassLibrary.data
{
    public class Element
    {
        private string _name = "";
        private string _id = "";
        private ItemType _itemType = ItemType.none;
        private Balance _balance = Balance.none;
        private PeriodType _periodType = PeriodType.none;
        private bool _abstractFlg = false;

        //プロパティ
        public string Name { get { return _name; } set { _name = value; } }
        public string Id { get { return _id; } set { _id = value; } }
        public ItemType ItemType { get { return _itemType; } set { _itemType = value; } }
        public Balance Balance { get { return _balance; } set { _balance = value; } }
        public PeriodType PeriodType { get { return _periodType; } set { _periodType = value; } }
        public bool AbstractFlg { get { return _abstractFlg; } set { _abstractFlg = value; } }
    }
}

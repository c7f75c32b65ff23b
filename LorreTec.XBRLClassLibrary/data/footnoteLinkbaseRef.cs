/*
 * LinkBase subclass whose Add ignores its XmlInfo, leaving ExtendedLinks unchanged.
 */
namespace LorreTec.XBRLClassLibrary.data
{
    public class footnoteLinkbaseRef : LinkBase
    {
        public override void Add(XmlInfo xmlInfo)
        {
        }

    }
}

/*
 * LinkBase subclass whose Add ignores its XmlInfo, leaving ExtendedLinks unchanged.
 */
namespace LorreTec.XBRLClassLibrary.data
{
    public class definitionLinkbaseRef : LinkBase
    {
        public override void Add(XmlInfo xmlInfo)
        {
        }

    }
}

/*
 * Declares XmlOps, an empty class whose constructor does nothing.
 */
namespace Wizard.Utility
{
    class XmlOps
    {
        public XmlOps()
        {
        }
    }
}

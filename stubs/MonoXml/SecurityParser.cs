// Stand-in for Mono.Xml.SecurityParser (Unity's mscorlib): reads XML text with System.Xml into a SecurityElement tree.
using System.Security;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        SecurityElement root;

        public void LoadXml(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            root = ToElement(doc.DocumentElement);
        }

        public SecurityElement ToXml()
        {
            return root;
        }

        static SecurityElement ToElement(XmlElement e)
        {
            var se = new SecurityElement(e.Name);
            foreach (XmlAttribute a in e.Attributes)
            {
                se.AddAttribute(a.Name, SecurityElement.Escape(a.Value));
            }
            foreach (XmlNode n in e.ChildNodes)
            {
                if (n is XmlElement)
                    se.AddChild(ToElement((XmlElement)n));
                else if (n is XmlText || n is XmlCDataSection)
                    se.Text = SecurityElement.Escape(n.Value);
            }
            return se;
        }
    }
}

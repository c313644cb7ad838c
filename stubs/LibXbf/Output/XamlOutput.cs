// Stands in for LibXbf's XAML output (no registry serves it): turns an XbfFile's nodes into XAML.
using System.Collections.Generic;
using System.Xml.Linq;

namespace LibXbf.Output {
    // Objects become elements named from their types. A property holding only text becomes an
    // attribute (Owner.Name unless the object's own type declares it), else a property element
    // <Owner.Name>. Namespace nodes become xmlns declarations on the next object.
    public class XamlOutput {
        public XDocument GetOutput(XbfFile xbf) {
            var doc = new XDocument();
            var open = new Stack<XElement>(); // objects and property elements, innermost on top
            var xmlns = new List<XAttribute>();
            foreach (var node in xbf.Nodes) {
                switch (node.Type) {
                    case NodeType.Namespace:
                        xmlns.Add(new XAttribute(node.Text == "" ? (XName)"xmlns" : XNamespace.Xmlns + node.Text,
                                                 xbf.Strings[xbf.XmlnsDefinitions[node.Id][0]]));
                        break;
                    case NodeType.StartObject: {
                        var element = new XElement(TypeName(xbf, node.Id), xmlns);
                        xmlns.Clear();
                        if (open.Count == 0) doc.Add(element); else open.Peek().Add(element);
                        open.Push(element);
                        break;
                    }
                    case NodeType.EndObject: open.Pop(); break;
                    case NodeType.StartProperty: {
                        var property = xbf.Properties[node.Id];
                        var owner = TypeName(xbf, property[0]);
                        open.Push(new XElement(owner.Namespace + (owner.LocalName + "." + xbf.Strings[property[1]])));
                        break;
                    }
                    case NodeType.EndProperty: {
                        var property = open.Pop();
                        var element = open.Peek();
                        if (property.HasElements) element.Add(property);
                        else element.SetAttributeValue(AttributeName(property.Name, element.Name), property.Value);
                        break;
                    }
                    default: open.Peek().Add(node.Text); break; // Text and Value
                }
            }
            return doc;
        }

        static XName TypeName(XbfFile xbf, uint type) {
            var entry = xbf.Types[type];
            return XNamespace.Get(xbf.Strings[xbf.XmlnsDefinitions[entry[0]][0]]) + xbf.Strings[entry[1]];
        }

        static XName AttributeName(XName property, XName element) {
            string name = property.LocalName;
            int dot = name.LastIndexOf('.');
            bool own = property.Namespace == element.Namespace && name.Substring(0, dot) == element.LocalName;
            return own ? name.Substring(dot + 1) : name;
        }
    }
}

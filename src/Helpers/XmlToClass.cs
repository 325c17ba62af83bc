using System.ComponentModel;
using System.Reflection;
using System.Xml;

namespace OblaVik.Helpers
{
    public static class XmlToClass
    {
        /// <summary>
        /// Builds a T from the node: each attribute and child element sets the writable property of
        /// the same name (any case), converted from its text. Properties whose type cannot be read
        /// from text, such as lists, are left unset.
        /// </summary>
        public static T ConvertXmlToClass<T>(XmlNode node) where T : new()
        {
            T obj = new T();

            if (node.Attributes != null)
            {
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    setProperty(obj, attribute.Name, attribute.Value);
                }
            }

            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    setProperty(obj, child.Name, child.InnerText);
                }
            }

            return obj;
        }

        private static void setProperty(object obj, string name, string text)
        {
            PropertyInfo property = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property == null || !property.CanWrite)
            {
                return;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(property.PropertyType);
            if (converter.CanConvertFrom(typeof(string)))
            {
                property.SetValue(obj, converter.ConvertFromInvariantString(text.Trim()));
            }
        }
    }
}

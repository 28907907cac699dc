using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Ink;


namespace SerializableList {
    /// <summary>
    /// The de-serialization class which is the core functionality
    /// to perform loading strokes from an XML file-stream.
    /// </summary>
    public class GenericListDeSerializer<T> {
        #region Attributes
        /// <summary>
        /// This cache is static, so it is shared by every instance that has the same T and keyed by
        /// type name. Building an XmlSerializer is costly, so each one is made only once. The
        /// Dictionary is not locked.
        /// </summary>
        static Dictionary<String, XmlSerializer> serializers = new Dictionary<String, XmlSerializer>();
        #endregion
        #region Constructor
        public GenericListDeSerializer() {
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Deserializes a list of serialized objects from the specified element of XML stream.
        /// </summary>
        public void Deserialize(XmlReader inputStream, List<T> interfaceList) {
            // The depth of the container element marks where the loop stops. Any child is deeper,
            // and reading the container's end tag brings the depth back to this value.
            int depth = inputStream.Depth;
            // A self-closing container has no end tag, so reading past it would step outside the
            // list. The list is left unchanged.
            if (inputStream.IsEmptyElement) return; // no strokes loaded, empty list
            // move to next element in the XML stream
            // the whole first element, i.e. the root element is skipped
            inputStream.Read();
            while (inputStream.Depth > depth) {
                // read the type of the instance to create from the AssemblyQualifiedName
                String typeName = inputStream.Name;
                // An AssemblyQualifiedName attribute takes precedence. Without it, the list type's
                // qualified name is reused with the element name swapped in. This finds only types
                // in the same assembly whose simple name equals the element name.
                if (inputStream.GetAttribute("AssemblyQualifiedName") != null) {
                    typeName = inputStream.GetAttribute("AssemblyQualifiedName");
                } else {
                    // for backward compatibility
                    // also for some possibly saved strokeslists files from OaD!
                    typeName = interfaceList.GetType().AssemblyQualifiedName
                        .Replace(interfaceList.GetType().Name + ",", inputStream.Name + ",");
                }
                XmlSerializer serializer = this.GetSerializerByTypeName(typeName);
                // This cast fails if the deserialized object is not a T, even though the
                // serializer lookup only rejects types it can resolve.
                interfaceList.Add((T)serializer.Deserialize(inputStream));
                // ugly hack hack: basically, if the object deserialize does not advance
                // to the first "next element after the end element", advance the "cursor" explicitly...
                if (inputStream.NodeType == XmlNodeType.EndElement)
                    inputStream.Read();
            }
        }

        private XmlSerializer GetSerializerByTypeName(String typeName) {
            XmlSerializer xmlSerializer = null;
            if (serializers.ContainsKey(typeName)) {
                xmlSerializer = serializers[typeName];
            }
            if (xmlSerializer == null) {
                Type type = Type.GetType(typeName);
                // A type that can't be resolved gives null here. It gets past this check and then
                // reaches the XmlSerializer constructor.
                if (type != null && !typeof(T).IsAssignableFrom(type))
                    throw new InvalidCastException(String.Format("Type {0} is not assignable to {1}.", typeName, typeof(T).FullName));
                xmlSerializer = new XmlSerializer(type);
                // This caches under the raw type name, so two spellings of the same type get
                // separate serializers.
                serializers.Add(typeName, xmlSerializer);
            }
            return xmlSerializer;
        }

        #endregion
    }

}

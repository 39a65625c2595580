// Stands in for Microsoft.Practices.Unity.Configuration, Unity's XML configuration section, which is
// not served for Unity 5. It reads the section's <alias> (or <typeAlias>) and <container> elements
// and each container's <register> (or older <type>) elements with their type, mapTo and name
// attributes, and Configure registers those mappings in a Unity 5 container.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Unity;

namespace Microsoft.Practices.Unity.Configuration
{
    public class UnityConfigurationSection : ConfigurationSection
    {
        public ContainerElementCollection Containers { get; } = new ContainerElementCollection();

        protected override void DeserializeSection(XmlReader reader)
        {
            var section = XElement.Load(reader);
            var aliases = Elements(section, "alias", "typeAlias").ToDictionary(alias => (string)alias.Attribute("alias"), alias => (string)alias.Attribute("type"));

            foreach (var container in Elements(section, "container"))
            {
                Containers.Add(new ContainerElement((string)container.Attribute("name") ?? string.Empty, Elements(container, "register", "type").ToList(), aliases));
            }
        }

        // Unity's schema namespace may or may not be given, so elements are matched by local name.
        private static IEnumerable<XElement> Elements(XElement parent, params string[] localNames)
        {
            return parent.Descendants().Where(element => localNames.Contains(element.Name.LocalName));
        }
    }

    public class ContainerElementCollection : List<ContainerElement>
    {
        /// <summary>
        /// The container without a name; null when the section has none.
        /// </summary>
        public ContainerElement Default
        {
            get { return this.FirstOrDefault(container => container.Name == string.Empty); }
        }
    }

    public class ContainerElement
    {
        private readonly List<XElement> _registrations;
        private readonly Dictionary<string, string> _aliases;

        public ContainerElement(string name, List<XElement> registrations, Dictionary<string, string> aliases)
        {
            Name = name;
            _registrations = registrations;
            _aliases = aliases;
        }

        public string Name { get; private set; }

        /// <summary>
        /// A type or alias that cannot be resolved throws, as in Unity.
        /// </summary>
        public void Configure(IUnityContainer container)
        {
            foreach (var registration in _registrations)
            {
                var fromType = ResolveType((string)registration.Attribute("type"));
                var mapTo = (string)registration.Attribute("mapTo");
                container.RegisterType(fromType, mapTo == null ? fromType : ResolveType(mapTo), (string)registration.Attribute("name"));
            }
        }

        private Type ResolveType(string typeName)
        {
            string aliasedType;
            return Type.GetType(_aliases.TryGetValue(typeName, out aliasedType) ? aliasedType : typeName, true);
        }
    }
}

// Stand-in for the platform's configuration (namespaces Welririx.Core.ConfigurationNew and
// Welririx.Core.ConfigurationNew.Derived.ResourceUsage): the "ResourceUsage" section of Web.config, the
// cost types of a group inspection with their access ids.
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml;

namespace Welririx.Core.ConfigurationNew.Derived.ResourceUsage
{
    public static class ConfigContext
    {
        public static object GetConfig(string name)
        {
            return ConfigurationManager.GetSection(name);
        }
    }

    /// <summary>Reads &lt;ResourceUsage&gt;&lt;groupInspection&gt;&lt;item id name accessId /&gt;...</summary>
    public class ResourceUsageSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            XmlNode group = section.SelectSingleNode("groupInspection");
            List<ItemConfigElement> items = group == null ? new List<ItemConfigElement>()
                : group.SelectNodes("item").Cast<XmlElement>().Select(e => new ItemConfigElement(e.GetAttribute("name"), e.GetAttribute("id"), int.Parse(e.GetAttribute("accessId")))).ToList();
            return new ResourceUsageConfig(new ResourceUsageConfigData(group == null ? null : new SectionConfigElement(new MenuConfigElement(items))));
        }
    }

    public class ResourceUsageConfig
    {
        internal ResourceUsageConfig(ResourceUsageConfigData config)
        {
            Config = config;
        }

        public ResourceUsageConfigData Config { get; private set; }
    }

    public class ResourceUsageConfigData
    {
        private readonly SectionConfigElement groupInspection;

        internal ResourceUsageConfigData(SectionConfigElement groupInspection)
        {
            this.groupInspection = groupInspection;
        }

        public SectionConfigElement GetSectionGroupInspection()
        {
            return groupInspection;
        }
    }

    public class SectionConfigElement
    {
        internal SectionConfigElement(MenuConfigElement menu)
        {
            Menu = menu;
        }

        public MenuConfigElement Menu { get; private set; }
    }

    public class MenuConfigElement
    {
        internal MenuConfigElement(IEnumerable items)
        {
            Items = items;
        }

        public IEnumerable Items { get; private set; }
    }

    public class ItemConfigElement
    {
        internal ItemConfigElement(string name, string id, int accessId)
        {
            Name = name;
            Id = id;
            AccessId = accessId;
        }

        public string Name { get; private set; }
        public string Id { get; private set; }
        public int AccessId { get; private set; }
    }
}

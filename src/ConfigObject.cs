/*
 * A configuration node that owns named child objects and named properties, held in two
 * dictionaries keyed by each item's Name.
 */
using System;
using System.Collections.Generic;

namespace EmuLaunch
{
	public class ConfigObject : ConfigNode
	{
		Dictionary<String, ConfigObject> theObjects = new Dictionary<string, ConfigObject>();
		Dictionary<String, ConfigProperty> theProperties = new Dictionary<string, ConfigProperty>();

		public Dictionary<String, ConfigObject> Objects { get { return theObjects; } }
		public Dictionary<String, ConfigProperty> Properties { get { return theProperties; } }	

		public ConfigObject(String type, String name)
			:
			base(type, name)
		{
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException on a duplicate Name, so each child name must be
		/// unique within this object. AddProperty follows the same rule.
		/// </summary>
		public void AddObject(ConfigObject x)
		{
			theObjects.Add(x.Name, x);
		}

		public void AddProperty(ConfigProperty x)
		{
			theProperties.Add(x.Name, x);
		}

		public ConfigProperty GetProperty(String name)
		{
			if(Properties.ContainsKey(name))
			{
				return Properties[name];
			}
			return null;
		}

		public ConfigObject GetObject(String name)
		{
			if(Objects.ContainsKey(name))
			{
				return Objects[name];
			}
			return null;
		}
	}
}

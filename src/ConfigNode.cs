/*
 * Pairs a type string with a name, both empty unless the constructor sets them.
 */
namespace EmuLaunch
{
  public class ConfigNode
  {
    public string Name = "";
    public string Type = "";


    public ConfigNode(string type,string name)
    {
      Type = type;
      Name = name;
    }
  }
}

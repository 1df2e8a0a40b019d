namespace EmuLaunch
{
  /// <summary>
  /// A named value of a ConfigObject; theKind keeps the literal form it was read in or is
  /// written in.
  /// </summary>
  public class ConfigProperty : ConfigNode
  {
    public enum Kind { Id, Dec, Hex, Oct, SString, DString, YesNo }

    public object Value;
    public Kind theKind = Kind.Id;

    public ConfigProperty(string type, string name)
      : base(type, name)
    {
    }

    public ConfigProperty(string type, string name, object value, Kind kind)
      : base(type, name)
    {
      Value = value;
      theKind = kind;
    }
  }
}

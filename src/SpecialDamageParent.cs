/// <summary>
/// DamageParent that also holds the Special whose specialName subclasses report.
/// </summary>
public class SpecialDamageParent : DamageParent
{
  public Special special;
}

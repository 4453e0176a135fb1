/// <summary>
/// List every part of the zombie body.
/// Used mainly by the upgrader.
/// </summary>
public enum Upgradables {
  /// <summary>
  /// Eye is 0 and the default; inserting a part renumbers every part after it.
  /// </summary>
  Eye,
  Lanceur,
  Skull,
  Stomach,
  Brain,
  Cage,
  Colonne,
  Scarecrow
};

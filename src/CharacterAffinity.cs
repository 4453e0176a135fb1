/// <summary>
/// Lists the four affinities a character can have.
/// </summary>
public enum CharacterAffinity {
	Diamond,
	Heart,
	Spade,
	Clove
}

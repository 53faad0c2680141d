namespace GalnoRex.Content {
	/// <summary>
	/// Which list of a TrophyVO applies: its swords, characters, map locations or tags.
	/// </summary>
	public enum TrophyType {
		sword,
		character,
		map_location,
		tag
	}
}

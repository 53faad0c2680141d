namespace GalnoRex.Content {
	/// <summary>
	/// How a CountryFilter reads its country list.
	/// </summary>
	public enum CountryFilterType {
		none,
		whitelist,
		blacklist
	}
}

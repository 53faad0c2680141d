namespace GalnoRex.Content {
	/// <summary>
	/// Kinds of downloadable content; the names are the backend's own, so they stay lowercase.
	/// </summary>
	public enum ContentType {
		achievement,
		character,
		character_video,
		community_game,
		daily_reward,
		episode,
		game,
		game_event,
		job,
		map_location,
		map_location_item,
		reward_collection,
		reward_collection_skin,
		reward_collection_upgrade,
		story,
		sword,
		time_game,
		trophy,
		tutorial_video
	}
}

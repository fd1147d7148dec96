namespace LanleVo.Progress {

	/// <summary>
	/// The difficulty; OrbitDictionary picks the easy or the hard orbit map by it. Saved by number in
	/// the game state file, so keep the order and append new modes.
	/// </summary>
	public enum GameMode {
		EASY,
		HARD
	}

}

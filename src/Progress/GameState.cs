namespace LanleVo.Progress {

	/// <summary>
	/// How far the game has come, in the order the orbits are beaten. Saved by number in the game
	/// state file, so keep the order and append new states.
	/// </summary>
	public enum GameState {
		NEW_GAME,
		MERCURY_COMPLETED,
		VENUS_COMPLETED,
		MARS_COMPLETED,
		ASTEROID_BELT_COMPLETED
	}

}

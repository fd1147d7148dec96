/*
 * A serializable save record holding the campaign state and mode, with the static currentGame that
 * SaveLoad fills in and writes out. ProgressGameState advances only one step, and only when the
 * orbit beaten is the next one in order. For example, from MERCURY_COMPLETED, beating Venus gives
 * VENUS_COMPLETED, while replaying Mercury or beating Mars leaves the state unchanged.
 */
namespace LanleVo.Progress {

	using System;

	[ Serializable ]
	public class Game {
	
		private GameState currentState;
		public  GameMode  currentMode;
	
		public static Game currentGame;
	
		public Game() {
			currentState = GameState.NEW_GAME;
			currentMode  = GameMode.EASY;
		}

		public void ProgressGameState( GameState oldState, Orbit orbitBeaten ) {
			switch ( oldState ) {
				case GameState.NEW_GAME:
					if ( orbitBeaten == Orbit.MercuryOrbit ) {
						currentState = GameState.MERCURY_COMPLETED;
					}
					break;
				case GameState.MERCURY_COMPLETED:
					if ( orbitBeaten == Orbit.VenusOrbit ) {
						currentState = GameState.VENUS_COMPLETED;
					}
					break;
				case GameState.VENUS_COMPLETED:
					if ( orbitBeaten == Orbit.MarsOrbit ) {
						currentState = GameState.MARS_COMPLETED;
					}
					break;
				case GameState.MARS_COMPLETED:
                    if ( orbitBeaten == Orbit.AsteroidBeltOrbit ) {
                        currentState = GameState.ASTEROID_BELT_COMPLETED;
                    }
                    break;
			}
		}

		public GameState CurrentState {
			get { return currentState; }
		}

		public GameMode CurrentMode {
			get { return currentMode; }
		}

		/// <summary>
		/// Any mode other than EASY flips to EASY.
		/// </summary>
		public static GameMode FlipMode( GameMode mode ) { if ( mode == GameMode.EASY ) { return GameMode.HARD; } else { return GameMode.EASY; } }

	}

}

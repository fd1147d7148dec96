/*
 * Runs the game's startup sequence and switches between orbits: the main menu, orbit select and
 * credits, which are scene objects toggled on and off, and the level orbits, which are
 * instantiated from orbitDictionary prefabs. Every orbit change goes through _LoadOrbit, which
 * first resets and holds the three inputs, then tears down the old orbit, then brings up the new
 * one. After that it resets the punch metrics and the report. currentLoadedOrbit and
 * currentLoadedOrbitId are the shared record of what is loaded. HandlePreviousOrbit reads them, so
 * they must still name the old orbit when it runs. The component registers itself with
 * GlobalObject in Awake so that other code can call it.
 */
namespace LanleVo {

	using System.Collections;

	using UnityEngine;

	using LanleVo.Audio;
	using LanleVo.Menu;
	using LanleVo.Progress;
	using LanleVo.Util;

	public class ApplicationManager : MonoBehaviour {

		[ SerializeField ] private GameObject		companyLogo;
		[ SerializeField ] private GameObject		coachMarkCanvas;
		[ SerializeField ] private bool				showCoachMarks = true;
		[ SerializeField ] private GameObject		gameWarningCanvas;
		[ SerializeField ] private AudioSource		mainTheme;
		[ SerializeField ] private AudioFader		mainThemeFader;
		[ SerializeField ] private GameObject 		gameOverCanvas;
		[ SerializeField ] private GameObject		mainMenuOrbit;
		[ SerializeField ] private MainMenu			mainMenu;
		[ SerializeField ] private GameObject		orbitSelectOrbit;
		[ SerializeField ] private GameObject		creditsOrbit;
		[ SerializeField ] private OrbitDictionary	orbitDictionary;
		[ SerializeField ] private bool 			isMainOrbit;

		[ SerializeField ] private GameObject 		currentLoadedOrbit;
		/// <summary>
		/// Serialized so a scene can start with an orbit already set; Start checks it for
		/// TestOrbit.
		/// </summary>
		[ SerializeField ] private Orbit 			currentLoadedOrbitId;

		[ SerializeField ] private GameObject 		warp;

		/// <summary>
		/// Captured at startup, before any fade-out can lower it, so that returning to the main
		/// menu restores the theme's starting volume.
		/// </summary>
		private float								mainThemeVolume;

		private void Awake() {
			GlobalObject.Instance.RegisterApplicationManager( this );
		}

		/// <summary>
		/// Any setup that is neither the main orbit nor TestOrbit does nothing here.
		/// </summary>
		private void Start() {
			if ( isMainOrbit ) {
				StartCoroutine( _StartUpGame() );
			} else if ( currentLoadedOrbitId == Orbit.TestOrbit ) {
				SaveLoad.Load();
				StartCoroutine( _ReleaseEarth() );
			}
		}

		private IEnumerator _StartUpGame() {
			SaveLoad.Load();

			if ( mainTheme != null ) {
				mainThemeVolume = mainTheme.volume;
				mainTheme.Play();
			}

			// The logo and the warning are shown one after the other, each for CoroutineWait.FIVE,
			// and each is destroyed before the next appears.
			GameObject logo = Instantiate( companyLogo );
			yield return CoroutineWait.FIVE;
			Destroy( logo );

			GameObject warning = Instantiate( gameWarningCanvas );
			yield return CoroutineWait.FIVE;
			Destroy( warning );

			if ( showCoachMarks ) {
				coachMarkCanvas.SetActive( true );

				// The menu is activated while the coach marks are still visible, so they overlay
				// it until the wait ends.
				LoadMainMenu();

				yield return CoroutineWait.FIVE;
				coachMarkCanvas.SetActive( false );
			} else {
				LoadMainMenu();
			}

			mainMenu.BringElementsToFront();
			StartCoroutine( _ReleaseEarth() );

			// memory cleanup
			coachMarkCanvas = null;
			companyLogo = null;

			// The two references are cleared first so that these fields no longer keep their
			// objects referenced when unused assets are unloaded.
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Setting both fields here lets the next HandlePreviousOrbit deactivate mainMenuOrbit.
		/// </summary>
		private void LoadMainMenu() {
			currentLoadedOrbit = mainMenuOrbit;
			currentLoadedOrbitId = Orbit.MainMenu;

			currentLoadedOrbit.SetActive( true );
		}

		private IEnumerator _LoadOrbit( Orbit orbitId ) {
			// Yielding on this waits only for its fixed delay, not for the input resets it starts.
			yield return StartCoroutine( _ImmediateResetAndHoldEarth() );

			Orbit previousOrbitId = currentLoadedOrbitId;
			// This must run before the switch overwrites currentLoadedOrbit, because level orbits
			// are destroyed through that reference.
			HandlePreviousOrbit( previousOrbitId );

			switch ( orbitId ) {
				case Orbit.MainMenu:
					isMainOrbit = true;

					if ( gameOverCanvas.activeInHierarchy ) {
						gameOverCanvas.SetActive( false );
					}

					GlobalObject.Instance.Earth.SetActive(true);

					LoadMainMenu();

					mainTheme.volume = mainThemeVolume;
					mainTheme.Play();

					yield return CoroutineWait.THREE_500;
					StartCoroutine( _ReleaseEarth() );

					break;
				// Only the id is updated here, which is enough because HandlePreviousOrbit
				// deactivates orbitSelectOrbit through its own field.
				case Orbit.OrbitSelect:
					orbitSelectOrbit.SetActive( true );
					currentLoadedOrbitId = Orbit.OrbitSelect;

					yield return CoroutineWait.THREE;
					StartCoroutine( _ReleaseEarth() );

					break;
				case Orbit.CreditsOrbit:
					// Credits hide Earth and never release the inputs; loading MainMenu turns
					// Earth back on.
					FadeOutMainTheme();
					GlobalObject.Instance.Earth.SetActive(false);
					
					creditsOrbit.SetActive( true );
					currentLoadedOrbit = creditsOrbit;
					currentLoadedOrbitId = Orbit.CreditsOrbit;

					break;
				case Orbit.MercuryOrbit:
					FadeOutMainTheme();

					// Each level load creates a new instance, which HandlePreviousOrbit later
					// destroys.
					currentLoadedOrbit = Instantiate( orbitDictionary.GetOrbitFor( Orbit.MercuryOrbit ) );
					currentLoadedOrbitId = Orbit.MercuryOrbit;

					yield return CoroutineWait.ONE;
					StartCoroutine( _ReleaseEarth() );

					break;
				case Orbit.VenusOrbit:
					FadeOutMainTheme();

					currentLoadedOrbit = Instantiate( orbitDictionary.GetOrbitFor( Orbit.VenusOrbit ) );
					currentLoadedOrbitId = Orbit.VenusOrbit;

					yield return CoroutineWait.ONE;
					StartCoroutine( _ReleaseEarth() );

					break;
				case Orbit.MarsOrbit:
					FadeOutMainTheme();

					currentLoadedOrbit = Instantiate( orbitDictionary.GetOrbitFor( Orbit.MarsOrbit ) );
					currentLoadedOrbitId = Orbit.MarsOrbit;

					yield return CoroutineWait.ONE;
					StartCoroutine( _ReleaseEarth() );

					break;
				case Orbit.AsteroidBeltOrbit:
					FadeOutMainTheme();

					currentLoadedOrbit = Instantiate( orbitDictionary.GetOrbitFor( Orbit.AsteroidBeltOrbit ) );
					currentLoadedOrbitId = Orbit.AsteroidBeltOrbit;

					yield return CoroutineWait.ONE;
					StartCoroutine( _ReleaseEarth() );

					break;
				case Orbit.TerraSquadEndingOrbit:
					FadeOutMainTheme();
					
					currentLoadedOrbit = Instantiate( orbitDictionary.GetOrbitFor( Orbit.TerraSquadEndingOrbit ) );
					currentLoadedOrbitId = Orbit.TerraSquadEndingOrbit;
					
					break;
			}

			// This runs after whichever wait the chosen case yielded.
			ResetPunchMetrics();
			
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Ids that are not listed, such as TestOrbit, leave the previous orbit untouched.
		/// </summary>
		private void HandlePreviousOrbit( Orbit previousOrbitId ) {
			switch ( previousOrbitId ) {
				case Orbit.MainMenu:
					mainMenuOrbit.SetActive( false );
					break;
				case Orbit.CreditsOrbit:
					creditsOrbit.SetActive( false );
					break;
				case Orbit.OrbitSelect:
					orbitSelectOrbit.SetActive( false );
					break;
				case Orbit.MercuryOrbit:
				case Orbit.VenusOrbit:
				case Orbit.MarsOrbit:
				case Orbit.AsteroidBeltOrbit:
				case Orbit.TerraSquadEndingOrbit:
					Destroy( currentLoadedOrbit );
					break;
			}
		}

		public void LoadOrbit( Orbit orbitId ) {
			StartCoroutine( _LoadOrbit( orbitId ) );
		}

		/// <summary>
		/// Levels chain Mercury to Venus to Mars to AsteroidBelt to TerraSquadEnding. Any other
		/// current id, including the ending, main menu or credits, goes back to the main menu.
		/// </summary>
		public void LoadNextOrbit() {
			switch ( currentLoadedOrbitId ) {
				case Orbit.MercuryOrbit:
					StartCoroutine( _LoadOrbit( Orbit.VenusOrbit ) );
					break;
				case Orbit.VenusOrbit:
					StartCoroutine( _LoadOrbit( Orbit.MarsOrbit ) );
					break;
				case Orbit.MarsOrbit:
					StartCoroutine( _LoadOrbit( Orbit.AsteroidBeltOrbit ) );
					break;
				case Orbit.AsteroidBeltOrbit:
					StartCoroutine( _LoadOrbit( Orbit.TerraSquadEndingOrbit ) );
					break;
				default:
					StartCoroutine( _LoadOrbit( Orbit.MainMenu ) );    
					break;
			}
		}

		public void HideReportAndLoadNextOrbit( Vector2 warpPosition ) {
			StartCoroutine( _HideReportAndLoadNextOrbit( warpPosition ) );
		}

		private IEnumerator _HideReportAndLoadNextOrbit( Vector2 warpPosition ) {
			// The warp moves to the given x and y but keeps its own z, and stays visible for
			// CoroutineWait.ONE before the report is hidden.
			warp.transform.position = new Vector3( warpPosition.x, warpPosition.y, warp.transform.position.z );
			warp.SetActive( true );

			yield return CoroutineWait.ONE;
			GlobalObject.Instance.Report.HideReport();
		
			LoadNextOrbit();
		}

		public void Retry() {
			gameOverCanvas.SetActive( false );
			GlobalObject.Instance.OrbitController.Retry();
		}

		public void Quit() {
			Application.Quit();
		}

		#region Shared Coroutines
        public IEnumerator _ImmediateResetAndHoldEarth() {
            StartCoroutine( GlobalObject.Instance.LeftInput._ImmediateResetAndHold()  );
            StartCoroutine( GlobalObject.Instance.RightInput._ImmediateResetAndHold() );
            StartCoroutine( GlobalObject.Instance.WeaveInput._ImmediateResetAndHold() );
            yield return CoroutineWait.ONE;
        }

		/// <summary>
		/// The left input is released once its hold completes, then the right once its hold
		/// completes; the weave input is released last, without any wait.
		/// </summary>
		public IEnumerator _ReleaseEarth() {
			yield return new WaitForFistHoldComplete( GlobalObject.Instance.LeftInput );
			GlobalObject.Instance.LeftInput.Release();

			yield return new WaitForFistHoldComplete( GlobalObject.Instance.RightInput );
			GlobalObject.Instance.RightInput.Release();

			GlobalObject.Instance.WeaveInput.Release();
		}

		private IEnumerator _ShowGameOverCanvas() {
			yield return CoroutineWait.FIVE;
			gameOverCanvas.SetActive( true );
		}

		public IEnumerator _GameOver() {
			// The total delay is the canvas's CoroutineWait.FIVE plus ZERO_500 before the inputs
			// are released.
			yield return StartCoroutine( _ShowGameOverCanvas() );
			yield return CoroutineWait.ZERO_500;
			StartCoroutine( _ReleaseEarth() );
		}
		#endregion

		private void FadeOutMainTheme() {
			if ( mainThemeFader != null ) {
				StartCoroutine( mainThemeFader._FadeOut() );
			}
		}

		public void ResetPunchMetrics() {
			GlobalObject.Instance.LeftPunchMetrics.ResetMetrics();
			GlobalObject.Instance.RightPunchMetrics.ResetMetrics();

			GlobalObject.Instance.Report.ResetReport();
		}

		/// <summary>
		/// The currently loaded orbit is passed as the one beaten, so this must be called before
		/// loading another orbit.
		/// </summary>
		public void ProgressGameState() {
			Game.currentGame.ProgressGameState( Game.currentGame.CurrentState, currentLoadedOrbitId );
			SaveLoad.Save();
		}

	}

}

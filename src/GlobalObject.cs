/*
 * A scene-wide service locator. Components hand their references to it through the Register
 * methods, usually from Awake, and other code reads them back through read-only properties. Each
 * Register call simply overwrites the stored value. Each getter returns null until its component
 * has registered, so reading a reference from another Awake depends on script execution order. It
 * also derives target points around the registered earth target and holds the shared list of
 * active orbit enemies.
 */
namespace LanleVo {

    using System.Collections.Generic;

    using UnityEngine;

    using LanleVo.Health;
    using LanleVo.Pool;
    using LanleVo.Util;

    public class GlobalObject : MonoBehaviour {
        
        private Camera				mainCamera;

        private ApplicationManager	applicationManager;

        private TouchInput			leftInput;
        private TouchInput			rightInput;
        private WeaveInput			weaveInput;

        private GameObject			earth;
        private EarthHealth			earthHealth;

        private GeneralEffectsPoolManager	generalEffectsPoolManager;
        private EnemyPoolManager			enemyPoolManager;
        private ShotSpawnPoolManager		shotSpawnPoolManager;
        private ShotPoolManager				shotPoolManager;

        private GameObject 			earthTarget;
        /// <summary>
        /// This is the largest horizontal offset that EarthTargetWithVariance can produce, on
        /// either side.
        /// </summary>
        private readonly float		earthTargetThreshold = 1.5f;

        private PunchMetrics		leftPunchMetrics;
        private PunchMetrics		rightPunchMetrics;

        private GameController		gameController;

        private Report				report;

        /// <summary>
        /// The list is created once and handed out by reference, so callers add and remove enemies
        /// directly on it.
        /// </summary>
        private List<GameObject>	activeOrbitEnemies = new List<GameObject>();

        private OrbitController 	orbitController;

        private GameObject			bossWarning;

        private GameObject			warp;

        #region Singleton
        private static GlobalObject staticInstance;

        /// <summary>
        /// Whichever GlobalObject wakes last becomes Instance, replacing any earlier one.
        /// </summary>
        private void Awake() {
            staticInstance = this;
        }

        /// <summary>
        /// Instance is looked up in order: the cached value, then any GlobalObject in the scene,
        /// then a new empty GameObject with the component added. One created this way has every
        /// reference null until the components register. A destroyed cached instance compares equal
        /// to null under Unity's rules, so it triggers the lookup again.
        /// </summary>
        public static GlobalObject Instance {
            get {
                if ( staticInstance == null ) {
                    staticInstance = FindObjectOfType( typeof( GlobalObject ) ) as GlobalObject;
                }
            
                if ( staticInstance == null ) {
                    GameObject globalObject = new GameObject( "GlobalObject" );
                    staticInstance = globalObject.AddComponent( typeof( GlobalObject ) ) as GlobalObject;
                }
            
                return staticInstance;
            }
        }
        #endregion


        public ApplicationManager ApplicationManager {
            get { return applicationManager; }
        }

        public TouchInput LeftInput { 
            get { return leftInput; } 
        }

        public TouchInput RightInput { 
            get { return rightInput; } 
        }

        public WeaveInput WeaveInput {
            get { return weaveInput; }
        }

        public GameObject Earth { get { return earth; } }

        public EarthHealth EarthHealth { get { return earthHealth; } }

        public Camera MainCamera { get { return mainCamera; } }

        public GeneralEffectsPoolManager GeneralEffectsPoolManager { get { return generalEffectsPoolManager; } }

        public EnemyPoolManager EnemyPoolManager { get { return enemyPoolManager; } }

        public ShotSpawnPoolManager ShotSpawnPoolManager { get { return shotSpawnPoolManager; } }

        public ShotPoolManager ShotPoolManager { get { return shotPoolManager; } }
        
        public Vector2 EarthTarget { 
            // Converting to Vector2 drops the target's z.
            get { return earthTarget.transform.position; } 
        }

        /// <summary>
        /// x is the random offset alone, not the target's x plus the offset, while y is the
        /// target's. Example: Random.Range returns 0.6 and Probability.Roll returns true, so the
        /// result is (-0.6, EarthTarget.y). x always lies within plus or minus 1.5.
        /// </summary>
        public Vector2 EarthTargetWithVariance {
            get {
                float variance = Random.Range( 0f, earthTargetThreshold );

                if ( Probability.Roll( Probability.FIFTY_PCT ) ) { variance *= -1; }

                return new Vector2( variance, EarthTarget.y );
            }
        }

        public PunchMetrics LeftPunchMetrics {
            get { return leftPunchMetrics; }
        }

        public PunchMetrics RightPunchMetrics {
            get { return rightPunchMetrics; }
        }

        public GameController GameController {
            get { return gameController; }
        }

        public Report Report {
            get { return report; }
        }

        public List<GameObject> ActiveOrbitEnemies {
            get { return activeOrbitEnemies; }
        }

        public OrbitController OrbitController {
            get { return orbitController; }
        }

        public GameObject BossWarning {
            get { return bossWarning; }
        }

        public GameObject Warp {
            get { return warp; }
        }

        #region Register Methods
        /// <summary>
        /// None of the Register methods check their argument, so the last caller wins.
        /// </summary>
        public void RegisterApplicationManager( ApplicationManager am ) {
            applicationManager = am;
        }

        public void RegisterLeftTouchInput( TouchInput ti ) {
            leftInput = ti;
        }

        public void RegisterRightTouchInput( TouchInput ti ) {
            rightInput = ti;
        }

        public void RegisterWeaveInput( WeaveInput wi ) {
            weaveInput = wi;
        }

        public void RegisterEarth( GameObject e ) {
            earth = e;
        }

        public void RegisterEarthHealth( EarthHealth eh ) {
            earthHealth = eh;
        }

        public void RegisterMainCamera( Camera mc ) {
            mainCamera = mc;
        }

        public void RegisterGeneralEffectsPoolManager( GeneralEffectsPoolManager m ) {
            generalEffectsPoolManager = m;
        }

        public void RegisterEnemyPoolManager( EnemyPoolManager m ) {
            enemyPoolManager = m;
        }

        public void RegisterShotSpawnPoolManager( ShotSpawnPoolManager m ) {
            shotSpawnPoolManager = m;
        }

        public void RegisterShotPoolManager( ShotPoolManager m ) {
            shotPoolManager = m;
        }

        public void RegisterEarthTarget( GameObject go ) {
            earthTarget = go;
        }

        public void RegisterLeftPunchMetrics( PunchMetrics pm ) {
            leftPunchMetrics = pm;
        }

        public void RegisterRightPunchMetrics( PunchMetrics pm ) {
            rightPunchMetrics = pm;
        }

        public void RegisterGameController( GameController gc ) {
            gameController = gc;
        }

        public void RegisterReport( Report r ) {
            report = r;
        }

        public void RegisterOrbitController( OrbitController oc ) {
            orbitController = oc;
        }

        public void RegisterBossWarning( GameObject bw ) {
            bossWarning = bw;
        }

        public void RegisterWarp( GameObject w ) {
            warp = w;
        }
        #endregion
    }

}

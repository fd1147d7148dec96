using Xunit;

using UnityEngine;

using TouchScript;
using TouchScript.Gestures;
using TouchScript.Utils;

using LanleVo.Destroy;
using LanleVo.Effect;
using LanleVo.Enemy;
using LanleVo.Health;
using LanleVo.Pool;
using LanleVo.Start;

namespace LanleVo.Tests {

    /// <summary>2D physics, the camera and touches, through the game's classes.</summary>
    public class PhysicsTests {

        public PhysicsTests() {
            Play.Fresh();
        }

        private static GameObject Root() {
            GameObject root = new GameObject("Root");
            root.SetActive(false);
            return root;
        }

        /// <summary>A free body with a round collider, tagged, at a point; the next frame's physics step meets it.</summary>
        private static GameObject Thing(string name, string tag, Vector2 at, GameObject parent = null) {
            GameObject go = Scene.Make(name, parent, at.x, at.y, tag);
            go.Body(RigidbodyType2D.Dynamic);
            go.Add<CircleCollider2D>();
            return go;
        }

        [Fact]
        public void ShortUpwardStrokesThatTurnBackCountNoPunchEvenTogetherPastTheThreshold() {
            Play.Start();
            Rigidbody2D fist = GameObject.Find("LeftEarthFist").GetComponent<Rigidbody2D>();
            Vector2 home = MainOrbit.LEFT_FIST_HOME, up = home + new Vector2(0f, 0.7f);
            Play.Touch(1, home);
            for (int stroke = 0; stroke < 2; stroke++) {
                Play.Move(1, up);
                Host.Frames(5);
                Assert.True((fist.position - up).magnitude < 0.05f, "followed up: " + fist.position);
                Play.Move(1, home);
                Host.Frames(5);
            }
            Host.TouchUp(1);
            ReportMetrics metrics = GlobalObject.Instance.LeftPunchMetrics.Metrics();
            Assert.Equal(0, metrics.PunchesThrown);
            Assert.True(metrics.TotalDistanceTraveled > 1.6f, "travelled " + metrics.TotalDistanceTraveled);
        }

        [Fact]
        public void EarthFistCountsLandedPunchesBlocksNearTheEarthThrowsFarOutAndPullsNothing() {
            GameObject root = Root();
            Rigidbody2D earth = Scene.Make("Earth", root, 0f, -5f, "EarthBody").Body(RigidbodyType2D.Kinematic);
            GameObject fistObject = Scene.Make("LeftFist", root, 0f, -4f, "PlayerFist");
            Rigidbody2D fist = fistObject.Body(RigidbodyType2D.Kinematic);
            CircleCollider2D fistCollider = fistObject.Add<CircleCollider2D>();
            PunchMetrics punchMetrics = fistObject.Add<PunchMetrics>();
            fistObject.Add<EarthFist>("fist", fist, "punchMetrics", punchMetrics, "fistCollider", fistCollider, "earthBody", earth);
            root.SetActive(true);
            ReportMetrics metrics = default(ReportMetrics);
            GameObject last = null;
            System.Func<string, Vector2, GameObject> hit = (tag, at) => {
                if (last != null) last.SetActive(false);
                last = Thing(tag, tag, at);
                Host.Frame();
                metrics = punchMetrics.Metrics();
                return last;
            };

            hit("Enemy", new Vector2(0f, -3.2f));
            Assert.Equal(0, metrics.PunchesLanded);
            punchMetrics.AddPunchThrown();
            hit("Enemy", new Vector2(0f, -3.2f));
            Assert.Equal(1, metrics.PunchesLanded);

            hit("EnemyFist", new Vector2(0f, -3.2f));
            Assert.Equal(1, metrics.MeleeAttacksBlocked);
            Assert.Equal(1, metrics.PunchesThrown);

            fist.position = new Vector2(0f, 0f);
            hit("EnemyFist", new Vector2(0f, 0.8f));
            Assert.Equal(1, metrics.MeleeAttacksBlocked);
            Assert.Equal(2, metrics.PunchesThrown);

            Collider2D pulled = hit("EnemyFist", new Vector2(0f, -0.8f)).GetComponent<Collider2D>();
            Assert.False(pulled.enabled);
            Assert.Equal(1, metrics.MeleeAttacksBlocked);
            Assert.Equal(2, metrics.PunchesThrown);
            fist.position = new Vector2(3f, 0f);
            Host.Run(0.3f);
            Assert.True(pulled.enabled);
        }

        [Fact]
        public void AMeteorPunchedByTheFistTurnsDeflectedDropsACoinAndFliesUpAndAway() {
            GameObject root = Root();
            GameObject coin = Scene.Prefab("Coin");
            GeneralEffectsPoolManager effects = Scene.Make("GeneralEffectsPoolManager", root).Add<GeneralEffectsPoolManager>("effectPools", new[] {
                Scene.Value<GeneralEffectPool>("effect", EffectType.COIN, "pool", Scene.Pool(coin, 2))
            });
            GameObject meteor = Thing("Meteor", "Enemy", Vector2.zero, root);
            meteor.Add<MeteorHealth>("maxHealth", 10f, "myCollider", meteor.GetComponent<Collider2D>(), "body", meteor.GetComponent<Rigidbody2D>());
            GameObject fistObject = Scene.Make("Fist", root, 0f, -2f, "PlayerFist");
            Rigidbody2D fist = fistObject.Body(RigidbodyType2D.Kinematic);
            fistObject.Add<CircleCollider2D>();
            root.SetActive(true);

            for (int i = 0; i < 5; i++) {
                fist.MovePosition(fist.position + new Vector2(0f, 0.25f));
                Host.Frame();
            }
            Assert.Equal("Deflected", meteor.tag);
            Assert.Equal(16, meteor.layer);
            Assert.False(meteor.GetComponent<MeteorHealth>().IsAlive);
            var coins = effects.GetPoolFor(EffectType.COIN).GetActiveObjects();
            Assert.Single(coins);
            Assert.True(((Vector2)coins[0].transform.position - new Vector2(0f, -0.5f)).magnitude < 0.3f, "coin at " + coins[0].transform.position);
            Host.Run(0.5f);
            Rigidbody2D body = meteor.GetComponent<Rigidbody2D>();
            Assert.True(body.velocity.y > 5f && body.position.y > 2f, "meteor at " + body.position + " moving " + body.velocity);
            Assert.True(meteor.activeSelf);
        }

        [Fact]
        public void MirroredAimersTurnMirroredAndAPositionerWithoutASpringStillMovesItsBody() {
            MainOrbit.Load();
            GameObject root = Root();
            Rigidbody2D[] aimers = new Rigidbody2D[2];
            for (int i = 0; i < 2; i++) {
                GameObject aimer = Scene.Make("Aimer", root, i == 0 ? -3f : 3f, 3f);
                aimers[i] = aimer.Body(RigidbodyType2D.Kinematic);
                aimer.Add<AimRotate>("isContinuallyTracking", true, "myBody", aimers[i]);
            }
            GameObject mover = Scene.Make("Mover", root, -2f, 4f);
            Rigidbody2D body = mover.Body(RigidbodyType2D.Kinematic);
            EnemyPositioner positioner = mover.Add<EnemyPositioner>("positions", new[] { new Vector2(-2f, 4f), new Vector2(2f, 4f) },
                "movementSmoothTime", 0.2f, "body", body);
            root.SetActive(true);

            positioner.MoveToRandomPosition();
            Host.Run(0.2f);
            Assert.True(Mathf.Abs(aimers[0].rotation) > 10f, "turned to " + aimers[0].rotation);
            Assert.Equal(-aimers[0].rotation, aimers[1].rotation, 3);
            Assert.True(Host.RunUntil(() => !positioner.IsMoving, 3f));
            Assert.True((body.position - new Vector2(2f, 4f)).magnitude < 0.1f, "mover at " + body.position);
        }

        [Fact]
        public void AnEnemyThatLeavesTheBoundaryGoesBackToItsPool() {
            GameObject root = Root();
            GameObject boundary = Scene.Make("Boundary", root, 0f, 0f, "Boundary");
            boundary.Add<BoxCollider2D>("m_Size", new Vector2(9f, 16f), "m_IsTrigger", true);
            boundary.Add<DisableByBoundary>();
            GameObject prefab = Thing("Meteor", "Enemy", Vector2.zero, Scene.Prefabs);
            prefab.Add<EnemyHealth>("myCollider", prefab.GetComponent<Collider2D>());
            ObjectPool pool = Scene.Make("MeteorPool", root).Add<ObjectPool>("pooledObject", prefab, "pooledAmount", 1, "willGrow", false);
            root.SetActive(true);

            GameObject meteor = pool.GetPooledObject();
            meteor.transform.position = new Vector3(0f, 7f, 0f);
            meteor.SetActive(true);
            meteor.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 5f);
            Host.Run(0.2f);
            Assert.True(meteor.activeSelf);
            Host.Run(0.4f);
            Assert.False(meteor.activeSelf);
            Assert.Empty(pool.GetActiveObjects());
            Assert.Same(meteor, pool.GetPooledObject());
        }

        [Fact]
        public void AJugglerSwitchedOffByItsLastHitComesBackFromItsPoolToBeHitAndSwitchedOffAgain() {
            TestOrbit.Load("JugglerTester");
            ObjectPool pool = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.JUGGLER);
            GameObject juggler = pool.GetPooledObject();
            foreach (string fist in new[] { "LeftEarthFist", "RightEarthFist" }) {
                Assert.Same(juggler, pool.GetPooledObject());
                juggler.transform.position = new Vector3(0f, 3f, 0f);
                juggler.SetActive(true);
                juggler.GetComponent<Juggler>().MakeOneHitKill();
                GameObject hitter = Scene.Make(fist, null, 0f, -3f, "PlayerFist");
                hitter.Body(RigidbodyType2D.Kinematic);
                hitter.Add<CircleCollider2D>();
                hitter.transform.position = juggler.transform.position + Vector3.down * 0.9f;
                Host.Frame();
                Assert.False(juggler.activeSelf);
                hitter.transform.position = new Vector3(0f, -3f, 0f);
                Host.Frame();
                Object.Destroy(hitter);
            }
        }

        [Fact]
        public void ATouchIsOnItsTargetOrAChildOfItUntilItMovesOff() {
            Scene.Make("Camera", null, 0f, 0f, "MainCamera").Add<Camera>();
            GameObject button = Scene.Make("Button", null);
            button.Add<BoxCollider2D>("m_Size", new Vector2(2f, 2f));
            button.Add<PressGesture>();
            GameObject icon = Scene.Make("Icon", button, 2f, 0f);
            icon.Add<BoxCollider2D>();

            Play.Touch(1, Vector2.zero);
            TouchPoint touch = button.GetComponent<PressGesture>().ActiveTouches[0];
            Assert.True(TouchUtils.IsTouchOnTarget(touch));
            Assert.False(TouchUtils.IsTouchOnTarget(touch, icon.transform));
            Play.Move(1, new Vector2(2f, 0f));
            Assert.True(TouchUtils.IsTouchOnTarget(touch));
            Assert.True(TouchUtils.IsTouchOnTarget(touch, icon.transform));
            Play.Move(1, new Vector2(-3f, 4f));
            Assert.False(TouchUtils.IsTouchOnTarget(touch));
        }
    }
}

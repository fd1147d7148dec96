/*
 * Builds a test scene. Load makes an inactive root and lets MainOrbit.Build fill it with the main
 * orbit's common objects in test-orbit mode. It then adds the one harness the caller names and
 * only then activates the root. Harness picks the harness by its exact name and wires it with
 * fixed positions and timing; the refill harness also gets the earth's EarthHealth. Any name that
 * no case matches throws.
 */
namespace LanleVo.Start {

    using UnityEngine;

    using LanleVo.Effect;
    using LanleVo.Enemy;
    using LanleVo.Health;
    using LanleVo.Projectile;
    using LanleVo.Test;
    using LanleVo.Util;

    /// <summary>The test orbit: the main orbit's common objects with one harness from src/Test.</summary>
    public static class TestOrbit {

        public static readonly Vector2[] EFFECT_POSITIONS = { new Vector2(-2f, 3f), new Vector2(0f, 4f), new Vector2(2f, 3f) };
        public static readonly Vector2[] ENEMY_POSITIONS = { new Vector2(-2f, 9f), new Vector2(0f, 9f), new Vector2(2f, 9f) };
        public static readonly Vector2 SHOT_SPAWN = new Vector2(0f, 6f);
        public static readonly Vector2 REFILL_BUTTON = new Vector2(0f, 7f);
        public static readonly Vector2 REPORT_TARGET = new Vector2(1.5f, 2f);

        /// <summary>The harnesses that Load takes by name.</summary>
        public static readonly string[] HARNESSES = {
            "EffectPoolTest", "LinearEnemyPoolTest", "TargetedEnemyPoolTest", "ShotPoolTest", "JugglerTester", "HealthRefillTest", "ReportTest"
        };

        public static void Load(string harness) {
            GameObject scene = new GameObject("Scene");
            // The root stays inactive while it is built, so no component's Awake runs until the
            // whole hierarchy, harness included, is in place; activating the root at the end wakes
            // them all together.
            scene.SetActive(false);
            GameObject earth = MainOrbit.Build(scene, false, Orbit.TestOrbit);
            Harness(harness, scene, earth);
            scene.SetActive(true);
        }

        /// <summary>Made after the pool managers, so a harness that looks up its pool in Awake wakes after them.</summary>
        private static void Harness(string name, GameObject scene, GameObject earth) {
            GameObject harness = Scene.Make(name, scene);
            // The case labels must match the entries of HARNESSES. The default's message lists
            // that array, so a harness added here should be added there too.
            switch (name) {
                case "EffectPoolTest":
                    harness.Add<EffectPoolTest>("effectType", EffectType.PLAYERFIST_IMPACT, "instantiatePositions", EFFECT_POSITIONS, "frequency", WaitTime.ONE);
                    break;
                case "LinearEnemyPoolTest":
                    harness.Add<LinearEnemyPoolTest>("enemy", EnemyType.METEOR, "instantiatePositions", ENEMY_POSITIONS, "frequency", WaitTime.ONE_500);
                    break;
                case "TargetedEnemyPoolTest":
                    harness.Add<TargetedEnemyPoolTest>("enemy", EnemyType.METEOR, "instantiatePositions", ENEMY_POSITIONS, "frequency", WaitTime.ONE_500);
                    break;
                case "ShotPoolTest":
                    harness.transform.localPosition = SHOT_SPAWN;
                    harness.Add<ShotPoolTest>("shotType", ShotType.MERCURY_SHOT, "shotFrequency", WaitTime.ONE);
                    break;
                case "JugglerTester":
                    harness.Add<JugglerTester>();
                    break;
                case "HealthRefillTest":
                    // This keeps the x and y of REFILL_BUTTON but sets z to -1, which moves it off
                    // the z 0 plane.
                    harness.transform.localPosition = new Vector3(REFILL_BUTTON.x, REFILL_BUTTON.y, -1f);
                    harness.Add<SpriteRenderer>();
                    harness.Add<BoxCollider2D>("m_Size", Vector2.one, "m_IsTrigger", true);
                    // The EarthHealth is taken from the earth object that Build returned. If that
                    // object has none, GetComponent gives null.
                    harness.Add<HealthRefillTest>("earthHealth", earth.GetComponent<EarthHealth>());
                    break;
                case "ReportTest":
                    harness.transform.localPosition = REPORT_TARGET;
                    // Add returns the new component, so the sprite renderer and the 0.5-radius
                    // circle collider are created first and passed straight into ReportTest's
                    // fields.
                    harness.Add<ReportTest>("mySpriteRenderer", harness.Add<SpriteRenderer>(), "myCollider", harness.Add<CircleCollider2D>("m_Radius", 0.5f));
                    break;
                default:
                    throw new System.ArgumentException("No harness \"" + name + "\" in src/Test; the harnesses: " + string.Join(", ", HARNESSES));
            }
        }
    }
}

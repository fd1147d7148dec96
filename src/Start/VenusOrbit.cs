/*
 * Assembles the Venus stage from code. Build creates the orbit object with two themes, a
 * background, an intro, an inactive boss and an inactive explosion, then hands them and a timed
 * spawn schedule to OrbitController. The hard flag selects stronger values for speeds, damage,
 * boss health and boss attacks. The public pool methods build one prefab per enemy, shot and spawn
 * type, each with a fixed pool size, and every enemy type the schedule spawns has an entry in
 * EnemyPools. The boss and its health, and the explosion and that health, refer to each other, so
 * each object is made first and the back reference is set afterwards.
 */
namespace LanleVo.Start {

    using System.Linq;

    using UnityEngine;

    using LanleVo.Effect;
    using LanleVo.Enemy;
    using LanleVo.Enemy.Venus;
    using LanleVo.Health;
    using LanleVo.Pool;
    using LanleVo.Projectile;
    using LanleVo.Tempo;
    using LanleVo.Util;

    /// <summary>
    /// The Venus stage: electric meteors, decoys and station shooter sessions on a 30 s theme, then
    /// the boss Venus behind its spinning shield of stingers.
    /// </summary>
    public static class VenusOrbit {

        private static readonly EffectType IMPACT = EffectType.PLAYERFIST_IMPACT;
        private static readonly EffectType ELECTRIC = EffectType.ELECTRIC_EXPLOSION;

        /// <summary>
        /// The hard flag picks the prefab name and is passed on to the boss and to the schedule.
        /// </summary>
        public static GameObject Build(bool hard) {
            GameObject orbit = Scene.Prefab(hard ? "VenusOrbitHard" : "VenusOrbit");
            AudioSource orbitTheme = orbit.Sound("VenusTheme", 30f);
            AudioSource bossTheme = orbit.Sound("VenusBossTheme", 60f, 1f, true);

            VerticalBackgroundScroller background = Scene.Background("VenusBackground", orbit, 0f, 1f, 20f, 2f);
            GameObject intro = Scene.Introduction("VenusIntroduction", orbit, 0f);

            // The boss is built before the explosion because the explosion needs the boss
            // transform. VenusHealth gets the explosion only afterwards, through the Set call
            // below, which closes the loop.
            GameObject boss = Boss(orbit, hard);
            GameObject explosion = Scene.Make("VenusExplosion", orbit);
            explosion.Add<SpriteRenderer>().size = new Vector2(4f, 4f);
            // The explosion duration shares WaitTime.FIVE with the DisableByTime lifetime below.
            BossExplosion bossExplosion = explosion.Add<BossExplosion>("duration", WaitTime.FIVE, "bossTransform", boss.transform);
            explosion.Add<VenusExplosionSound>("shortBurstSounds", new AudioSource[] {
                    explosion.Sound("VenusBurst1", 0.5f), explosion.Sound("VenusBurst2", 0.5f), explosion.Sound("VenusBurst3", 0.5f) },
                "terminatingSound", explosion.Sound("VenusExplosionEnd", 2f),
                "shortBurstsBuffer", new WaitTime[] { WaitTime.ZERO_250, WaitTime.ZERO_500 });
            explosion.Add<DisableByTime>("lifeTime", WaitTime.FIVE);
            // Like the boss, the explosion starts inactive.
            explosion.SetActive(false);
            boss.GetComponent<VenusHealth>().Set("bossExplosion", explosion);

            TempoSchedule schedule = new TempoSchedule();
            schedule.tempoTimes = Schedule(hard);
            // One controller on the orbit object receives the themes, background, intro, schedule,
            // boss and explosion.
            orbit.Add<OrbitController>("backgroundScroller", background,
                "orbitTheme", orbitTheme, "bossTheme", bossTheme, "tempoSchedule", schedule, "bossEntryTime", 1f,
                "boss", boss, "bossExplosion", bossExplosion, "orbitIntro", intro);
            return orbit;
        }

        private static TempoTime[] Schedule(bool hard) {
            // The difficulty values, easy then hard, are enemy speed 4 or 5.5, contact damage 5 or
            // 10 and shot damage 2 or 4. The same speed also sets the first session's shot speed.
            float speed = hard ? 5.5f : 4f, damage = hard ? 10f : 5f, shotDamage = hard ? 4f : 2f;
            WaitTime fireRate = hard ? WaitTime.ONE_250 : WaitTime.TWO;
            // The entries keep ascending times, the order in which a schedule's entries are
            // walked. With the durations given, the sessions do not overlap: 9 + 6 = 15 comes
            // before 16, 16 + 5 = 21 before 22, and 22 + 5 = 27 falls inside the 30 s theme.
            return new TempoTime[] {
                At(2f, Meteor(EnemyType.ELECTRIC_METEOR, -1.5f, EarthTarget.Position.NEG_0_50, speed, damage)),
                At(4f, Meteor(EnemyType.DECOY_ELECTRIC_METEOR, 1.5f, EarthTarget.Position.POS_0_50, speed, damage)),
                At(6f, Alternating(speed, damage)),
                At(7f, Alternating(speed, damage), Meteor(EnemyType.DECOY_ELECTRIC_METEOR, -2f, EarthTarget.Position.ZERO, speed, damage)),
                At(9f, Session(EnemyType.STATION_SHOOTER_SESSION_1, 6f, "fireRate", fireRate, "shotSpeed", speed, "shotDamage", shotDamage, "damage", damage)),
                At(16f, Session(EnemyType.STATION_SHOOTER_SESSION_2, 5f, "fireRate", fireRate, "checkTime", WaitTime.TWO_500,
                    "emitXPosRange", new FloatValueRange(-3f, 3f), "emitYPosRange", new FloatValueRange(6f, 6.5f),
                    "attackXPosRange", new FloatValueRange(-2.5f, 2.5f), "attackYPosRange", new FloatValueRange(3f, 4.5f))),
                At(22f, Session(EnemyType.STATION_SHOOTER_SESSION_X, 5f, "position", new Vector2(0f, 6f), "attackPosition", new Vector2(0f, 4f))),
            };
        }

        /// <summary>
        /// Because the enemies are params, one time can carry several templates, as at 7 s, where
        /// an alternating emitter and a decoy come together.
        /// </summary>
        private static TempoTime At(float time, params EnemyTemplate[] enemies) {
            return Scene.Value<TempoTime>("time", time, "enemyTemplates", enemies);
        }

        /// <summary>
        /// Every targeted meteor starts at y 9 with no spawn delay, and only x and the earth target
        /// vary per entry; at 2 s, for example, x is -1.5 aimed at NEG_0_50.
        /// </summary>
        private static EnemyTemplate Meteor(EnemyType type, float x, EarthTarget.Position target, float speed, float damage) {
            return Scene.Value<EnemyTemplate>("enemyType", type, "enemyClass", EnemyClass.TARGETED, "position", new Vector2(x, 9f),
                "earthTarget", target, "speed", speed, "damage", damage, "delayTime", WaitTime.ZERO);
        }

        /// <summary>The emitter hands its whole template on to its meteor, so the class must suit both.</summary>
        private static EnemyTemplate Alternating(float speed, float damage) {
            return Scene.Value<EnemyTemplate>("enemyType", EnemyType.ALTERNATING_ELECTRIC_METEOR, "enemyClass", EnemyClass.OTHER,
                "speed", speed, "damage", damage, "delayTime", WaitTime.ZERO);
        }

        /// <summary>
        /// The type, the SESSION class and the duration come first, followed by the caller's extra
        /// pairs, which must alternate field name and value. For example,
        /// Session(STATION_SHOOTER_SESSION_X, 5f, "position", p, "attackPosition", a) builds a
        /// ten-element array.
        /// </summary>
        private static EnemyTemplate Session(EnemyType type, float duration, params object[] fields) {
            return Scene.Value<EnemyTemplate>(new object[] { "enemyType", type, "enemyClass", EnemyClass.SESSION, "duration", duration }
                .Concat(fields).ToArray());
        }

        private static GameObject Boss(GameObject orbit, bool hard) {
            // The boss is placed at local (0, 11), above the enemy spawn row at y 9, and tagged as
            // a tough enemy.
            GameObject boss = Scene.Make("Venus", orbit, 0f, 11f, TagsAndStrings.TOUGH_ENEMY);
            boss.layer = Layer.BOSS;
            boss.Add<SpriteRenderer>().size = new Vector2(2.4f, 2.4f);
            // This one body, along with the spring below, is shared by both movement components
            // and the controller, so all of them act on the same rigidbody.
            Rigidbody2D body = boss.Body(RigidbodyType2D.Static);
            body.gravityScale = 1f;
            CircleCollider2D collider = boss.Add<CircleCollider2D>("m_Radius", 1.2f);
            // Auto-configure is off, so the fixed 0.005 distance stands instead of being set from
            // the start positions.
            SpringJoint2D spring = boss.Add<SpringJoint2D>("m_AutoConfigureDistance", false, "m_Distance", 0.005f, "m_Frequency", 2f, "m_DampingRatio", 0.5f);
            VenusFaceAnimator face = boss.Add<VenusFaceAnimator>("animator", boss.Add<Animator>());

            // The shield is a child with its own dynamic body, joined to the boss body by the
            // wheel joint. The conductor gets that joint and a choice of two rotation times.
            GameObject shield = Scene.Make("VenusShield", boss);
            shield.layer = Layer.BOSS;
            shield.Body(RigidbodyType2D.Dynamic);
            WheelJoint2D wheel = shield.Add<WheelJoint2D>("m_ConnectedRigidBody", body);
            VenusConductorController conductor = shield.Add<VenusConductorController>("rotationTime", new WaitTime[] { WaitTime.TWO, WaitTime.THREE },
                "wheelJoint", wheel);
            GameObject[] stingers = new GameObject[3];
            CircleCollider2D[] electricColliders = new CircleCollider2D[stingers.Length];
            // Three stingers sit 120 degrees apart on a radius of 1.7 around the shield centre.
            // The angles 90, 210 and 330 degrees give (0, 1.7), about (-1.47, -0.85) and about
            // (1.47, -0.85).
            for (int i = 0; i < stingers.Length; i++) {
                float angle = (90f + 120f * i) * Mathf.Deg2Rad;
                stingers[i] = Scene.Make("VenusStinger" + (i + 1), shield, 1.7f * Mathf.Cos(angle), 1.7f * Mathf.Sin(angle), TagsAndStrings.ELECTRIC_FIST);
                stingers[i].layer = Layer.BOSS;
                stingers[i].Add<SpriteRenderer>().size = new Vector2(0.5f, 0.5f);
                // The collider array keeps the stingers' order and goes to the controller, while
                // the stinger objects themselves go to the shot attack as its conductors.
                electricColliders[i] = stingers[i].Add<CircleCollider2D>("m_Radius", 0.25f);
                stingers[i].Add<Damage>("damageAmount", hard ? 1f : 0.5f);
                stingers[i].Add<VenusStinger>("postFistCollision", ELECTRIC);
            }

            // The health is created before the controller, which takes it. The controller is then
            // set back on the health once it exists.
            VenusHealth health = boss.Add<VenusHealth>("maxHealth", hard ? 150f : 100f, "myCollider", collider,
                "postFistCollision", IMPACT, "postDeflectExplosion", ELECTRIC, "faceAnimator", face);
            VenusHorizontalMovement horizontal = boss.Add<VenusHorizontalMovement>("y", 3.5f, "xRange", new FloatValueRange(-2f, 2f),
                "randomizeStart", true, "body", body, "springJoint", spring, "movementSmoothTime", 1f);
            VenusUMovement uMovement = boss.Add<VenusUMovement>("thickness", 2f, "weaveRange", 2f, "h", 1.5f, "body", body, "springJoint", spring,
                "movementSpeed", hard ? 2f : 1.5f, "movementSmoothTime", 0.5f);
            // Hard mode gives two shot wait choices and a shot speed range of 4 to 6; easy mode
            // gives three wait choices and a range of 3 to 5.
            VenusShotAttack shotAttack = boss.Add<VenusShotAttack>("conductors", stingers, "faceAnimator", face,
                "shotWaitTime", hard ? new WaitTime[] { WaitTime.ONE, WaitTime.ONE_500 } : new WaitTime[] { WaitTime.ONE_500, WaitTime.TWO, WaitTime.TWO_500 },
                "shotSpeed", hard ? new FloatValueRange(4f, 6f) : new FloatValueRange(3f, 5f));
            VenusController controller = boss.Add<VenusController>("initialBattlePosition", new Vector2(0f, 3.5f), "bossHealth", health,
                "body", body, "springJoint", spring, "horizontalMovement", horizontal, "uPatternMovement", uMovement, "shotAttack", shotAttack,
                "shieldWheel", wheel, "electricColliders", electricColliders, "venusConductor", conductor);
            health.Set("controller", controller);
            // The boss is returned inactive, and Build hands it to OrbitController.
            boss.SetActive(false);
            return boss;
        }

        /// <summary>
        /// This builds the common enemy shape. The sprite size equals the collider diameter, so
        /// radius 0.3 gives a 0.6 by 0.6 sprite. A default EnemyTemplateConfig records the type,
        /// class and speed with no delay.
        /// </summary>
        private static GameObject Enemy(string name, string tag, float radius, EnemyType type, EnemyClass enemyClass, float speed) {
            GameObject go = Scene.Prefab(name, tag);
            go.layer = Layer.ENEMIES;
            go.Add<SpriteRenderer>().size = new Vector2(2f * radius, 2f * radius);
            go.Body(RigidbodyType2D.Dynamic);
            go.Add<CircleCollider2D>("m_Radius", radius);
            go.Add<EnemyTemplateConfig>("config", Scene.Value<EnemyTemplate>("enemyType", type, "enemyClass", enemyClass,
                "speed", speed, "delayTime", WaitTime.ZERO));
            return go;
        }

        private static GameObject ElectricMeteorPrefab() {
            // Unlike the decoy, this meteor is tagged ELECTRIC_SHOT rather than ENEMY. It gets
            // both a linear and a targeted controller, each disabled when built.
            GameObject meteor = Enemy("ElectricMeteor", TagsAndStrings.ELECTRIC_SHOT, 0.3f, EnemyType.ELECTRIC_METEOR, EnemyClass.TARGETED, 4f);
            Rigidbody2D body = meteor.GetComponent<Rigidbody2D>();
            EnemyTemplateConfig template = meteor.GetComponent<EnemyTemplateConfig>();
            meteor.Add<ElectricMeteorHealth>("myCollider", meteor.GetComponent<Collider2D>(), "template", template,
                "postFistExplosion", ELECTRIC, "postEarthExplosion", ELECTRIC, "postDeflectExplosion", ELECTRIC);
            meteor.Add<Damage>("damageAmount", 5f, "template", template);
            meteor.Add<LinearController>("body", body, "delayTime", WaitTime.ZERO).enabled = false;
            meteor.Add<TargetedController>("body", body, "delayTime", WaitTime.ZERO).enabled = false;
            return meteor;
        }

        private static GameObject DecoyMeteorPrefab() {
            // The decoy has the same size and speed as the electric meteor, but it is tagged ENEMY
            // and gets MeteorHealth, a disabled Deflectable and only the targeted controller.
            GameObject meteor = Enemy("DecoyElectricMeteor", TagsAndStrings.ENEMY, 0.3f, EnemyType.DECOY_ELECTRIC_METEOR, EnemyClass.TARGETED, 4f);
            Rigidbody2D body = meteor.GetComponent<Rigidbody2D>();
            EnemyTemplateConfig template = meteor.GetComponent<EnemyTemplateConfig>();
            meteor.Add<MeteorHealth>("myCollider", meteor.GetComponent<Collider2D>(), "template", template,
                "postFistCollision", IMPACT, "postFistExplosion", ELECTRIC, "postEarthExplosion", ELECTRIC, "postDeflectCollision", ELECTRIC);
            meteor.Add<Damage>("damageAmount", 5f, "template", template);
            meteor.Add<Deflectable>("rigidBody", body).enabled = false;
            meteor.Add<TargetedController>("body", body, "delayTime", WaitTime.ZERO).enabled = false;
            return meteor;
        }

        private static GameObject AlternatingPrefab() {
            // The emitter has no sprite, body or collider, and its config is added empty instead
            // of being filled by the Enemy helper.
            GameObject emitter = Scene.Prefab("AlternatingElectricMeteor");
            emitter.Add<AlternatingElectricMeteor>("randomXPositioning", true, "myConfig", emitter.Add<EnemyTemplateConfig>());
            return emitter;
        }

        private static GameObject StationShooterPrefab() {
            GameObject shooter = Enemy("StationShooter", TagsAndStrings.ENEMY, 0.5f, EnemyType.STATION_SHOOTER, EnemyClass.OTHER, 3f);
            Rigidbody2D body = shooter.GetComponent<Rigidbody2D>();
            // The Enemy helper made the body dynamic; the shooter switches it to kinematic
            // afterwards.
            body.bodyType = RigidbodyType2D.Kinematic;
            EnemyTemplateConfig template = shooter.GetComponent<EnemyTemplateConfig>();
            shooter.Add<DwarfHealth>("maxHealth", 20f, "myCollider", shooter.GetComponent<Collider2D>(),
                "postFistCollision", IMPACT, "postFistExplosion", ELECTRIC, "postDeflectExplosion", ELECTRIC, "postCelestialCollide", ELECTRIC);
            // The shot spawn sits 0.6 below the centre, just outside the 0.5 collider radius.
            GameObject spawn = Scene.Make("ShotSpawn", shooter, 0f, -0.6f);
            // The shot type and spawn-effect type used here are ones that ShotPools and
            // ShotSpawnPools provide.
            AutomaticShooter automatic = shooter.Add<AutomaticShooter>("startDelay", WaitTime.NONE, "shotType", ShotType.VENUS_SHOT, "shotSpawn", spawn,
                "shotSpawnEffect", ShotSpawnType.VENUS_ELECTRIC_SHOT_SPAWN, "timeBetweenShots", WaitTime.TWO, "shotSpeed", 4f, "shotDamage", 2f,
                "enemyTemplate", template);
            shooter.Add<StationShooter>("body", body, "shooter", automatic, "enemyTemplateConfig", template);
            return shooter;
        }

        /// <summary>
        /// A session prefab carries only an empty config and the session component. Callers set the
        /// session's fields afterwards through GetComponent.
        /// </summary>
        private static GameObject SessionPrefab<T>(string name) where T : EnemySession {
            GameObject session = Scene.Prefab(name);
            session.Add<EnemyTemplateConfig>();
            session.Add<T>();
            return session;
        }

        private static GameObject ShooterSession1Prefab() {
            GameObject session = SessionPrefab<StationShooterSession1>("StationShooterSession1");
            // The Set calls chain. The left and right ranges mirror each other about x 0, such as
            // -3 to -1.5 and 1.5 to 3, while the deflect ranges reach in to ±1.
            session.GetComponent<StationShooterSession1>().Set("template", session.GetComponent<EnemyTemplateConfig>())
                .Set("shooterSpawnXRangeLeft", new FloatValueRange(-3f, -1.5f)).Set("shooterSpawnXRangeRight", new FloatValueRange(1.5f, 3f))
                .Set("shooterAttackPosXRangeLeft", new FloatValueRange(-3f, -1.5f)).Set("shooterAttackPosXRangeRight", new FloatValueRange(1.5f, 3f))
                .Set("deflectSpawnXRangeLeft", new FloatValueRange(-3f, -1f)).Set("deflectSpawnXRangeRight", new FloatValueRange(1f, 3f));
            return session;
        }

        private static GameObject ShotPrefab() {
            GameObject shot = Scene.Prefab("VenusShot", TagsAndStrings.ELECTRIC_SHOT);
            shot.layer = Layer.ENEMIES;
            shot.Add<SpriteRenderer>().size = new Vector2(0.3f, 0.3f);
            Rigidbody2D body = shot.Body(RigidbodyType2D.Dynamic);
            // The collider radius of 0.15 matches the 0.3 sprite.
            shot.Add<CircleCollider2D>("m_Radius", 0.15f);
            shot.Add<LinearController>("body", body, "delayTime", WaitTime.ZERO).enabled = false;
            shot.Add<Damage>("damageAmount", 2f);
            shot.Add<Shot>("postFistCollide", ELECTRIC, "postEarthCollide", ELECTRIC);
            GameObject electricity = Scene.Make("Electricity", shot);
            // The Electricity child gets two random wait choices and the particle systems of its
            // two spark children.
            electricity.Add<Electricity>("randomWaitTimes", new WaitTime[] { WaitTime.ZERO_125, WaitTime.ZERO_250 }, "pSystems", new ParticleSystem[] {
                Scene.Make("Spark1", electricity).Add<ParticleSystem>(), Scene.Make("Spark2", electricity).Add<ParticleSystem>() });
            return shot;
        }

        private static GameObject SpawnPrefab(string name) {
            GameObject spawn = Scene.Prefab(name);
            spawn.Add<ParticleSystem>();
            spawn.Add<DisableByTime>("lifeTime", WaitTime.ZERO_500);
            return spawn;
        }

        public static EnemyPool[] EnemyPools() {
            // The pool sizes are 8 electric meteors, 6 decoys, 3 emitters and 3 station shooters,
            // plus one of each session, since the schedule spawns each session once.
            return new EnemyPool[] {
                Scene.Value<EnemyPool>("enemy", EnemyType.ELECTRIC_METEOR, "pool", Scene.Pool(ElectricMeteorPrefab(), 8)),
                Scene.Value<EnemyPool>("enemy", EnemyType.DECOY_ELECTRIC_METEOR, "pool", Scene.Pool(DecoyMeteorPrefab(), 6)),
                Scene.Value<EnemyPool>("enemy", EnemyType.ALTERNATING_ELECTRIC_METEOR, "pool", Scene.Pool(AlternatingPrefab(), 3)),
                Scene.Value<EnemyPool>("enemy", EnemyType.STATION_SHOOTER, "pool", Scene.Pool(StationShooterPrefab(), 3)),
                Scene.Value<EnemyPool>("enemy", EnemyType.STATION_SHOOTER_SESSION_1, "pool", Scene.Pool(ShooterSession1Prefab(), 1)),
                Scene.Value<EnemyPool>("enemy", EnemyType.STATION_SHOOTER_SESSION_2, "pool", Scene.Pool(SessionPrefab<StationShooterSession2>("StationShooterSession2"), 1)),
                Scene.Value<EnemyPool>("enemy", EnemyType.STATION_SHOOTER_SESSION_X, "pool", Scene.Pool(SessionX(), 1)),
            };
        }

        private static GameObject SessionX() {
            GameObject session = SessionPrefab<StationShooterSessionX>("StationShooterSessionX");
            // Session X gets the decoy meteor type, which has its own pool of 6 above.
            session.GetComponent<StationShooterSessionX>().Set("meteorType", EnemyType.DECOY_ELECTRIC_METEOR);
            return session;
        }

        public static ShotPool[] ShotPools() {
            return new ShotPool[] {
                Scene.Value<ShotPool>("shotType", ShotType.VENUS_SHOT, "pool", Scene.Pool(ShotPrefab(), 6)),
            };
        }

        public static ShotSpawnPool[] ShotSpawnPools() {
            return new ShotSpawnPool[] {
                Scene.Value<ShotSpawnPool>("shotSpawn", ShotSpawnType.VENUS_ELECTRIC_SHOT_SPAWN, "pool", Scene.Pool(SpawnPrefab("VenusElectricShotSpawn"), 4)),
                Scene.Value<ShotSpawnPool>("shotSpawn", ShotSpawnType.VENUS_DEFLECT_SHOT_SPAWN, "pool", Scene.Pool(SpawnPrefab("VenusDeflectShotSpawn"), 4)),
            };
        }
    }
}

namespace LanleVo.Start {

    using UnityEngine;

    using LanleVo.Effect;
    using LanleVo.Enemy;
    using LanleVo.Enemy.Mercury;
    using LanleVo.Health;
    using LanleVo.Moveable;
    using LanleVo.Pool;
    using LanleVo.Projectile;
    using LanleVo.Tempo;
    using LanleVo.Util;

    /// <summary>The Mercury stage: meteors, jugglers and a dwarf on a 30 s theme, then the boss Mercury.</summary>
    public static class MercuryOrbit {

        private static readonly EffectType IMPACT = EffectType.PLAYERFIST_IMPACT;

        public static GameObject Build(bool hard) {
            GameObject orbit = Scene.Prefab(hard ? "MercuryOrbitHard" : "MercuryOrbit");
            AudioSource orbitTheme = orbit.Sound("MercuryTheme", 30f);
            AudioSource bossTheme = orbit.Sound("MercuryBossTheme", 60f, 1f, true);

            VerticalBackgroundScroller background = Scene.Background("MercuryBackground", orbit, 0f, 1f, 20f, 2f);
            GameObject intro = Scene.Introduction("MercuryIntroduction", orbit, 0f);

            GameObject boss = Boss(orbit, bossTheme, hard);
            GameObject explosion = Scene.Make("MercuryExplosion", orbit);
            GameObject popping = Scene.Shown("MercuryPopping", explosion, 0f, 0f);
            GameObject expand = Scene.Shown("MercuryExpand", explosion, 0f, 0f);
            popping.SetActive(false);
            expand.SetActive(false);
            MercuryExplosion mercuryExplosion = explosion.Add<MercuryExplosion>("duration", WaitTime.THREE, "bossTransform", boss.transform,
                "expand", expand, "popping", popping, "spiralParticles", explosion.Add<ParticleSystem>("m_PlayOnAwake", false));
            explosion.Add<DisableByTime>("lifeTime", WaitTime.TWELVE);
            explosion.SetActive(false);
            boss.GetComponent<MercuryHealth>().Set("bossExplosion", explosion);

            TempoSchedule schedule = new TempoSchedule();
            schedule.tempoTimes = Schedule(hard);
            orbit.Add<OrbitController>("backgroundScroller", background,
                "orbitTheme", orbitTheme, "bossTheme", bossTheme, "tempoSchedule", schedule, "bossEntryTime", 1f,
                "boss", boss, "bossExplosion", mercuryExplosion, "orbitIntro", intro);
            return orbit;
        }

        private static TempoTime[] Schedule(bool hard) {
            float speed = hard ? 5.5f : 4f, damage = hard ? 8f : 5f;
            return new TempoTime[] {
                At(2f, Meteor(EnemyClass.LINEAR, 0f, speed, damage)),
                At(4f, Meteor(EnemyClass.TARGETED, 2.5f, speed, damage)),
                At(6f, Meteor(EnemyClass.LINEAR, -0.5f, speed, damage), Meteor(EnemyClass.LINEAR, 0.5f, speed, damage)),
                At(9f, Scene.Value<EnemyTemplate>("enemyType", EnemyType.JUGGLER_SESSION, "enemyClass", EnemyClass.SESSION,
                    "numberOfInstances", hard ? 2 : 1, "duration", 5f, "damage", damage / 2f)),
                At(16f, Scene.Value<EnemyTemplate>("enemyType", EnemyType.DWARF, "enemyClass", EnemyClass.ANCHORED,
                    "health", hard ? 200f : 100f, "lifeTime", WaitTime.EIGHT, "fireRate", hard ? WaitTime.ONE : WaitTime.ONE_500,
                    "shotSpeed", speed, "shotDamage", damage / 2f)),
                At(24f, Meteor(EnemyClass.TARGETED, -2.5f, speed, damage), Meteor(EnemyClass.LINEAR, 0f, speed, damage)),
            };
        }

        private static TempoTime At(float time, params EnemyTemplate[] enemies) {
            return Scene.Value<TempoTime>("time", time, "enemyTemplates", enemies);
        }

        private static EnemyTemplate Meteor(EnemyClass enemyClass, float x, float speed, float damage) {
            return Scene.Value<EnemyTemplate>("enemyType", EnemyType.METEOR, "enemyClass", enemyClass, "position", new Vector2(x, 9f),
                "speed", speed, "damage", damage, "delayTime", WaitTime.ZERO, "earthTarget", EarthTarget.Position.ZERO);
        }

        private static GameObject Boss(GameObject orbit, AudioSource theme, bool hard) {
            GameObject boss = Scene.Make("Mercury", orbit, 0f, 11f, TagsAndStrings.TOUGH_ENEMY);
            boss.layer = Layer.BOSS;
            boss.Add<SpriteRenderer>().size = new Vector2(3f, 3f);
            Rigidbody2D body = boss.Body(RigidbodyType2D.Dynamic);
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
            CircleCollider2D collider = boss.Add<CircleCollider2D>("m_Radius", 1.5f);
            SpringJoint2D spring = boss.Add<SpringJoint2D>("m_AutoConfigureDistance", false, "m_Distance", 0.005f, "m_Frequency", 2f, "m_DampingRatio", 0.5f);
            EnemyPositioner positioner = boss.Add<EnemyPositioner>("positions", new Vector2[] {
                new Vector2(-2f, 4f), new Vector2(0f, 4f), new Vector2(2f, 4f), new Vector2(0f, 2.5f) },
                "movementSmoothTime", 1f, "startingPositionIndex", 1, "body", body, "springJoint", spring);
            MercuryFaceAnimator face = boss.Add<MercuryFaceAnimator>("animator", boss.Add<Animator>());

            GameObject orbiter = Scene.Make("MercuryOrbiter", boss);
            Rigidbody2D orbiterBody = orbiter.Body(RigidbodyType2D.Dynamic);
            orbiterBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            MercuryOrbiter mercuryOrbiter = orbiter.Add<MercuryOrbiter>("body", orbiterBody, "wheelJoint", orbiter.Add<WheelJoint2D>("m_ConnectedRigidBody", body));

            float[] starX = { -2.5f, 2.5f };
            MercuryStar[] stars = new MercuryStar[starX.Length];
            AutomaticShooter[] shooters = new AutomaticShooter[starX.Length];
            for (int i = 0; i < stars.Length; i++) {
                GameObject star = Scene.Shown("MercuryStar" + (i + 1), orbiter, starX[i], 0f);
                Rigidbody2D starBody = star.Body(RigidbodyType2D.Dynamic);
                stars[i] = star.Add<MercuryStar>("body", starBody, "wheelJoint", star.Add<WheelJoint2D>("m_ConnectedRigidBody", orbiterBody));
                GameObject spawn = Scene.Make("ShotSpawn", star, 0f, -0.5f);
                shooters[i] = boss.Another<AutomaticShooter>("startDelay", WaitTime.NONE, "shotType", ShotType.MERCURY_SHOT, "shotSpawn", spawn,
                    "timeBetweenShots", hard ? WaitTime.ZERO_500 : WaitTime.ONE, "shotSpeed", hard ? 5f : 4f, "shotDamage", hard ? 4f : 2f);
            }

            boss.Add<MercuryController>("entryPosition", new Vector2(0f, 4f), "entranceSmoothTime", 1f,
                "starSpinStartTime", 4f, "starOrbitStartTime", 5f, "firstAttackTime", 6f, "firstMoveTime", 8f,
                "attackRestDurationRange", new WaitTime[] { WaitTime.TWO, WaitTime.THREE },
                "moveRestDurationRange", new WaitTime[] { WaitTime.TWO, WaitTime.THREE },
                "theme", theme, "body", body, "springJoint", spring, "positioner", positioner, "faceAnimator", face,
                "shooters", shooters, "mercuryStars", stars, "mercuryOrbiter", mercuryOrbiter);
            boss.Add<MercuryHealth>("maxHealth", hard ? 800f : 500f, "myCollider", collider, "postFistCollision", IMPACT,
                "postDeflectExplosion", IMPACT, "faceAnimator", face, "controller", boss.GetComponent<MercuryController>());
            boss.SetActive(false);
            return boss;
        }

        private static GameObject Enemy(string name, string tag, float radius) {
            GameObject go = Scene.Prefab(name, tag);
            go.layer = Layer.ENEMIES;
            go.Add<SpriteRenderer>();
            go.Body(RigidbodyType2D.Dynamic);
            go.Add<CircleCollider2D>("m_Radius", radius);
            go.Add<EnemyTemplateConfig>();
            return go;
        }

        private static T Health<T>(GameObject go) where T : EnemyHealth {
            return go.Add<T>("myCollider", go.GetComponent<Collider2D>(), "template", go.GetComponent<EnemyTemplateConfig>(),
                "postFistCollision", IMPACT, "postFistExplosion", IMPACT,
                "postDeflectCollision", IMPACT, "postDeflectExplosion", IMPACT, "postCelestialCollide", IMPACT, "postEarthExplosion", IMPACT);
        }

        private static GameObject MeteorPrefab() {
            GameObject meteor = Enemy("Meteor", TagsAndStrings.ENEMY, 0.4f);
            Rigidbody2D body = meteor.GetComponent<Rigidbody2D>();
            GameObject trail = Scene.Make("MeteorTrail", meteor);
            trail.Add<TrailRotate>("body", body);
            meteor.Add<Meteor>("animator", meteor.Add<Animator>(),
                "innerTrail", Scene.Make("InnerTrail", trail).Add<ParticleSystem>(), "deflectedInnerTrailColor", Color.cyan,
                "outerTrail", Scene.Make("OuterTrail", trail).Add<ParticleSystem>(), "deflectedOuterTrailColor", Color.blue);
            Health<MeteorHealth>(meteor);
            meteor.Add<Damage>("damageAmount", 5f, "template", meteor.GetComponent<EnemyTemplateConfig>());
            meteor.Add<Deflectable>("rigidBody", body).enabled = false;
            meteor.Add<LinearController>("body", body, "delayTime", WaitTime.ZERO).enabled = false;
            meteor.Add<TargetedController>("body", body, "delayTime", WaitTime.ZERO).enabled = false;
            return meteor;
        }

        private static GameObject JugglerPrefab() {
            GameObject juggler = Enemy("Juggler", TagsAndStrings.ENEMY, 0.5f);
            juggler.GetComponent<EnemyTemplateConfig>().Set("config", Scene.Value<EnemyTemplate>("enemyType", EnemyType.JUGGLER, "enemyClass", EnemyClass.OTHER));
            juggler.Add<Damage>("damageAmount", 2f, "template", juggler.GetComponent<EnemyTemplateConfig>());
            juggler.Add<Juggler>("colorList", new Color[] { Color.white, Color.yellow, Color.red }, "body", juggler.GetComponent<Rigidbody2D>(),
                "svgRenderer", juggler.Add<SVGImporter.SVGRenderer>(), "health", Health<JugglerHealth>(juggler), "hitsToDestroy", 3);
            return juggler;
        }

        private static GameObject JugglerSessionPrefab() {
            GameObject session = Scene.Prefab("JugglerSession");
            session.Add<JugglerSession>("template", session.Add<EnemyTemplateConfig>());
            return session;
        }

        private static GameObject DwarfPrefab() {
            GameObject dwarf = Enemy("Dwarf", TagsAndStrings.TOUGH_ENEMY, 0.5f);
            Rigidbody2D body = dwarf.GetComponent<Rigidbody2D>();
            EnemyTemplateConfig template = dwarf.GetComponent<EnemyTemplateConfig>();
            SpringJoint2D spring = dwarf.Add<SpringJoint2D>("m_AutoConfigureDistance", false, "m_Distance", 0.005f, "m_Frequency", 2f, "m_DampingRatio", 0.5f);
            GameObject spawn = Scene.Make("ShotSpawn", dwarf, 0f, -0.6f);
            AutomaticShooter shooter = dwarf.Add<AutomaticShooter>("startDelay", WaitTime.NONE, "shotType", ShotType.DWARF_SHOT, "shotSpawn", spawn,
                "timeBetweenShots", WaitTime.ONE_500, "shotSpeed", 4f, "shotDamage", 2f, "enemyTemplate", template);
            GameObject moon = Scene.Shown("DwarfMoon", dwarf, 1f, 0f);
            Orbiter orbiter = moon.Add<Orbiter>("body", moon.Body(RigidbodyType2D.Dynamic), "rotationSpeedRange", new FloatValueRange(90f, 180f),
                "wheelJoint", moon.Add<WheelJoint2D>("m_ConnectedRigidBody", body, "m_Anchor", new Vector2(-1f, 0f)));
            dwarf.Add<Dwarf>("body", body, "springJoint", spring, "shooter", shooter, "orbiter", orbiter,
                "lifetime", WaitTime.EIGHT, "health", Health<DwarfHealth>(dwarf));
            return dwarf;
        }

        private static GameObject ShotPrefab(string name) {
            GameObject shot = Scene.Prefab(name, TagsAndStrings.ENEMY_PROJECTILE);
            shot.Add<SpriteRenderer>().size = new Vector2(0.3f, 0.3f);
            Rigidbody2D body = shot.Body(RigidbodyType2D.Dynamic);
            shot.Add<CircleCollider2D>("m_Radius", 0.15f);
            shot.Add<LinearController>("body", body, "delayTime", WaitTime.ZERO).enabled = false;
            shot.Add<Damage>("damageAmount", 2f);
            shot.Add<Shot>("postFistCollide", IMPACT, "postEarthCollide", IMPACT);
            return shot;
        }

        public static EnemyPool[] EnemyPools() {
            return new EnemyPool[] {
                Scene.Value<EnemyPool>("enemy", EnemyType.METEOR, "pool", Scene.Pool(MeteorPrefab(), 6)),
                Scene.Value<EnemyPool>("enemy", EnemyType.JUGGLER, "pool", Scene.Pool(JugglerPrefab(), 4)),
                Scene.Value<EnemyPool>("enemy", EnemyType.JUGGLER_SESSION, "pool", Scene.Pool(JugglerSessionPrefab(), 2)),
                Scene.Value<EnemyPool>("enemy", EnemyType.DWARF, "pool", Scene.Pool(DwarfPrefab(), 2)),
            };
        }

        public static ShotPool[] ShotPools() {
            return new ShotPool[] {
                Scene.Value<ShotPool>("shotType", ShotType.MERCURY_SHOT, "pool", Scene.Pool(ShotPrefab("MercuryShot"), 8)),
                Scene.Value<ShotPool>("shotType", ShotType.DWARF_SHOT, "pool", Scene.Pool(ShotPrefab("DwarfShot"), 6)),
            };
        }

        public static ShotSpawnPool[] ShotSpawnPools() {
            return new ShotSpawnPool[0];
        }
    }
}

/*
 * Builds the Mars orbit's object tree in code, along with the pools of enemies and shots its
 * spawns draw from. Build creates the orbit root, music, background and intro, then calls Boss for
 * the Mars rig. It wires the boss, the boss explosion and the timed spawn list from Schedule into
 * one OrbitController. Boss and its Arm class join kinematic and dynamic bodies with a spring and
 * hinges and hand them to a MarsController through chained Set calls. Each pool method makes one
 * inactive object per enemy or shot kind, and the schedule reuses the same EnemyTemplate builders
 * the pools use.
 */
namespace LanleVo.Start {

    using SVGImporter;
    using UnityEngine;

    using LanleVo.Effect;
    using LanleVo.Enemy;
    using LanleVo.Enemy.Mars;
    using LanleVo.Health;
    using LanleVo.Pool;
    using LanleVo.Projectile;
    using LanleVo.Tempo;
    using LanleVo.Util;

    /// <summary>
    /// The Mars orbit: crystals, wing shooters, arc stars and electric mines on the theme's schedule, then
    /// Mars, a planet on a spring under a moving anchor, with two jointed arms that weave and punch and a
    /// sore that turns around it on a motorised hinge.
    /// </summary>
    public static class MarsOrbit {

        /// <summary>
        /// Where Mars first appears, well above BattlePosition. The anchor, planet, sore,
        /// shoulders, elbows and fists are all laid out as offsets from this point, so moving it
        /// moves the whole rig together.
        /// </summary>
        public static readonly Vector2 Entry = new Vector2(0f, 12f);
        public static readonly Vector2 BattlePosition = new Vector2(0f, 2.5f);
        /// <summary>
        /// Sets the planet's collider radius and 2.5 sprite diameter, the sore's hinge distance and
        /// the shoulders' x offset, so changing it rescales those parts consistently.
        /// </summary>
        public const float PlanetRadius = 1.25f;
        /// <summary>
        /// The hinge point every arc star swings about. Arc starts the star at (-8, 4.475), exactly
        /// ArcRadius to the left of this point at the same height.
        /// </summary>
        public static readonly Vector2 ArcAnchor = new Vector2(0f, 4.475f);
        public const float ArcRadius = 8f;

        public static GameObject Build(bool hard) {
            // The same hard flag also flows into Boss, for health and fist damage, and into
            // Schedule, for spawns and shots.
            GameObject orbit = Scene.Prefab(hard ? "MarsOrbitHard" : "MarsOrbit");
            AudioSource theme = orbit.Sound("MarsTheme", 24f);
            AudioSource bossTheme = orbit.Sound("MarsBossTheme", 40f, 1f, true);

            VerticalBackgroundScroller background = Scene.Background("MarsBackground", orbit, 0f, 1f, 12f, 2f);
            GameObject intro = Scene.Introduction("MarsIntro", orbit, 2f);

            // Boss must run before the explosion is built, because the explosion needs the planet
            // transform that Boss returns through its out parameter.
            GameObject boss = Boss(orbit, hard, bossTheme, out Transform planet);

            GameObject explosion = Shown("MarsExplosion", orbit, 0f, 0f, new Vector2(3f, 3f));
            GameObject twinkle = Shown("Twinkle", explosion, 0f, 1f, Vector2.one);
            twinkle.SetActive(false);
            // The explosion gets the planet's transform as its boss transform, its own knockout,
            // descent and twinkle sounds, and the twinkle child, which starts hidden.
            MarsExplosion marsExplosion = explosion.Add<MarsExplosion>("duration", WaitTime.EIGHT, "bossTransform", planet,
                "knockout", explosion.Sound("MarsKnockout", 1.5f), "descent", explosion.Sound("MarsDescent", 3.5f),
                "twinkle", twinkle, "twinkleAudio", explosion.Sound("MarsTwinkle", 1f));
            explosion.SetActive(false);
            // Boss has already deactivated the boss tree, so the sore's MarsSore is found with
            // includeInactive true; without that flag the search would skip it.
            boss.GetComponentInChildren<MarsSore>(true).Set("bossExplosion", explosion);

            TempoSchedule schedule = new TempoSchedule();
            schedule.tempoTimes = Schedule(hard);
            // The boss, its theme, the explosion and the schedule all meet in this one controller,
            // which is given a boss entry time of 6.
            orbit.Add<OrbitController>("backgroundScroller", background,
                "orbitTheme", theme, "bossTheme", bossTheme, "tempoSchedule", schedule,
                "bossEntryTime", 6f, "boss", boss, "bossExplosion", marsExplosion, "orbitIntro", intro);
            return orbit;
        }

        private static TempoTime[] Schedule(bool hard) {
            // Hard mode uses WaitTime.ONE between shots and 4 damage, easy mode TWO and 2. These
            // values reach every shooter in the list, including those in the entries both modes
            // share.
            WaitTime fireRate = hard ? WaitTime.ONE : WaitTime.TWO;
            float shotDamage = hard ? 4f : 2f;
            TempoTime[] easy = {
                At(2f, Falling(EnemyType.CRYSTAL, -3f, 2f), Falling(EnemyType.CRYSTAL, 3f, 2f)),
                At(4f, Shooter(0f, fireRate, shotDamage)),
                At(7f, Arc()),
                At(9f, Mine(-2f, 3f), Mine(2f, 3f)),
                At(12f, Shooter(-1.1f, fireRate, shotDamage), Shooter(1.1f, fireRate, shotDamage)),
                At(14f, Arc()),
                At(16f, Falling(EnemyType.CRYSTAL, -3f, 2f), Falling(EnemyType.CRYSTAL, 3f, 2f), Mine(-1.5f, 1f))
            };
            if (!hard) {
                return easy;
            }
            // Hard mode copies the seven easy entries and appends two more, at 18 and 20 seconds,
            // making nine. The array must grow by exactly the number of entries written after the
            // copy.
            TempoTime[] more = new TempoTime[easy.Length + 2];
            easy.CopyTo(more, 0);
            more[easy.Length] = At(18f, Shooter(-0.6f, fireRate, shotDamage), Shooter(0.6f, fireRate, shotDamage), Arc());
            more[easy.Length + 1] = At(20f, Mine(-2f, 1f), Mine(2f, 1f), Falling(EnemyType.CRYSTAL, -3f, 3f));
            return more;
        }

        /// <summary>
        /// Every template passed here spawns together at the given time; params lets a call list
        /// any number of them.
        /// </summary>
        private static TempoTime At(float time, params EnemyTemplate[] enemies) {
            return Scene.Value<TempoTime>("time", time, "enemyTemplates", enemies);
        }

        private static EnemyTemplate Falling(EnemyType type, float x, float speed) {
            // Every falling enemy starts at y 9.5 with no delay; only the x and the speed differ.
            return Scene.Value<EnemyTemplate>("enemyType", type, "enemyClass", EnemyClass.LINEAR, "position", new Vector2(x, 9.5f),
                "speed", speed, "delayTime", WaitTime.ZERO);
        }

        private static EnemyTemplate Shooter(float x, WaitTime fireRate, float shotDamage) {
            // Shooters fall at 1.5, slower than the crystals' 2. Their firing values are set on
            // the template after the common falling template is built.
            EnemyTemplate template = Falling(EnemyType.WING_SHOOTER, x, 1.5f);
            template.FireRate = fireRate;
            template.ShotSpeed = 4f;
            template.ShotDamage = shotDamage;
            return template;
        }

        /// <summary>A mine laid in the field, where it spins until it explodes.</summary>
        private static EnemyTemplate Mine(float x, float y) {
            return Scene.Value<EnemyTemplate>("enemyType", EnemyType.ELECTRIC_MINE, "enemyClass", EnemyClass.OTHER,
                "position", new Vector2(x, y), "lifeTime", WaitTime.FOUR);
        }

        /// <summary>
        /// A star on a hinge, swinging in from the left beyond the play area, low over the Earth, and out to the right. Its
        /// centre passes 1.6 from the Earth's at home, where the radii make 1.8, but 1.9 or more from an Earth weaved 2.4 aside.
        /// </summary>
        public static EnemyTemplate Arc() {
            // Anchor and connected anchor are the same point. For the hinge to hold the star on an
            // 8-unit circle around it, the starting position must stay ArcRadius from ArcAnchor.
            return Scene.Value<EnemyTemplate>("enemyType", EnemyType.ARC_STAR, "enemyClass", EnemyClass.ANCHORED,
                "position", new Vector2(-ArcRadius, ArcAnchor.y), "anchor", ArcAnchor, "connectedAnchor", ArcAnchor,
                "speed", 1f, "delayTime", WaitTime.ZERO);
        }

        // ---- the boss ---------------------------------------------------------------------------

        private static GameObject Boss(GameObject orbit, bool hard, AudioSource bossTheme, out Transform planetTransform) {
            GameObject boss = Scene.Make("Mars", orbit);
            boss.Body(RigidbodyType2D.Kinematic);

            // The anchor is kinematic, so neither the spring nor collisions move it. The planet
            // hangs from it and follows whatever moves the anchor.
            GameObject anchor = Scene.Make("MarsAnchor", boss, Entry.x, Entry.y);
            Rigidbody2D anchorBody = anchor.Body(RigidbodyType2D.Kinematic);

            GameObject planet = Shown("MarsPlanet", boss, Entry.x, Entry.y, Vector2.one * 2f * PlanetRadius, TagsAndStrings.TOUGH_ENEMY);
            planetTransform = planet.transform;
            // At mass 50 the planet far outweighs the 0.5 sore. Its rotation is frozen, so hits
            // push it around but do not spin it.
            Rigidbody2D planetBody = planet.Body(RigidbodyType2D.Dynamic);
            planetBody.mass = 50f;
            planetBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            CircleCollider2D planetCollider = planet.Add<CircleCollider2D>("m_Radius", PlanetRadius);
            // Automatic configuration is off, so the joint keeps these values. It pulls the
            // planet's centre toward the anchor's centre with a rest length of 0.005, at 2 Hz and
            // a damping ratio of 1, so the planet settles on the anchor without bouncing.
            SpringJoint2D spring = planet.Add<SpringJoint2D>("m_ConnectedRigidBody", anchorBody,
                "m_AutoConfigureConnectedAnchor", false, "m_ConnectedAnchor", Vector2.zero,
                "m_AutoConfigureDistance", false, "m_Distance", 0.005f, "m_Frequency", 2f, "m_DampingRatio", 1f);
            MarsFaceAnimator face = planet.Add<MarsFaceAnimator>("animator", planet.Add<Animator>());
            GameObject thud = Scene.Make("MarsThud", planet);
            thud.Sound("MarsThud1", 0.5f);
            thud.Sound("MarsThud2", 0.5f);
            // The thud audio collects every AudioSource on the thud object, so both Sound calls
            // above must run before this line.
            planet.Add<MarsBodyThud>("thudEffect", thud.Add<MarsBodyThudAudio>("audioSounds", thud.GetComponents<AudioSource>()));
            // The dizzy stars sit 1.75 above the planet's centre, 0.5 over its top edge.
            GameObject dizzyStars = Shown("DizzyStars", planet, 0f, PlanetRadius + 0.5f, new Vector2(2f, 0.5f));
            dizzyStars.SetActive(false);

            // The sore starts at y 10.75, on the bottom edge of the planet centred at 12.
            GameObject sore = Shown("MarsSore", boss, Entry.x, Entry.y - PlanetRadius, Vector2.one * 0.8f, TagsAndStrings.TOUGH_ENEMY);
            sore.Body(RigidbodyType2D.Dynamic).mass = 0.5f;
            CircleCollider2D soreCollider = sore.Add<CircleCollider2D>("m_Radius", 0.4f);
            // The hinge point sits 1.25 above the sore's centre and is pinned to the planet's
            // centre, so the sore can only turn around the planet at the planet's radius. Turning
            // off automatic configuration keeps it pinned to that centre.
            HingeJoint2D soreHinge = sore.Add<HingeJoint2D>("m_ConnectedRigidBody", planetBody, "m_Anchor", new Vector2(0f, PlanetRadius),
                "m_AutoConfigureConnectedAnchor", false, "m_ConnectedAnchor", Vector2.zero);
            MarsSoreController soreController = sore.Add<MarsSoreController>("soreHingeJoint", soreHinge, "soreCollider", soreCollider);

            MarsController mars = boss.Add<MarsController>();
            sore.Add<MarsSore>("maxHealth", hard ? 150f : 100f, "rootObject", boss, "myCollider", soreCollider,
                "postFistCollision", EffectType.PLAYERFIST_IMPACT,
                "marsController", mars, "faceAnimator", face, "punchedDizzyAudio", sore.Sound("MarsDizzy", 1f), "bodyCollider", planetCollider);

            // Fist damage doubles in hard mode, as the sore's health rises from 100 to 150.
            float damage = hard ? 10f : 5f;
            // Side -1 builds the left arm and 1 the right; both hang from the same planet body.
            Arm left = new Arm(boss, planet, planetBody, -1f, damage);
            Arm right = new Arm(boss, planet, planetBody, 1f, damage);

            GameObject fistBoundary = Scene.Make("MarsFistBoundary", boss, 0f, 0f, "MarsFistBoundary");
            fistBoundary.Add<BoxCollider2D>("m_Size", new Vector2(9f, 16f), "m_IsTrigger", true);
            // Every boss part gets the boss layer, including inactive ones, except the 9 by 16
            // trigger boundary, which stays on layer 0. Any part added to the boss tree after this
            // loop would keep its default layer.
            foreach (Transform part in boss.GetComponentsInChildren<Transform>(true)) {
                part.gameObject.layer = part == fistBoundary.transform ? 0 : Layer.BOSS;
            }

            // MarsController gets the rig's bodies, the spring and the anchor, and the sore hinge
            // twice, directly and through WeakSpot. It also gets the arms' bodies, punches and
            // fist colliders, and weave circles whose right offset of PI keeps the fists half a
            // turn apart. Offensive positions sit at x ±0.5, y 2.5, lower and closer in than the
            // defensive ones at x ±1.5, y 4.5.
            mars.Set("initialBattlePosition", BattlePosition).Set("planetBody", planetBody).Set("planetSpringJoint", spring)
                .Set("anchorBody", anchorBody)
                .Set("arms", Scene.Value<MarsArms>("left", left.Bodies(), "right", right.Bodies()))
                .Set("attacks", Scene.Value<MarsAttacks>(
                    "straights", Scene.Value<MarsStraights>("left", left.Straight, "right", right.Straight),
                    "hooks", Scene.Value<MarsHooks>("left", left.Hook, "right", right.Hook)))
                .Set("weaveConfig", Scene.Value<WeaveConfiguration>("leftConfig", left.Weave(0f), "rightConfig", right.Weave(Mathf.PI)))
                .Set("positioning", Scene.Value<MarsPositioning>("movementSmoothTime", 0.5f,
                    "offensiveStanceTimeRange", new WaitTime[] { WaitTime.ZERO_500, WaitTime.ONE },
                    "offensivePositions", new MarsPosition[] { Position(MarsPositionType.LEFT, -0.5f, 2.5f), Position(MarsPositionType.RIGHT, 0.5f, 2.5f) },
                    "defensiveStanceTimeRange", new WaitTime[] { WaitTime.ONE, WaitTime.TWO },
                    "defensivePositions", new MarsPosition[] { Position(MarsPositionType.LEFT, -1.5f, 4.5f), Position(MarsPositionType.RIGHT, 1.5f, 4.5f) }))
                .Set("stunConfiguration", Scene.Value<StunConfiguration>("stunnedTimeRange", new WaitTime[] { WaitTime.FIVE },
                    "leftUpperArmAngle", -30f, "rightUpperArmAngle", 30f,
                    "stunMovement", Scene.Value<StunMovement>("movementSpeed", 1f, "movementSmoothTime", 0.5f,
                        "weaveRange", new FloatValueRange(-1.5f, 1.5f), "k", 0f, "h", 1.5f, "a", 0.25f)))
                .Set("weakSpot", Scene.Value<WeakSpot>("rotationSpeedRange", new FloatValueRange(45f, 90f),
                    "rotationTime", new WaitTime[] { WaitTime.TWO, WaitTime.THREE }, "hingeJoint", soreHinge))
                .Set("faceAnimator", face).Set("dizzyStars", dizzyStars).Set("soreController", soreController)
                .Set("fistColliders", Scene.Value<FistColliders>("left", left.FistCollider, "right", right.FistCollider))
                .Set("marsAnimator", boss.Add<Animator>()).Set("track", bossTheme);
            // The boss is returned inactive, which is why callers must search it with
            // includeInactive.
            boss.SetActive(false);
            return boss;
        }

        private static MarsPosition Position(MarsPositionType side, float x, float y) {
            return Scene.Value<MarsPosition>("side", side, "position", new Vector2(x, y));
        }

        /// <summary>
        /// One arm, a chain of hinged bodies from the shoulder on the planet's side to the fist, folded at the
        /// elbow; stretched, it reaches farther than a straight. side is -1 for the left, 1 for the right.
        /// </summary>
        private sealed class Arm {
            /// <summary>
            /// The five bodies run in chain order, each one hinged to the one before it, with the
            /// shoulder hinged to the planet.
            /// </summary>
            private readonly Rigidbody2D shoulder, upperArm, elbow, lowerArm, fist;
            /// <summary>
            /// The fist's rest point, a child of the planet, so it travels with the planet. Both
            /// punches and the weave use it as their centre.
            /// </summary>
            private readonly Transform home;
            public readonly EnemyStraight Straight;
            public readonly EnemyHook Hook;
            public readonly Collider2D FistCollider;

            public Arm(GameObject boss, GameObject planet, Rigidbody2D planetBody, float side, float damage) {
                string name = side < 0f ? "Left" : "Right";
                // For the right arm (side 1), the shoulder is at (1.25, 11.5), the elbow at (4.9,
                // 11.74) and the fist at (2, 9.5). The left arm mirrors these in x.
                Vector2 s = Entry + new Vector2(side * PlanetRadius, -0.5f);
                Vector2 f = Entry + new Vector2(side * 2f, -2.5f);
                Vector2 e = Entry + new Vector2(side * 4.9f, -0.26f);
                // Home uses the same offset from the planet as f does from Entry, so each fist
                // starts exactly on its home.
                home = Scene.Make(name + "FistHome", planet, side * 2f, -2.5f).transform;
                shoulder = Link(name + "Shoulder", boss, s, s, planetBody, 0.3f);
                // The upper and lower arm bodies sit at the midpoints of their segments. Their
                // lengths are about 3.66 and 4.0, a chain of about 7.7, while the shoulder is only
                // about 2.1 from the fist. That is why the arm is folded at the elbow.
                upperArm = Link(name + "UpperArm", boss, (s + e) / 2f, s, shoulder, 0.4f);
                elbow = Link(name + "Elbow", boss, e, e, upperArm, 0.3f);
                lowerArm = Link(name + "LowerArm", boss, (e + f) / 2f, e, elbow, 0.4f);
                fist = Link(name + "Fist", boss, f, f, lowerArm, 1f);
                GameObject fistObject = fist.gameObject;
                fistObject.tag = TagsAndStrings.ENEMY_FIST;
                FistCollider = fistObject.Add<CircleCollider2D>("m_Radius", 0.5f);
                // One Damage component is shared by the straight and the hook, each setting its
                // own amount.
                Damage punchDamage = fistObject.Add<Damage>();
                Straight = fistObject.Add<EnemyStraight>("fistAnchor", home, "fist", fist, "punchDamage", punchDamage,
                    "punchSmoothValue", 0.1f, "punchDamageAmount", damage, "punchTimeLimit", 1.5f,
                    "punchTargetXRange", new FloatValueRange(-0.75f, 0.75f), "shoulder", shoulder.transform);
                // The hook's numbers flip sign with side and its side is the opposite one. The
                // left arm (-1) gets sharpness 0.3, hookX 1.4, limit 0.5 and Side.RIGHT; the right
                // arm gets the negatives and Side.LEFT.
                Hook = fistObject.Add<EnemyHook>("fistAnchor", home, "fist", fist, "punchDamage", punchDamage,
                    "punchSmoothValue", 0.05f, "punchDamageAmount", damage, "punchTimeLimit", 1.5f,
                    "hookSpeed", 6f, "hookSharpness", -side * 0.3f, "hookX", -side * 1.4f,
                    "side", side < 0f ? SideUtil.Side.RIGHT : SideUtil.Side.LEFT, "hookLimit", -side * 0.5f, "fistCollider", FistCollider);
                fistObject.Add<MarsFist>();
            }

            /// <summary>A body at center whose hinge pins the point pivot to the body before it in the chain.</summary>
            private static Rigidbody2D Link(string name, GameObject boss, Vector2 center, Vector2 pivot, Rigidbody2D previous, float size) {
                GameObject go = Shown(name, boss, center.x, center.y, Vector2.one * size);
                Rigidbody2D body = go.Body(RigidbodyType2D.Dynamic);
                // The hinge anchor is the pivot's offset from the body's centre. Shoulder and fist
                // pivot at their own centres, while each limb pivots at its upper end. The
                // connected anchor is not set here, unlike the sore's hinge.
                go.Add<HingeJoint2D>("m_ConnectedRigidBody", previous, "m_Anchor", pivot - center);
                return body;
            }

            public MarsArm Bodies() {
                return Scene.Value<MarsArm>("shoulder", shoulder, "upperArm", upperArm, "elbow", elbow, "lowerArm", lowerArm, "fist", fist);
            }

            public CircleWeaveConfig Weave(float angleOffset) {
                // Each fist weaves on a 0.25-radius circle around its home; the caller's angle
                // offset sets its phase.
                return Scene.Value<CircleWeaveConfig>("weaveCenter", home, "weaveSpeed", 3f, "weaveSmoothTime", 0.1f,
                    "radius", 0.25f, "angleOffset", angleOffset);
            }
        }

        // ---- the pooled kinds -------------------------------------------------------------------

        public static EnemyPool[] EnemyPools() {
            // One pool per enemy kind the schedule spawns: 3 arc stars, 6 crystals, 4 wing
            // shooters and 6 mines.
            return new EnemyPool[] {
                Scene.Value<EnemyPool>("enemy", EnemyType.ARC_STAR, "pool", Scene.Pool(ArcStar(), 3)),
                Scene.Value<EnemyPool>("enemy", EnemyType.CRYSTAL, "pool", Scene.Pool(Crystal(), 6)),
                Scene.Value<EnemyPool>("enemy", EnemyType.WING_SHOOTER, "pool", Scene.Pool(WingShooter(), 4)),
                Scene.Value<EnemyPool>("enemy", EnemyType.ELECTRIC_MINE, "pool", Scene.Pool(ElectricMine(), 6))
            };
        }

        public static ShotPool[] ShotPools() {
            return new ShotPool[] { Scene.Value<ShotPool>("shotType", ShotType.MARS_SHOT, "pool", Scene.Pool(MarsShot(), 8)) };
        }

        public static ShotSpawnPool[] ShotSpawnPools() {
            // Mars has no shot spawns, so an empty array is returned rather than null.
            return new ShotSpawnPool[0];
        }

        /// <summary>
        /// A pooled enemy on the enemies' layer, left inactive: a dynamic body without gravity, a circle collider, its template
        /// (what the orbit's schedule does not set) and, for a falling one, a linear mover left off.
        /// </summary>
        private static GameObject Pooled(string name, string tag, float radius, EnemyTemplate config, out Rigidbody2D body) {
            GameObject go = Scene.Prefab(name, tag);
            go.layer = Layer.ENEMIES;
            body = go.Body(RigidbodyType2D.Dynamic);
            go.Add<CircleCollider2D>("m_Radius", radius);
            go.Add<EnemyTemplateConfig>("config", config);
            // Only linear templates get a mover, added disabled. Mines, whose class is OTHER, get
            // none.
            if (config.EnemyClass == EnemyClass.LINEAR) {
                go.Add<LinearController>("body", body, "delayTime", WaitTime.ZERO).enabled = false;
            }
            go.SetActive(false);
            return go;
        }

        private static GameObject Crystal() {
            // The template's x of 0 is only the pool's default; the schedule's Falling calls give
            // each spawn its own x. The 0.8 sprite matches the 0.4 collider radius.
            GameObject go = Pooled("Crystal", TagsAndStrings.ENEMY, 0.4f, Falling(EnemyType.CRYSTAL, 0f, 2f), out _);
            go.Add<SpriteRenderer>().size = Vector2.one * 0.8f;
            go.Add<CrystalHealth>("myCollider", go.GetComponent<Collider2D>(), "postFistCollision", EffectType.PLAYERFIST_IMPACT);
            return go;
        }

        private static GameObject WingShooter() {
            GameObject go = Pooled("WingShooter", TagsAndStrings.ENEMY, 0.5f, Falling(EnemyType.WING_SHOOTER, 0f, 1.5f), out _);
            SVGRenderer art = go.Add<SVGRenderer>();
            // The shot spawn sits 0.75 below the centre, outside the 0.5 collider.
            GameObject shotSpawn = Scene.Make("ShotSpawn", go, 0f, -0.75f);
            go.Add<Damage>("damageAmount", 5f);
            go.Add<MeteorHealth>("myCollider", go.GetComponent<Collider2D>(),
                "postFistCollision", EffectType.PLAYERFIST_IMPACT, "postEarthExplosion", EffectType.PLAYERFIST_IMPACT);
            // These defaults match the easy schedule's shot values: TWO between shots, speed 4,
            // damage 2.
            AutomaticShooter shooter = go.Add<AutomaticShooter>("shotType", ShotType.MARS_SHOT, "shotSpawn", shotSpawn,
                "startDelay", WaitTime.ZERO_250, "timeBetweenShots", WaitTime.TWO, "shotSpeed", 4f, "shotDamage", 2f,
                "enemyTemplate", go.GetComponent<EnemyTemplateConfig>());
            go.Add<WingShooter>("svgRenderer", art, "shooter", shooter);
            return go;
        }

        /// <summary>
        /// An electric mine, general for every orbit that pools it: laid where its template or dropper puts it, it
        /// spins, explodes after its template's lifetime and electrocutes what touches it.
        /// </summary>
        private static GameObject ElectricMine() {
            // Built from Mine(0, 0), so its class is OTHER and no linear mover is added. The
            // mine's body is passed on to ElectricMine.
            GameObject go = Pooled("ElectricMine", TagsAndStrings.ELECTRIC_SHOT, 0.4f, Mine(0f, 0f), out Rigidbody2D body);
            go.Add<SpriteRenderer>().size = Vector2.one * 0.8f;
            go.Add<Damage>("damageAmount", 5f);
            // Fist, Earth and deflect hits all end in the same electric explosion.
            ElectricMeteorHealth health = go.Add<ElectricMeteorHealth>("myCollider", go.GetComponent<Collider2D>(),
                "postFistExplosion", EffectType.ELECTRIC_EXPLOSION, "postEarthExplosion", EffectType.ELECTRIC_EXPLOSION,
                "postDeflectExplosion", EffectType.ELECTRIC_EXPLOSION);
            go.Add<ElectricMine>("body", body, "health", health, "rotationSpeedRange", new FloatValueRange(90f, 180f));
            return go;
        }

        /// <summary>The hinge pins the root at the template's anchor and turns it; the star, a child, swings with it.</summary>
        private static GameObject ArcStar() {
            // Not built through Pooled, because the body and hinge stay on the root while the
            // collider and health sit on the star child.
            GameObject go = Scene.Prefab("ArcStar");
            go.Body(RigidbodyType2D.Dynamic);
            HingeJoint2D hinge = go.Add<HingeJoint2D>();
            EnemyTemplateConfig config = go.Add<EnemyTemplateConfig>("config", Scene.Value<EnemyTemplate>("enemyType", EnemyType.ARC_STAR,
                "enemyClass", EnemyClass.ANCHORED, "delayTime", WaitTime.ZERO));
            // The star hangs 1 below the root, and its 0.6 collider matches the 1.2 sprite. Only
            // the star gets the ENEMY tag; both objects go on the enemies layer.
            GameObject star = Shown("Star", go, 0f, -1f, Vector2.one * 1.2f, TagsAndStrings.ENEMY);
            go.layer = star.layer = Layer.ENEMIES;
            Collider2D starCollider = star.Add<CircleCollider2D>("m_Radius", 0.6f);
            star.Add<EnemyHealth>("rootObject", go, "myCollider", starCollider);
            star.Add<Damage>("damageAmount", 5f);
            // The root gets a second EnemyHealth with no fields set, besides the star's, which
            // points back to this root.
            go.Add<EnemyHealth>();
            go.Add<ArcStar>("delayTime", WaitTime.ZERO, "rotationDirection", RotationDirection.COUNTER_CLOCKWISE, "arcStarBody", star,
                "enemyTemplateConfig", config, "arcHingeJoint", hinge);
            go.SetActive(false);
            return go;
        }

        private static GameObject MarsShot() {
            GameObject go = Scene.Prefab("MarsShot", TagsAndStrings.ENEMY_PROJECTILE);
            go.layer = Layer.ENEMIES;
            Rigidbody2D body = go.Body(RigidbodyType2D.Dynamic);
            go.Add<CircleCollider2D>("m_Radius", 0.2f);
            go.Add<SpriteRenderer>().size = Vector2.one * 0.4f;
            go.Add<Shot>("postFistCollide", EffectType.PLAYERFIST_IMPACT, "postEarthCollide", EffectType.PLAYERFIST_IMPACT);
            go.Add<Damage>("damageAmount", 2f);
            // Like the falling enemies, a shot gets a linear mover that starts disabled.
            go.Add<LinearController>("body", body, "delayTime", WaitTime.ZERO).enabled = false;
            go.SetActive(false);
            return go;
        }

        private static GameObject Shown(string name, GameObject parent, float x, float y, Vector2 size, string tag = null) {
            // The sprite's size is set by hand, so its visual diameter is chosen separately from
            // any collider radius added later.
            GameObject go = Scene.Make(name, parent, x, y, tag);
            go.Add<SpriteRenderer>().size = size;
            return go;
        }
    }
}

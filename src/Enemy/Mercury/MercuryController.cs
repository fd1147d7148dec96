/*
 * Runs the Mercury boss fight. On enable it resets the body to its starting point and glides it to
 * the entry position, dragging the spring joint's anchor along. It then waits on points in the
 * theme track to start the stars spinning, start them orbiting, begin attacking and begin moving.
 * Attacks and moves then loop independently: each attack runs the shooters and star motion for a
 * random time, stops them all, rests and attacks again, while each move waits for the positioner
 * to finish, rests and moves again. Defeated stops every loop, freezes the body and stops
 * shooting.
 */
using System.Collections;
using UnityEngine;
using LanleVo.Tempo;
using LanleVo.Util;

namespace LanleVo.Enemy.Mercury
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(SpringJoint2D))]
    [RequireComponent(typeof(EnemyPositioner))]
    public class MercuryController : BossController
    {
        [SerializeField] private FloatValueRange attackDurationRange = new FloatValueRange(3f, 8f);
        [SerializeField] private FloatValueRange starSpinSpeedRange = new FloatValueRange(200f, 500f);
        [SerializeField] private FloatValueRange starOrbitSpeedRange = new FloatValueRange(750f, 1000f);
        [SerializeField] private Vector2 entryPosition;
        [SerializeField] private float entranceSmoothTime;
        [SerializeField] private float starSpinStartTime;
        [SerializeField] private float starOrbitStartTime;
        [SerializeField] private float firstAttackTime;
        [SerializeField] private float firstMoveTime;
        [SerializeField] private WaitTime[] attackRestDurationRange;
        [SerializeField] private WaitTime[] moveRestDurationRange;
        [SerializeField] private AudioSource theme;
        [SerializeField] private Rigidbody2D body;
        [SerializeField] private SpringJoint2D springJoint;
        [SerializeField] private EnemyPositioner positioner;
        [SerializeField] private EnemyFaceAnimator faceAnimator;
        [SerializeField] private AutomaticShooter[] shooters;
        [SerializeField] private MercuryStar[] mercuryStars;
        [SerializeField] private MercuryOrbiter mercuryOrbiter;

        /// <summary>
        /// The two star flags record whether spin and orbit are running, so starts and stops are
        /// not repeated.
        /// </summary>
        private bool hasReachedEntry;
        private bool areStarsOrbiting;
        private bool areStarsSpinning;
        private Vector2 velocityV2 = Vector2.zero;
        private Vector3 initialPosition;

        void Awake()
        {
            base.Awake();
            springJoint.connectedAnchor = body.position;
            initialPosition = transform.position;
        }

        void OnEnable()
        {
            // Restores Dynamic after Defeated made the body Static, so physics and MovePosition
            // act on it again.
            body.bodyType = RigidbodyType2D.Dynamic;
            transform.position = initialPosition;
            // Resets both the body and the spring anchor, because _Engage leaves the anchor at the
            // entry position.
            springJoint.connectedAnchor = initialPosition;
            hasReachedEntry = false;
            StartCoroutine(_Engage());
        }

        /// <summary>
        /// Enters the screen and begins attacking and moving.
        /// </summary>
        IEnumerator _Engage()
        {
            while (!hasReachedEntry)
            {
                // Eases toward the entry point with no speed cap, and moves the spring's connected
                // anchor by the same step so its rest point travels with the body.
                Vector2 newPos = Vector2.SmoothDamp(body.position, entryPosition, ref velocityV2, entranceSmoothTime, Mathf.Infinity, Time.deltaTime);
                body.MovePosition(newPos);
                springJoint.connectedAnchor = newPos;
                // The loop ends once the body is within the positional threshold; the body is not
                // snapped to the exact entry point.
                if ((body.position - entryPosition).sqrMagnitude < CommonFigures.POSITIONAL_THRESHOLD_SQUARED)
                {
                    hasReachedEntry = true;
                }
                yield return CoroutineWait.FIXED_UPDATE;
            }

            // Each stage waits on WaitForSyncWithTrack with the theme and a configured time before
            // acting.
            yield return new WaitForSyncWithTrack(theme, starSpinStartTime);
            StartStarSpin();

            yield return new WaitForSyncWithTrack(theme, starOrbitStartTime);
            StartStarOrbit();

            yield return new WaitForSyncWithTrack(theme, firstAttackTime);
            // _Attack runs as its own coroutine, so this one goes on to the first move while
            // attacks loop.
            StartCoroutine(_Attack());

            yield return new WaitForSyncWithTrack(theme, firstMoveTime);
            Move();
        }

        void StartStarSpin()
        {
            // A float draw picks the magnitude and Random.Range(0, 2) returns 0 or 1, so the
            // direction flips half the time, e.g. 350 may become -350; every star gets the same
            // speed.
            float speed = Random.Range(starSpinSpeedRange.LowerBound, starSpinSpeedRange.UpperBound);
            if (Random.Range(0, 2) == 0)
            {
                speed *= -1;
            }
            for (int i = 0; i < mercuryStars.Length; i++)
            {
                mercuryStars[i].Spin(speed);
            }
            areStarsSpinning = true;
        }

        void StopStarSpin()
        {
            for (int i = 0; i < mercuryStars.Length; i++)
            {
                mercuryStars[i].StopSpin();
            }
            areStarsSpinning = false;
        }

        void StartStarOrbit()
        {
            float speed = Random.Range(starOrbitSpeedRange.LowerBound, starOrbitSpeedRange.UpperBound);
            if (Random.Range(0, 2) == 0)
            {
                speed *= -1;
            }
            mercuryOrbiter.Orbit(speed);
            areStarsOrbiting = true;
        }

        void StopStarOrbit()
        {
            mercuryOrbiter.StopOrbit();
            areStarsOrbiting = false;
        }

        /// <summary>
        /// Attacks for a random duration of time.
        /// </summary>
        IEnumerator _Attack()
        {
            float attackTime = 0;
            float attackDuration = Random.Range(attackDurationRange.LowerBound, attackDurationRange.UpperBound);
            // On the first attack both flags are already set by the track-timed starts, so nothing
            // restarts; on later attacks StopShooting has cleared both, so spin and orbit restart
            // with fresh random speeds.
            if (!areStarsSpinning)
            {
                StartStarSpin();
            }
            if (!areStarsOrbiting)
            {
                StartStarOrbit();
            }
            faceAnimator.TriggerAttack();
            Shoot();
            // Accumulates Time.deltaTime each frame, so the duration is measured in scaled game
            // seconds.
            while (attackTime < attackDuration)
            {
                attackTime += Time.deltaTime;
                yield return null;
            }
            StopShooting();
            // Hands off to a new coroutine for the rest, which in turn starts the next _Attack.
            StartCoroutine(_WaitForAttackRestDuration());
        }

        void Shoot()
        {
            foreach (AutomaticShooter shooter in shooters)
            {
                shooter.StartShooting();
            }
        }

        void StopShooting()
        {
            foreach (AutomaticShooter shooter in shooters)
            {
                shooter.StopShooting();
            }
            if (areStarsOrbiting)
            {
                StopStarOrbit();
            }
            if (areStarsSpinning)
            {
                StopStarSpin();
            }
        }

        IEnumerator _WaitForAttackRestDuration()
        {
            // Picks one WaitTime at random; the array needs at least one entry.
            yield return CoroutineWait.WaitFor(attackRestDurationRange[Random.Range(0, attackRestDurationRange.Length)]);
            StartCoroutine(_Attack());
        }

        void Move()
        {
            positioner.MoveToRandomPosition();
            StartCoroutine(_WaitForMoveRestDuration());
        }

        IEnumerator _WaitForMoveRestDuration()
        {
            // Polls until the positioner stops, so the rest is measured from the end of the move.
            while (positioner.IsMoving)
            {
                yield return CoroutineWait.ZERO_125;
            }
            yield return CoroutineWait.WaitFor(moveRestDurationRange[Random.Range(0, moveRestDurationRange.Length)]);
            Move();
        }

        public void Defeated()
        {
            // StopAllCoroutines affects only this component, ending the attack, rest and move
            // loops; the positioner's coroutines run on that component and are stopped separately.
            StopAllCoroutines();
            positioner.StopAllCoroutines();
            // A static body ignores forces and stays in place; StopShooting also halts star orbit
            // and spin.
            body.bodyType = RigidbodyType2D.Static;
            StopShooting();
        }
    }
}

using System.Collections;
using UnityEngine;
using LanleVo.Util;
using LanleVo.Moveable;
using LanleVo.Health;

namespace LanleVo.Enemy {

    /// <summary>
    /// Descends to an attack height, then oscillates sideways and shoots until the planet dies or
    /// its lifetime runs out.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(SpringJoint2D))]
    [RequireComponent(typeof(AutomaticShooter))]
    public class Dwarf : MonoBehaviour {

        public enum OscillationFunction {Sine, Cosine};

        [SerializeField]
        private Rigidbody2D body;
        
        [SerializeField]
        private SpringJoint2D springJoint;

        [SerializeField]
        private AutomaticShooter shooter;

        [SerializeField]
        private Orbiter orbiter;

        [SerializeField]
        private Vector2 startPosition = new Vector2(0f, 7f);

        [SerializeField]
        private float yAttackPosition = 1.75f;

        [SerializeField]
        private float oscillateSpeed = 2f;

        [SerializeField]
        private float scalar = 2f;

        [SerializeField]
        private WaitTime lifetime;

        [SerializeField]
        private DwarfHealth health;

        private float xStart;

        private Direction startOscDir;

        private float zIndex;

        private float yAttackStart;

        private bool oscillationStarted;
        private bool inAttackPosition;

        Vector2 velocityV2 = Vector2.zero;

        void Awake() {
            // Captured once so every reuse from the pool keeps the original depth.
            zIndex = transform.position.z;
            // The attack height is kept the same way, since each descent moves it to where it stops.
            yAttackStart = yAttackPosition;
        }

        void OnEnable() {
            
            EnemyTemplateConfig _templateConfig = GetComponent<EnemyTemplateConfig>();

            if(_templateConfig != null) {
                SetTemplateValues(_templateConfig.Config);
            }

            transform.position = new Vector3(startPosition.x, startPosition.y, zIndex);

            // xStart becomes the descent x; because transform was set just before, this reads
            // startPosition.x.
            xStart = body.position.x;
            inAttackPosition = false;
            oscillationStarted = false;
            yAttackPosition = yAttackStart;

            StartCoroutine(_MoveToAttackPosition());

            orbiter.OrbitAtRandomSpeed();
        }
        
        /// <summary>
        /// The descent is started by OnEnable alone, which also runs on the first activation.
        /// </summary>
        void Start() {

            xStart = body.position.x;

        }

        IEnumerator _MoveToAttackPosition() {

            Vector2 _attackPosition = new Vector2(xStart, yAttackPosition);

            while(!inAttackPosition) {

                // A smooth time of 0.2 s gives a quick approach that eases off near the target.
                body.MovePosition(Vector2.SmoothDamp(body.position, _attackPosition, ref velocityV2, 0.2f, Mathf.Infinity, Time.deltaTime));
                // The spring anchor follows the body so the spring does not pull against the
                // scripted motion.
                springJoint.connectedAnchor = body.position;

                // The 0.1 tolerance stops the approach short; yAttackPosition is then set to the
                // actual height, so the oscillation does not jump.
                if (body.position.y <= (yAttackPosition + 0.1f)) {
                    yAttackPosition = body.position.y;
                    inAttackPosition = true;
                }

                yield return CoroutineWait.FIXED_UPDATE;
            }

            shooter.StartShooting();
            // A fist hit during the descent has already started the oscillation.
            if(!oscillationStarted) {
                StartOscillate();
            }
            StartCoroutine(_DieAtEndOfLife());
        }

        void StartOscillate() {
            
            // The sine and cosine offsets both start the motion at x equal to zero, moving in
            // opposite directions: left for sine, right for cosine.
            startOscDir = DirectionUtil.RandomSide();

            switch(startOscDir) {
                case Direction.LEFT:
                    StartCoroutine(_Oscillate(OscillationFunction.Sine));
                    break;

                default:
                    StartCoroutine(_Oscillate(OscillationFunction.Cosine));
                    break;

            }
        }

        IEnumerator _Oscillate(OscillationFunction method) {

            oscillationStarted = true;

            float startTime = Time.time;

            while(GlobalObject.Instance.EarthHealth.IsAlive) {

                switch(method) {

                    case OscillationFunction.Sine:
                        // Since sin(PI) is 0, x starts at 0 when the oscillation begins and then
                        // goes toward negative values, with amplitude equal to scalar.
                        Vector2 _sinePos = new Vector2(Mathf.Sin((Time.time * oscillateSpeed) + (Mathf.PI - (startTime * oscillateSpeed))) * scalar, yAttackPosition);
                        body.MovePosition(_sinePos);
                        
                        springJoint.connectedAnchor = _sinePos;
                        break;
                        

                    case OscillationFunction.Cosine:
                        // Since cos(3*PI/2) is 0, x also starts at 0, but then goes toward positive
                        // values, the other way; the amplitude is still scalar.
                        Vector2 _cosPos = new Vector2(Mathf.Cos((Time.time * oscillateSpeed) + ((3 * Mathf.PI/2) - (startTime * oscillateSpeed))) * scalar, yAttackPosition);
                        body.MovePosition(_cosPos);

                        springJoint.connectedAnchor = _cosPos;
                        break;

                }

                yield return CoroutineWait.FIXED_UPDATE;

            }
        }
            
        void OnCollisionEnter2D(Collision2D collision) {
            
            if(!oscillationStarted && collision.gameObject.CompareTag(TagsAndStrings.PLAYER_FIST)) {
                inAttackPosition = true; // In case collider kicks in before it is set to true
                // StopCoroutine with a new iterator does not stop the running one; the loop ends
                // only because inAttackPosition is now true, and then starts no second oscillation.
                StopCoroutine(_MoveToAttackPosition());
                StartOscillate();
            }
        }

        IEnumerator _DieAtEndOfLife() {
            // A ZERO lifetime means the dwarf lives until it is killed.
            if(lifetime != WaitTime.ZERO) {
                yield return CoroutineWait.WaitFor(lifetime);
                health.DieWithPostEffect();
            }
        }

        private void SetTemplateValues(EnemyTemplate template) {

            if(template.Speed > 0) {
                oscillateSpeed = template.Speed;
            }

            if(template.LifeTime != WaitTime.ZERO) {
                lifetime = template.LifeTime;
            }
        }
    }
}

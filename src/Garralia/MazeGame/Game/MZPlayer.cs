/*
 * Holds a player's health, lives and spawn state, and reacts to game events by toggling its
 * collider and movement according to inspector flags. Spawn restores health and the rotation and
 * scale captured in Awake, then raises either the first-spawn or the respawn event and signal,
 * chosen by a spawn counter. Damage lowers health and, at zero or below, takes a life, raises the
 * static OnDie event and fires the die signal. Movement is gated by making the rigidbody
 * kinematic.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game
{
    [RequireComponent(typeof(MZPlayerMovementMotor))]
    public class MZPlayer : MZGameEventListener
    {
        public static event System.Action<MZPlayer> OnSpawn;
        public static event System.Action<MZPlayer> OnReSpawn;
        public static event System.Action<MZPlayer> OnDamaged;
        public static event System.Action<MZPlayer> OnDie;


        public Movement movement;
        [System.Serializable]
        public class Movement
        {
            public MZPlayerMovementMotor motor;
            public bool enabledOnStart = true;
            public bool enableOnGameStart = true;
            public bool disableOnGamePause = true;
            public bool disableOnGameEnd = true;
        }
        /// <summary>
        /// The setter also flips the rigidbody: false makes it kinematic so physics stops moving
        /// it, and true hands it back to physics. It needs _rigidbody, which Awake fills.
        /// </summary>
        public bool canMove
        {
            get
            {
                return _canMove;
            }
            set
            {
                _canMove = value;
                _rigidbody.isKinematic = !_canMove;
            }
        }

        public ColliderChanges colliderChanges;
        [System.Serializable]
        public class ColliderChanges
        {
            public bool disableOnGamePause;
            public bool enableOnGameResume;
            public bool enableOnGameStart = true;
            public bool disableOnGameEnd = true;
            public bool disableOnDie = true;
            public bool enableOnSpawn = true;
            public bool enableOnRespawn = true;
        }

        public SignalSenders signalSenders;
        [System.Serializable]
        public class SignalSenders
        {
            public MZSignalSender spawn;
            public MZSignalSender reSpawn;
            public MZSignalSender die;
        }

        public float health = 100;
        public int startLives = 1;
        public bool endGameOnDeath = true;


        private Transform _transform;
        private Rigidbody _rigidbody;
        private bool _canMove = true;


        private Vector3 _startPosition;
        private float _health;
        private int _lives;
        private Vector3 _startScale;
        private Quaternion _startRotation;
        /// <summary>
        /// Zero until the first Spawn, which uses it to tell a first spawn from a respawn.
        /// </summary>
        private int _spawnCount;
        public Vector3 startPosition
        {
            get
            {
                return _startPosition;
            }
        }

        public int lives
        {
            get
            {
                return _lives;
            }
        }

        protected override void Awake()
        {
            _health = health;
            _lives = startLives;
            _transform = transform;
            _rigidbody = GetComponent<Rigidbody>();
            _startPosition = _transform.position;
            _startRotation = _transform.localRotation;
            _startScale = _transform.localScale;

            // Values are cached before base.Awake subscribes to game events, and canMove is set
            // last because its setter writes to _rigidbody.
            base.Awake();

            canMove = movement.enabledOnStart;
        }

        public void Reset()
        {
            movement = new Movement();
            movement.motor = GetComponent<MZPlayerMovementMotor>();
            // Replaces the movement settings with defaults and picks up the motor on this object,
            // and zeroes the counter so the next Spawn counts as a first spawn.
            _spawnCount = 0;
        }

        public void Spawn(Vector3 pos)
        {
            _health = health;
            _transform.position = pos;
            _transform.localRotation = _startRotation;
            _transform.localScale = _startScale;

            // A first spawn raises OnSpawn and the spawn signal but leaves canMove and velocity as
            // they are.
            if (_spawnCount == 0)
            {
                if (OnSpawn != null)
                {
                    OnSpawn(this);
                }

                signalSenders.spawn.SendSignals(this);

                if (colliderChanges.enableOnSpawn)
                {
                    GetComponent<Collider>().enabled = true;
                }
            }

            // On a respawn, movement is re-enabled and velocity cleared so momentum from before
            // isn't carried to the new position.
            if (_spawnCount > 0)
            {
                if (OnReSpawn != null)
                {
                    OnReSpawn(this);
                }

                signalSenders.reSpawn.SendSignals(this);

                canMove = true;
                _rigidbody.velocity = Vector3.zero;

                if (colliderChanges.enableOnRespawn)
                {
                    GetComponent<Collider>().enabled = true;
                }
            }

            _spawnCount++;
        }

        public void Damage(float damage)
        {
            // OnDamaged fires for every hit. Example: with 100 health, four hits of 30 take it to
            // -20, and only the fourth reaches the death branch.
            _health -= damage;

            if (OnDamaged != null)
            {
                OnDamaged(this);
            }

            if (_health <= 0)
            {
                // Lives can reach zero or below; MZPlayerController reads them to decide between
                // ending the game and respawning.
                _lives--;

                if (colliderChanges.disableOnDie)
                {
                    GetComponent<Collider>().enabled = false;
                }

                if (OnDie != null)
                {
                    OnDie(this);
                }

                signalSenders.die.SendSignals(this);
            }
        }

        protected override void OnGameStart()
        {
            if (colliderChanges.enableOnGameStart)
            {
                GetComponent<Collider>().enabled = true;
            }

            if (movement.enableOnGameStart)
            {
                canMove = true;
            }
        }

        protected override void OnGamePaused()
        {
            if (colliderChanges.disableOnGamePause)
            {
                GetComponent<Collider>().enabled = false;
            }

            if (movement.disableOnGamePause)
            {
                canMove = false;
            }
        }

        protected override void OnGameResumed()
        {
            if (colliderChanges.enableOnGameResume)
            {
                GetComponent<Collider>().enabled = true;
            }

            // Movement returns on resume only when the pause flag was set to stop it.
            if (movement.disableOnGamePause)
            {
                canMove = true;
            }
        }

        protected override void OnGameEnded(bool victorious)
        {
            if (colliderChanges.disableOnGameEnd)
            {
                GetComponent<Collider>().enabled = false;
            }

            if (movement.disableOnGameEnd)
            {
                canMove = false;
            }
        }
    }
}

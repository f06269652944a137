/*
 * Drives a reusable falling object. Awake caches movement, gravity and camera data and subscribes
 * to the game manager's gravity updates, Drop resets the object for a new fall, and Kill hides and
 * deactivates it. Collisions, leaving the bottom trigger and leaving the camera view become
 * BoxHitByBolt and BoxHitBottom events, and health reaching zero raises BoxDestroy. The _willDie
 * flag, set by Kill and cleared by Drop, stops a dead object from raising more events or being
 * killed twice.
 */
using UnityEngine;
using LansaDex.Utility;
using LansaDex.Attributes;

namespace SniperSquirrel.FallingObject
{
    [RequireComponent(typeof(MovementComponent2D))]
    public class FallingObjectBase : MonoBehaviour
    {
        public AudioClip DestructionSound; // used for falling objects other than the powerups
        public GameObject DestructionPrefab;

        [PrivateSerialized("Start Health")]
        [SerializeField]
        protected int _startHealth = 1;

        [PrivateSerialized("Base Value")]
        [SerializeField]
        protected int _baseValue = 100;

        private bool _willDie = false;
        private MovementComponent2D _mvmt;
        /// <summary>
        /// Inspector gravity scale captured in Awake; Drop multiplies this base value rather than
        /// the current one, so repeated drops do not compound.
        /// </summary>
        private float _defaultGravityScale;

        private int _health;
        private Camera _camera;

        public event FallingObjectHitEventHandler BoxHitByBolt;
        public event FallingObjectDestroyEventHandler BoxDestroy;
        public event FallingObjectHitBottomEventHandler BoxHitBottom;


        /********************
        * PUBLIC PROPERTIES *
        ********************/
        #region Public Properties

        /// <summary>
        /// Gets or sets the health of the falling object.
        /// </summary>
        /// <value>The health.</value>
        public int Health 
        { 
            get
            { 
                return _health; 
            }

            set
            {
                _health = value;
                // Each set to zero or below raises BoxDestroy again, though Kill ignores repeats
                // once the object is dead.
                if(_health <= 0) OnBoxDestroy(new FallingObjectEventArgs());
            }
        }

        public int BaseValue
        {
            get { return _baseValue; }
            set { _baseValue = value; }
        }

        #endregion //Public Properties


        /********************
        * UNITY CALLBACK API *
        ********************/
        #region Unity Methods

        protected void Awake()
        {
            Singleton<GameManager>.Instance.GravityUpdate += new GravityUpdateEventHandler(OnGravityChange);
            _mvmt = GetComponent<MovementComponent2D>();
            // Awake runs once per instance, so reused objects are not scaled again. MovementComponent2D
            // scales the vertical speed itself.
            _mvmt.MoveSpeed.x *= Singleton<GameManager>.Instance.ObjectScale.y;

            _defaultGravityScale = rigidbody2D.gravityScale;
            _health = _startHealth;
            _camera = Camera.main;
        }

        protected void OnCollisionEnter2D(Collision2D other)
        {
            // Every collision counts as a bolt hit; the other object is passed on in the event
            // args.
            if (_willDie) return;
            OnHitByBolt(new FallingObjectHitEventArgs(other.gameObject));
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (_willDie) return;

            if (other.gameObject.layer == LayerMask.NameToLayer("bottom"))
            {
                // With no BoxHitBottom subscriber, the object kills itself instead of raising the
                // event.
                if (BoxHitBottom != null)
                {
                    OnHitBottom(new FallingObjectEventArgs());
                } 
                else
                {
                    Kill();
                }
            }
        }

        private void OnBecameInvisible()
        {
            if(_camera != null)
            {
                Plane[] planes = GeometryUtility.CalculateFrustumPlanes(_camera);
                // Reports a bottom hit only if the renderer bounds lie wholly outside the main
                // camera's frustum; unlike the trigger path, there is no Kill fallback when nobody
                // subscribes.
                if(!GeometryUtility.TestPlanesAABB(planes, this.renderer.bounds))
                {
                    OnHitBottom(new FallingObjectEventArgs());
                }
            }
        }
        #endregion //Unity Methods

        /****************************
        * INTERNAL EVENT TRIGGERNING *
        *****************************/
        #region OnEventMethods
        protected virtual void OnHitByBolt(FallingObjectHitEventArgs e)
        {
            if(BoxHitByBolt != null) BoxHitByBolt(this, e);
        }

        protected virtual void OnBoxDestroy(FallingObjectEventArgs e)
        {
            // Kill runs only when BoxDestroy has a subscriber; without one the object stays active
            // at zero health.
            if(BoxDestroy != null)
            {
                BoxDestroy(this, e);
                Kill();
            }
        }

        protected virtual void OnHitBottom(FallingObjectEventArgs e)
        {
            if(BoxHitBottom != null) BoxHitBottom(this, e);
        }

        protected virtual void OnGravityChange(object sender, GravityUpdateEventArgs args)
        {
            // Scales the current velocity: (0, -4) with GravityChange 2 becomes (0, -8).
            rigidbody2D.velocity *= args.GravityChange;
        }

        #endregion //OnEventMethods

        /**************
         * PUBLIC API *
         **************/
        #region Public API

        public void Kill()
        {
            if (_willDie) return;

            // A new delegate for the same method on this instance compares equal, so this removes
            // the subscription made in Awake or Drop.
            Singleton<GameManager>.Instance.GravityUpdate -= new GravityUpdateEventHandler(OnGravityChange);
            _mvmt.StopInX();
            _mvmt.StopInY();
            // Made kinematic after the stops so gravity no longer moves the object while it is
            // inactive.
            rigidbody2D.isKinematic = true;
            renderer.enabled = false;
            collider2D.enabled = false;
            gameObject.SetActive(false);
            // Set last; the guard at the top turns repeat calls into no-ops.
            _willDie = true;
        }

        /// <summary>
        /// Resets a killed or fresh object for reuse. The gravity handler is dropped before it is added,
        /// so an object subscribed in Awake takes each change once.
        /// </summary>
        public void Drop()
        {
            // Set through the property while _willDie may still be true, so a start health of zero
            // or less would raise BoxDestroy here without Kill taking effect.
            Health = _startHealth;
            _willDie = false;

            rigidbody2D.isKinematic = false;
            _mvmt.Move(1.0f, 1.0f);
            // Example: a base gravity scale of 1 with a multiplier of 1.5 gives 1.5.
            rigidbody2D.gravityScale = _defaultGravityScale * Singleton<GameManager>.Instance.GravityMultiplier;
            Singleton<GameManager>.Instance.GravityUpdate -= new GravityUpdateEventHandler(OnGravityChange);
            Singleton<GameManager>.Instance.GravityUpdate += new GravityUpdateEventHandler(OnGravityChange);
        }

        #endregion //Public API
    }
}

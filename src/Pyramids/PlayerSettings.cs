/*
 * Stores one set of tunable movement, combat, crown and respawn values for Player2D, exposed
 * through read-only getters. Animator parameters are held as AnimatorParameter assets and handed
 * out as int IDs through that type's implicit conversion.
 */
using Com.BriroRex.Common;
using UnityEngine;

namespace Com.BriroRex.Pyramids
{
    [CreateAssetMenu(menuName = "Crown Quest/PlayerSettings")]
    public class PlayerSettings : ScriptableObject
    {
        [Header("GD")]
        [SerializeField][Min(50)] private float _speed = 100;
        [SerializeField] private float _jumpForce = 5;
        /// <summary>
        /// Seconds the weapon takes to slide from rest to full reach.
        /// </summary>
        [SerializeField] private float _attackDuration = 0.2f;
        [SerializeField] private float _whipHitDistance = 2f;
        [SerializeField] private float _hammerHitDistance = 0.7f;
        /// <summary>
        /// Seconds a stun lasts before the player returns to normal mode.
        /// </summary>
        [SerializeField] private float _constructHitDuration = 1f;
        /// <summary>
        /// Impulse per axis; Player2D multiplies it component-wise with a (±1, 1) direction.
        /// </summary>
        [SerializeField] private Vector2 _hammerHitPushBackForce = Vector2.one;
        [SerializeField] private Vector2 _whipHitPushBackForce = Vector2.one;
        [SerializeField] private float _crownDistanceMovement = 1f;
        /// <summary>
        /// Angular speed of the crown bob, fed to Mathf.Sin together with Time.fixedTime.
        /// </summary>
        [SerializeField] private float _crownSpeed = 4f;
        [SerializeField] private Vector2 _dropCrownForce = Vector2.one;
        /// <summary>
        /// Counted in FixedUpdate steps, not seconds.
        /// </summary>
        [SerializeField] private int _minRespawnTime = 300;



        [Header("PROG")]
        [SerializeField] private float _groundDistanceRaycast = 0.2f;
        [SerializeField] private LayerMask _groundRaycastLayer;
        /// <summary>
        /// Compared with the ground collider's tag; ground with this tag cannot be dropped through.
        /// </summary>
        [SerializeField] private string _blockingPlateformLayer = "BlockingPlateform";
        /// <summary>
        /// Layer index, not a mask.
        /// </summary>
        [SerializeField] private int _plateformLayer;
        /// <summary>
        /// Seconds both player colliders stay off after a jump or drop; the next two fields do the
        /// same after losing the crown and after being freed from a wedge.
        /// </summary>
        [SerializeField] private float _timeInSecAfterJumpUpDownBeforeReactivateCollisions = 0.4f;
        [SerializeField] private float _timeInSecAfterLoseCrownBeforeReactivateCollisions = 0.2f;
        [SerializeField] private float _timeInSecAfterUnblockBeforeReactivateCollisions = 0.2f;


        // ANIMATIONS PARAM
        [SerializeField] AnimatorParameter _isGroundedParam;
        [SerializeField] AnimatorParameter _hSpeedParam;
        [SerializeField] AnimatorParameter _vVelocityParam;
        [SerializeField] AnimatorParameter _hOrientationParam;
        [SerializeField] AnimatorParameter _isAttacking;
        [SerializeField] AnimatorParameter _isHurt;
        [SerializeField] AnimatorParameter _isStun;
        [SerializeField] AnimatorParameter _dieParam;

        // ---------------------------- ******* GETTER ******* -----------------------------

        public float Speed => _speed;

        public float JumpForce => _jumpForce;

        public float AttackDuration => _attackDuration;

        public float WhipHitDistance => _whipHitDistance;

        public float HammerHitDistance => _hammerHitDistance;

        public float ConstructHitDuration => _constructHitDuration;

        public Vector2 HammerHitPushBackForce => _hammerHitPushBackForce;

        public Vector2 WhipHitPushBackForce => _whipHitPushBackForce;

        public float CrownDistanceMovement => _crownDistanceMovement;

        public float CrownSpeed => _crownSpeed;

        public Vector2 DropCrownForce => _dropCrownForce;

        public int MinRespawnTime => _minRespawnTime;

        public float GroundDistanceRaycast => _groundDistanceRaycast;

        public LayerMask GroundRaycastLayer => _groundRaycastLayer;

        public string BlockingPlateformLayer => _blockingPlateformLayer;

        public int PlateformLayer => _plateformLayer;

        public float TimeInSecAfterJumpUpDownBeforeReactivateCollisions => _timeInSecAfterJumpUpDownBeforeReactivateCollisions;

        public float TimeInSecAfterLoseCrownBeforeReactivateCollisions => _timeInSecAfterLoseCrownBeforeReactivateCollisions;

        public float TimeInSecAfterUnblockBeforeReactivateCollisions => _timeInSecAfterUnblockBeforeReactivateCollisions;


        // animations
        public int IsGroundedParam => _isGroundedParam;
        public int HSpeedParam => _hSpeedParam;
        public int VVelocityParam => _vVelocityParam;
        public int HOrientationParam => _hOrientationParam;
        public int IsAttacking => _isAttacking;
        public int IsHurt => _isHurt;
        public int IsStun => _isStun;
        public int DieParam => _dieParam;

    }
}

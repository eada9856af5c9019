/*
 * Drives one locally controlled fighter: each FixedUpdate runs whichever per-step action the
 * current mode installed in DoFixedAction, then bobs the crown, handles respawning and frees a
 * wedged player. Normal mode reads the PlayerController for movement, jumping, dropping through
 * platforms and attacking; an attack slides the weapon out and back in a coroutine, and a trigger
 * contact with another object on the player's layer leads to HitPlayer. A master (whip and crown)
 * either stuns the target after consulting OnCheckGroundOccupied and raising OnBuild, or knocks it
 * back; a master who is hit drops the crown. Several coroutines briefly disable both colliders,
 * three of them guarded by running flags.
 */
using System.Collections;
using System.Collections.Generic;
using Com.BriroRex.Pyramids;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Com.BriroRex.Pyramids
{
    /// <summary>
    /// Controls a player object with local controls
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class Player2D : MonoBehaviour
    {
        /// <summary>
        /// Supplies input and the player color; assigning through the PlayerController property
        /// also recolors the sprites.
        /// </summary>
        [SerializeField] private PlayerController playerController;
        [SerializeField] private PlayerSettings playerSettings;

        // OBJECT IMPORT
        [SerializeField] GameObject animatedObject;
        /// <summary>
        /// Receives the grounded, speed, attack, hurt and stun parameters whose IDs come from
        /// PlayerSettings.
        /// </summary>
        [SerializeField] Animator animator;
        [SerializeField] GameObject weapon;
        [SerializeField] GameObject hammer;
        [SerializeField] GameObject whip;
        [SerializeField] GameObject playerMarker;
        [SerializeField] GameObject pagne;
        [SerializeField] GameObject pagneAvant;
        [SerializeField] GameObject pagneArriere;
        [SerializeField] GameObject crown;
        [SerializeField] GameObject crownPrefab;
        /// <summary>
        /// Each particle GameObject is toggled or played from code; its ParticleSystem is fetched
        /// from it in Awake.
        /// </summary>
        [SerializeField] GameObject crownParticlesObj;     
        ParticleSystem crownParticles;
        [SerializeField] GameObject hammerParticlesObj;     
        ParticleSystem hammerParticles;
        [SerializeField] GameObject whipParticlesObj;     
        ParticleSystem whipParticles;
        /// <summary>
        /// Center of the horizontal band Respawn picks from; the y coordinate is used as is.
        /// </summary>
        [SerializeField] private Vector2 respawnPoint;
        /// <summary>
        /// Width of that band, recomputed on every Respawn as twice the main camera's orthographic
        /// size.
        /// </summary>
        private float respawnRange;

        // SCORE POINT
        [SerializeField] private Sprite onePoint, tenPoints;
        [SerializeField] private Image pointImage;

        // STATUS
        [SerializeField] bool _isMaster;
        private bool isFacingRight = true;
        /// <summary>
        /// True only until Awake has set IsMaster once, so that first setup plays no upgrade or
        /// downgrade sound.
        /// </summary>
        private bool isFirstSpawn = true;
        /// <summary>
        /// Per-step behavior of the current mode, called unconditionally by FixedUpdate; each
        /// SetMode method swaps it, and Awake installs normal mode so it is set before the first
        /// step.
        /// </summary>
        protected System.Action _doFixedAction;

        // METIER - Score
        private int _score;
        /// <summary>
        /// Static callback shared by all players; Start invokes it with the new player right after
        /// resetting its score to zero.
        /// </summary>
        static UnityAction<Player2D> scoreEvent;

        // PROPERTIES
        public PlayerSettings PlayerSettings { get => playerSettings; }
        public bool IsMaster
        {
            get => _isMaster;
            set
            {
                // Switching swaps hammer for whip and shows or hides the crown and its particles
                // in one place, so every change of master status keeps the visuals consistent.
                _isMaster = value;

                hammer.SetActive(!value);
                whip.SetActive(value);
                crown.SetActive(value);
                if (!isFirstSpawn)
                    PlaySfxMasterUpDowngrade(value);

                crownParticlesObj.SetActive(value);
            }
        }
        public System.Action DoFixedAction
        {
            get => _doFixedAction;
            set => _doFixedAction = value;
        }
        public Joystick Joystick { get; set; }
        public int Score { get => _score; set => _score = value; }
        public static UnityAction<Player2D> ScoreEvent { get => scoreEvent; set => scoreEvent = value; }

        // GRAVITY    
        private Rigidbody2D myRigidbody;
        private BoxCollider2D myBoxCollider2D;
        private CircleCollider2D myCircleCollider2D;
        /// <summary>
        /// Set when a jump starts and cleared on the next step whose Jump reads false; while set,
        /// the grounded snap in DoActionNormal does not cancel the jump impulse.
        /// </summary>
        private bool isGoingUp = false;
        private bool _isGrounded;
        /// <summary>
        /// Static; each player joins it in Awake and leaves it in OnDestroy.
        /// </summary>
        public static List<Player2D> playerList = new List<Player2D>();

        // WEAPON
        private BoxCollider2D weaponCollider;
        /// <summary>
        /// Resting local position the weapon returns to after every swing.
        /// </summary>
        private Vector2 weaponOriginLocalPosition;
        /// <summary>
        /// Handle of the running swing coroutine, kept so HitPlayer can stop it; null when no swing
        /// runs.
        /// </summary>
        private IEnumerator weaponCoroutineInst;

        // CROWN
        private Vector2 crownOriginPosition;
        /// <summary>
        /// Base of the crown's bobbing motion in FixedUpdate.
        /// </summary>
        private Vector2 crownOriginLocalPosition;
        /// <summary>
        /// Written by OnCheckGroundOccupied listeners; HitPlayer reads it on the target right after
        /// raising that event.
        /// </summary>
        public bool canBuild;

        // METIER IMPORT
        private int respawnCount;

        // COROUTINE STATUS
        private bool isJumpOnCoroutineRunning = false;
        private bool isJumpOffCoroutineRunning = false;
        private bool isGoingDown = false;
        /// <summary>
        /// Blocks a new attack while the weapon still moves; cleared when the swing ends or is cut
        /// short by a hit.
        /// </summary>
        private bool isAttackMovementPlaying = false;
        private bool isUnblockCoroutineRunning = false;

        // STATUS METHODS
        public bool IsGrounded
        {
            get => _isGrounded;
            private set
            {
                _isGrounded = value;

                // Every write also updates the animator, so the per-step assignment in
                // DoActionNormal keeps the grounded animation in sync.
                animator.SetBool(playerSettings.IsGroundedParam, IsGrounded);
            }
        }

        // Player Controller
        public PlayerController PlayerController
        {
            get => this.playerController;
            set
            {
                this.playerController = value;
                // Recolors immediately, so swapping controllers at runtime also changes the
                // player's tint.
                SetPlayerColor();
            }
        }

        // SFX
        [Header("SOUNDS")]
        [SerializeField] AudioSource sfxAudioSource;
        [SerializeField] AudioClip[] basicAttackSfxList;
        [SerializeField] AudioClip[] masterAttackSfxList;
        [SerializeField] AudioClip[] constructSfxList;
        [SerializeField] AudioClip masterUpgradeSfx;
        [SerializeField] AudioClip masterDowngradeSfx;
        [SerializeField] AudioClip crySfx;
        [SerializeField] AudioClip jumpSfx;

        /// <summary>
        /// Raised by a master's hit when the target's canBuild is true, with the target's position
        /// and the attacking player.
        /// </summary>
        public static event UnityAction<Vector3, Player2D> OnBuild;
        /// <summary>
        /// Raised with the target's position and the target before a master's hit chooses between
        /// stun and knockback.
        /// </summary>
        public static event UnityAction<Vector3, Player2D> OnCheckGroundOccupied;

        // ---------------------------- ******* INITIALIZATION ******* -----------------------------
        void Awake()
        {
            playerList.Add(this);
            myRigidbody = GetComponent<Rigidbody2D>();
            myBoxCollider2D = GetComponent<BoxCollider2D>();
            myCircleCollider2D = GetComponent<CircleCollider2D>();

            // The weapon's collider and resting position are captured before it is hidden; it is
            // shown only during a swing.
            weaponCollider = weapon.GetComponent<BoxCollider2D>();

            weaponOriginLocalPosition = weapon.transform.localPosition;
            weapon.SetActive(false);

            crownParticles = crownParticlesObj.GetComponent<ParticleSystem>();
            hammerParticles = hammerParticlesObj.GetComponent<ParticleSystem>();
            whipParticles = whipParticlesObj.GetComponent<ParticleSystem>();

            // Runs while isFirstSpawn is still true, so the setter equips the hammer and hides
            // crown and whip without a downgrade sound; the flag is cleared right after.
            IsMaster = false;
            isFirstSpawn = false;

            crownOriginPosition = crown.transform.position;
            crownOriginLocalPosition = crown.transform.localPosition;

            // Starting the counter at the minimum makes the respawn button usable from the very
            // first step.
            respawnCount = playerSettings.MinRespawnTime;

            SetModeNormal();

            // Turns off physics contacts between any two objects on the player's layer, including
            // other players on it.
            Physics2D.IgnoreLayerCollision(gameObject.layer, gameObject.layer, true);
        }

        private void Start()
        {
            _score = 0;

            // Announces the player to score listeners once its score is reset.
            if (scoreEvent != null)
                scoreEvent(this);

            SetPlayerColor();
            // The point image takes the player's color but starts fully transparent.
            pointImage.color = this.PlayerController.PlayerColor;

            Color c = pointImage.color;
            c.a = 0;
            pointImage.color = c;
        }

        // ---------------------------- ******* UPDATE ******* ------------------------------------
        void FixedUpdate()
        {
            DoFixedAction();
            // Bobs the crown around its resting local position: with CrownSpeed 4 and
            // CrownDistanceMovement 1 the offset is 0.01·sin(4t), swinging ±0.01 units about every
            // 1.57 seconds.
            crown.transform.localPosition = crownOriginLocalPosition + new Vector2(0f, Mathf.Sin(playerSettings.CrownSpeed * Time.fixedTime) * 0.01f * playerSettings.CrownDistanceMovement);
            // Counts fixed steps since the last button respawn; with MinRespawnTime 300 and a 0.02
            // s fixed step the button works again after 6 seconds.
            respawnCount++;
            if (playerController.RespawnPlayer && respawnCount >= playerSettings.MinRespawnTime)
            {
                Respawn();
                respawnCount = 0;
            }

            // Falling below y = -3 respawns the player, but only while the main camera carries a
            // CameraFollow component.
            if (Camera.main.GetComponent<CameraFollow>() && transform.position.y < -3.0f)
            {
                Respawn();
            }

            // Airborne with zero vertical speed and no jump in progress means the player is wedged
            // in a platform; the player's own colliders are switched off briefly to free them.
            if (!IsGrounded && !isGoingUp && !isGoingDown && !isUnblockCoroutineRunning && myRigidbody.velocity.y == 0)
            {
                StartCoroutine(UnblockPlayer());
            }
        }

        public virtual void SetModeVoid()
        {
            DoFixedAction = DoActionVoid;
        }

        /// <summary>
        /// Empty step installed by SetModeVoid; the player stops acting while FixedUpdate's shared
        /// work goes on.
        /// </summary>
        void DoActionVoid()
        {
        }

        void SetModeHit()
        {
            // A master that is hit drops the crown and becomes a normal player before the hurt
            // animation starts.
            if (IsMaster)
            {
                LoseMasterStatus();
            }

            animator.SetBool(playerSettings.IsHurt, true);

            DoFixedAction = DoActionHit;
        }

        void DoActionHit()
        {
            // Hit mode lasts until knockback has brought horizontal speed to exactly zero; the
            // player cannot steer meanwhile, but can still attack.
            if (myRigidbody.velocity.x == 0)
            {
                SetModeNormal();
            }

            if (this.PlayerController.Attack && !isAttackMovementPlaying)
            {
                if (!IsMaster)
                {
                    BasicAttack();
                }
                else
                {
                    MasterAttack();
                }
            }
        }

        void SetModeStun()
        {
            animator.SetBool(playerSettings.IsStun, true);

            // Delegates are equal when they bind the same method on the same object, so the return
            // to normal mode is scheduled only on entering stun, not when stun is applied again.
            if (DoFixedAction != new System.Action(DoActionStun))
                Invoke("SetModeNormal", playerSettings.ConstructHitDuration);

            DoFixedAction = DoActionStun;
            PlaySfxStun();
        }

        /// <summary>
        /// A stunned player does nothing until the scheduled SetModeNormal call runs.
        /// </summary>
        void DoActionStun()
        {
        }

        public virtual void SetModeNormal()
        {
            DoFixedAction = DoActionNormal;
        }

        void DoActionNormal()
        {
            float directionHorizontal = this.PlayerController.HorizontalAxis;
            float directionVertical = this.PlayerController.VerticalAxis;

            // Multiplying by the fixed step turns Speed into a velocity: Speed 100, a full axis of
            // 1 and a 0.02 s step give 2 units per second, vertical speed kept.
            myRigidbody.velocity = new Vector2(directionHorizontal * playerSettings.Speed * Time.fixedDeltaTime, myRigidbody.velocity.y);
            RaycastHit2D collision = CheckGroundBeneath();
            // RaycastHit2D converts to true when the ray hit a collider, so grounded means
            // something on the ground mask lies within GroundDistanceRaycast below the body.
            IsGrounded = collision;

            if (IsGrounded && !isGoingUp && !isGoingDown)
            {
                // Grounded players hold their height unless a jump or drop is starting this step.
                myRigidbody.velocity = new Vector2(myRigidbody.velocity.x, 0);
            }

            if (this.PlayerController.Jump)
            {
                // A jump needs ground contact and no running JumpOn; the impulse is applied once,
                // and JumpOn turns collisions off briefly so the player can rise through platforms
                // above.
                if (!isJumpOnCoroutineRunning && !isGoingUp && IsGrounded)
                {
                    isGoingUp = true;
                    myRigidbody.AddForce(Vector2.up * playerSettings.JumpForce, ForceMode2D.Impulse);
                    StartCoroutine(JumpOn());
                    PlaySfxJump();
                }
            }
            else
            {
                isGoingUp = false;
            }

            if (this.PlayerController.VerticalAxis < 0)
            {
                // Holding down on ground drops the player through it via JumpOff, unless the
                // ground hit carries the tag named by BlockingPlateformLayer.
                if (!isJumpOffCoroutineRunning && !isGoingDown && IsGrounded && collision.collider.gameObject.tag != playerSettings.BlockingPlateformLayer)
                {
                    isGoingDown = true;
                    StartCoroutine(JumpOff());
                }
            }
            else
            {
                isGoingDown = false;
            }

            // A new swing is refused while the previous one still moves.
            if (this.PlayerController.Attack && !isAttackMovementPlaying)
            {
                animator.SetBool(playerSettings.IsAttacking, true);

                if (!IsMaster)
                {
                    BasicAttack();
                }
                else
                {
                    MasterAttack();
                }
            }


            animator.SetFloat(playerSettings.HSpeedParam, Mathf.Abs(myRigidbody.velocity.x));
            animator.SetFloat(playerSettings.VVelocityParam, myRigidbody.velocity.y);

            // Flips only on a change of direction, so a neutral stick keeps the current facing.
            if ((!isFacingRight && directionHorizontal > 0) || (isFacingRight && directionHorizontal < 0))
            {
                Flip();
            }
        }

        // FLIP GAMEOBJECT
        private void Flip()
        {
            // Mirrors the visual child by negating its x scale; the weapon's side is chosen
            // separately in LaunchAttack from isFacingRight.
            isFacingRight = !isFacingRight;

            Vector3 v = animatedObject.transform.localScale;
            v.x *= -1;
            animatedObject.transform.localScale = v;
        }

        // ------------------------- ********** METIER **********-----------------------------------
        private RaycastHit2D CheckGroundBeneath()
        {
            Vector2 rayOrigin = myRigidbody.position;
            Vector2 rayDirection = 2 * Vector2.down;

            // The ray starts at the rigidbody's position, and only layers in GroundRaycastLayer
            // count as ground.
            return Physics2D.Raycast(rayOrigin, rayDirection, playerSettings.GroundDistanceRaycast, playerSettings.GroundRaycastLayer.value);

        }

        private void BasicAttack()
        {
            PlaySfxRandomBasicAttack();

            // Reach comes from HammerHitDistance; MasterAttack uses WhipHitDistance instead, 2
            // against 0.7 by default.
            LaunchAttack(playerSettings.HammerHitDistance);
        }

        private void MasterAttack()
        {
            PlaySfxRandomMasterAttack();

            LaunchAttack(playerSettings.WhipHitDistance);
        }

        private void LaunchAttack(float hitDistance)
        {
            weapon.SetActive(true);
            isAttackMovementPlaying = true;

            if(IsMaster)
            {
                whipParticles.Play();
            } 
            else 
            {
                hammerParticles.Play();
            }
            
            // Both targets work out to the origin shifted by hitDistance toward the facing side:
            // origin x 0.5 and reach 0.7 give 1.2 facing right and -0.2 facing left.
            float facingRightWeaponMovementX = hitDistance + weaponOriginLocalPosition.x;
            float facingLeftWeaponMovementX = hitDistance - weaponOriginLocalPosition.x;

            Vector2 weaponColliderTarget;

            if (isFacingRight)
            {
                weaponColliderTarget = new Vector2(facingRightWeaponMovementX, weaponOriginLocalPosition.y);
            }
            else
            {
                weaponColliderTarget = new Vector2(-facingLeftWeaponMovementX, weaponOriginLocalPosition.y);
            }

            // The handle is kept so a hit can stop the swing early.
            weaponCoroutineInst = WeaponColliderMovement(weaponOriginLocalPosition, weaponColliderTarget, playerSettings.AttackDuration);
            StartCoroutine(weaponCoroutineInst);
        }

        void ResetWeapon()
        {
            // Leaves the same end state as a finished swing: weapon home, hidden, attacks allowed
            // again and no coroutine handle.
            weapon.transform.localPosition = weaponOriginLocalPosition;
            weapon.SetActive(false);
            isAttackMovementPlaying = false;

            weaponCoroutineInst = null;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            GameObject collidingGameObj = collision.gameObject;

            // Only objects on this player's layer, other than itself, are treated as hit targets,
            // with this player as the attacker.
            if (collidingGameObj.layer == gameObject.layer && collidingGameObj != gameObject)
            {
                HitPlayer(collidingGameObj);
            }
        }

        private void HitPlayer(GameObject collidingGameObj)
        {
            // Ends the swing on first contact, so it stops at the first player it touches.
            if (weaponCoroutineInst != null)
            {
                StopCoroutine(weaponCoroutineInst);
                ResetWeapon();
            }

            // The target must carry Player2D; a stunned target ignores further hits.
            Player2D collidingPlayer = collidingGameObj.GetComponent<Player2D>();
            if (collidingPlayer.DoFixedAction == new System.Action(collidingPlayer.DoActionStun))
                return;

            Vector2 forceSensMvt;

            if (IsMaster)
            {
                // Listeners must set the target's canBuild during this call, because it is read
                // right after.
                OnCheckGroundOccupied?.Invoke(collidingPlayer.transform.position, collidingPlayer);
                if (collidingPlayer.canBuild)
                {
                    OnBuild?.Invoke(collidingPlayer.transform.position, this);
                    // When building is allowed, the target is stunned instead of knocked back.
                    StunPlayer(collidingPlayer);

                }
                else
                {
                    forceSensMvt = Vector2.up;

                    if (isFacingRight)
                    {
                        forceSensMvt += Vector2.right;
                    }
                    else
                    {
                        forceSensMvt += Vector2.left;
                    }

                    // Knockback is diagonal: (±1, 1) scaled component-wise by the push-back
                    // vector, so a force of (3, 2) gives (3, 2) facing right and (-3, 2) facing
                    // left.
                    collidingGameObj.GetComponent<Rigidbody2D>().AddForce(forceSensMvt * playerSettings.WhipHitPushBackForce, ForceMode2D.Impulse);
                    collidingPlayer.SetModeHit();
                }
            }
            else
            {
                forceSensMvt = Vector2.up;

                if (isFacingRight)
                {
                    forceSensMvt += Vector2.right;
                }
                else
                {
                    forceSensMvt += Vector2.left;
                }

                // Hammer hits always knock back, with the hammer's own force.
                collidingGameObj.GetComponent<Rigidbody2D>().AddForce(forceSensMvt * playerSettings.HammerHitPushBackForce, ForceMode2D.Impulse);
                collidingPlayer.SetModeHit();
            }
        }

        private void StunPlayer(Player2D collidingPlayer)
        {
            collidingPlayer.SetModeStun();
        }

        void LoseMasterStatus()
        {
            // The crown copy is spawned at the worn crown's position before IsMaster hides it;
            // LoseMasterCrown then disables collisions briefly.
            DropCrown();
            IsMaster = false;

            StartCoroutine(LoseMasterCrown());
        }

        void DropCrown()
        {
            GameObject instCrown = Instantiate(crownPrefab, crown.transform.position, crown.transform.rotation);

            Vector2 forceSensMvt = Vector2.up; 

            // The dropped crown flies up and against the player's horizontal motion; with force
            // (2, 3), moving right gives (-2, 3), and zero speed sends it right.
            if(myRigidbody.velocity.x > 0)
            {
                forceSensMvt += Vector2.left;
            } 
            else 
            {
                forceSensMvt += Vector2.right;
            }

            instCrown.GetComponent<Rigidbody2D>().AddForce(forceSensMvt * playerSettings.DropCrownForce, ForceMode2D.Impulse);
        }

        private void SetPlayerColor()
        {
            // Needs a SpriteRenderer on the marker and Anima2D SpriteMeshInstance components on
            // the three cloth pieces.
            playerMarker.GetComponent<SpriteRenderer>().color = playerController.PlayerColor;
            pagne.GetComponent<Anima2D.SpriteMeshInstance>().color = playerController.PlayerColor;
            pagneAvant.GetComponent<Anima2D.SpriteMeshInstance>().color = playerController.PlayerColor;
            pagneArriere.GetComponent<Anima2D.SpriteMeshInstance>().color = playerController.PlayerColor;
        }

        public void Respawn()
        {
            // With an orthographic size of 5 the range is 10, so x lands between respawnPoint.x -
            // 5 and + 5 and y on respawnPoint.y; horizontal speed is cleared, vertical speed kept.
            respawnRange = Camera.main.orthographicSize * 2;
            myRigidbody.velocity = new Vector2(0, myRigidbody.velocity.y);
            Vector2 randomPos = new Vector2((Random.value * respawnRange) - (respawnRange / 2f), 0);
            transform.position = respawnPoint + randomPos;
        }

        IEnumerator JumpOn()
        {
            // The flag stops another jump from starting this routine while collisions are off;
            // they come back after the delay whatever happens meanwhile.
            isJumpOnCoroutineRunning = true;

            myBoxCollider2D.enabled = false;
            myCircleCollider2D.enabled = false;

            yield return new WaitForSeconds(playerSettings.TimeInSecAfterJumpUpDownBeforeReactivateCollisions);

            myBoxCollider2D.enabled = true;
            myCircleCollider2D.enabled = true;

            isJumpOnCoroutineRunning = false;
        }

        IEnumerator JumpOff()
        {
            // Same timing as JumpOn, with its own flag, so a drop and a jump can overlap.
            isJumpOffCoroutineRunning = true;
            myBoxCollider2D.enabled = false;
            myCircleCollider2D.enabled = false;

            yield return new WaitForSeconds(playerSettings.TimeInSecAfterJumpUpDownBeforeReactivateCollisions);

            myBoxCollider2D.enabled = true;
            myCircleCollider2D.enabled = true;
            isJumpOffCoroutineRunning = false;
        }

        IEnumerator WeaponColliderMovement(Vector2 origin, Vector2 target, float duration)
        {
            float elapsedTime = 0f;
            // Advanced by the frame time each frame; the final iteration clamps to the target.
            while (elapsedTime <= duration)
            {
                elapsedTime += Time.deltaTime;
                float normalization = Mathf.Clamp01(elapsedTime / duration);

                weapon.transform.localPosition = Vector2.Lerp(origin, target, normalization);
                yield return null;
            }

            weapon.transform.localPosition = origin;
            weapon.SetActive(false);
            isAttackMovementPlaying = false;
            weaponCoroutineInst = null;
        }

        IEnumerator LoseMasterCrown()
        {
            // Keeps the former master out of contact briefly after losing the crown.
            myBoxCollider2D.enabled = false;
            myCircleCollider2D.enabled = false;

            yield return new WaitForSeconds(playerSettings.TimeInSecAfterLoseCrownBeforeReactivateCollisions);

            myBoxCollider2D.enabled = true;
            myCircleCollider2D.enabled = true;

        }

        IEnumerator UnblockPlayer()
        {
            // The flag keeps FixedUpdate from starting another unblock while this one waits.
            isUnblockCoroutineRunning = true;
            myBoxCollider2D.enabled = false;
            myCircleCollider2D.enabled = false;

            yield return new WaitForSeconds(playerSettings.TimeInSecAfterUnblockBeforeReactivateCollisions);

            myBoxCollider2D.enabled = true;
            myCircleCollider2D.enabled = true;
            isUnblockCoroutineRunning = false;

        }

        public void PlaySfxRandomBasicAttack()
        {
            // Integer Random.Range excludes the upper bound, so any index of a non-empty array can
            // be picked.
            AudioClip randomAudioClip = basicAttackSfxList[Random.Range(0, basicAttackSfxList.Length)];
            sfxAudioSource.PlayOneShot(randomAudioClip);
        }

        public void PlaySfxRandomMasterAttack()
        {
            AudioClip randomAudioClip = masterAttackSfxList[Random.Range(0, masterAttackSfxList.Length)];
            sfxAudioSource.PlayOneShot(randomAudioClip);
        }

        public void PlaySfxMasterUpDowngrade(bool isMaster)
        {
            AudioClip audioClip = isMaster ? masterUpgradeSfx: masterDowngradeSfx;        
            sfxAudioSource.PlayOneShot(audioClip);
        }

        public void PlaySfxStun()
        {
            AudioClip randomAudioClip = constructSfxList[Random.Range(0, constructSfxList.Length)];
            sfxAudioSource.PlayOneShot(randomAudioClip);
            // Both clips play overlapped on the same source.
            sfxAudioSource.PlayOneShot(crySfx);
        }
        public void PlaySfxJump()
        {
            sfxAudioSource.PlayOneShot(jumpSfx);
        }
        
        public void ShowPoints(bool showOne)
        {
            pointImage.sprite = showOne ? onePoint : tenPoints;
            // Uses the Animator found on this GameObject by GetComponent, which need not be the
            // serialized animator field.
            GetComponent<Animator>().SetTrigger("OnShowScore");
        }

        private void OnDestroy()
        {
            playerList.Remove(this);
        }
    }
}

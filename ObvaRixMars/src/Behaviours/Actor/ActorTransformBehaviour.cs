/*
 * Drives an actor's body and animator from two kinds of input: local joystick axes through Move(h,
 * v), and network orientations through Move(Orientation). Move(Orientation) stores a target that
 * Update chases each frame via MoveRemote until Snap replaces it. Aim, sprint and crouch are gated
 * flags that swap the current speed and animator playback rate and publish changes through
 * subjects, alongside step and roof events. Initialize must run before movement, since it fills
 * the speed pairs the setters copy from. The component also spawns footprints from shared pools,
 * emits periodic footstep noise, changes roof shadows on trigger contact and briefly disables
 * collisions when the local body is stuck.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Scenes.Hive.Buffers;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorTransformBehaviour : MonoBehaviour
    {
        public bool IsBinoculars { get; set; }

        [SerializeField]
        private TrailRenderer sprintTrail;

        [Header("Step Prefabs")]
        [SerializeField]
        private GameObject leftStepPrefab;

        [SerializeField]
        private GameObject rightStepPrefab;

        private Animator actorAnimator;
        private CharacterController actorController;

        [SerializeField]
        private bool snapEnabled = true;

        [SerializeField]
        private float nearSnapFactor = .1f;

        [SerializeField]
        private float farSnapFactor = 4f;

        /// <summary>
        /// Position before the last move. Vector3.zero doubles as "not moved yet", so Moving stays
        /// false until a move has run.
        /// </summary>
        private Vector3 previousPosition = Vector3.zero;

        /// <summary>
        /// Latest network orientation; Update keeps moving toward it every frame until Snap sets it
        /// to null.
        /// </summary>
        private Orientation next;
        private bool aimEnabled;
        private bool sprintEnabled;
        private bool crouchEnabled;
        private bool isStuck;
        /// <summary>
        /// When false, the stuck timer can run out without PushActorThrowObject being called.
        /// </summary>
        private bool isStuckEnamble;
        private bool underRoof;

        /// <summary>
        /// Each speed pairs a world speed with an animator rate, derived from ActorDef in
        /// Initialize; e.g. Speed 4 and SprintSpeedRate 1.5 give sprintSpeed 6 with the animator
        /// playing at 1.5x.
        /// </summary>
        private float moveSpeed;
        private float moveSpeedRate;

        private float aimSpeed;
        private float aimSpeedRate;

        private float sprintSpeed;
        private float sprintSpeedRate;

        private float crouchSpeed;
        private float crouchSpeedRate;

        /// <summary>
        /// The speed and rate in effect now, copied from one of the pairs above by the state
        /// setters.
        /// </summary>
        private float currentSpeed;
        private float currentSpeedRate;

        /// <summary>
        /// Seconds of continuous blocked movement; reset whenever the body advances enough or a
        /// push fires.
        /// </summary>
        private float timeToStuck;
        /// <summary>
        /// Turn rate used by Rotate while aiming, read from the joystick sensitivity preference; at
        /// or above MaxSmoothMultiply the turn is instant.
        /// </summary>
        private float smoothMultiply;
        private float noise;

        private readonly ISubject<bool> stepSubject = new Subject<bool>();
        private readonly ISubject<bool> roofSubject = new Subject<bool>();
        private readonly ISubject<bool> sprintSubject = new Subject<bool>();
        private readonly ISubject<bool> aimSubject = new Subject<bool>();

        private NoiseOutputBehaviour defaultNoiseBehaviour;

        private ActorDef currentActorDef;
        private ActorBehaviour behaviour;
        private ActorVisibilityBehaviour visibilityBehaviour;
        private IEnumerator trailRoutine;

        public const float TimeToDisableStuck = 15f;

        private const float MaxSmoothMultiply = 10f;
        private const float DefaultGravity = 9.8f;
        private const float DefaultRotateSpeed = 12f;
        
        private const string MoveAnimationKey = "isRun";
        private const string AimAnimationKey = "isAim";
        private const string CrouchAnimationKey = "isKneel";
        private const string RoofMaskKey = "Roof";

        private const int NoiseEmitDelay = 500;

        /// <summary>
        /// Footprints pooled per foot in the shared buffers.
        /// </summary>
        private const int StepCount = 24;
        /// <summary>
        /// Seconds of blocked movement before collisions are briefly turned off.
        /// </summary>
        private const int MaxTimeToStuck = 2;

        #region Public Properties

        public Transform BodyTransform => actorController.transform;

        /// <summary>
        /// Ignored while crouching. Setting it resets speed to the aim or walk pair and clears
        /// sprintEnabled without publishing on sprintSubject or touching the trail; aimSubject
        /// reports true only when aiming actually slows the actor.
        /// </summary>
        public bool AimEnabled
        {
            get
            {
                return aimEnabled;
            }
            set
            {
                if (crouchEnabled) return;
                aimEnabled = value;
                aimSubject.OnNext(value && aimSpeed < moveSpeed);
                sprintEnabled = false;
                if (value)
                {
                    currentSpeed = aimSpeed;
                    currentSpeedRate = aimSpeedRate;
                }
                else
                {
                    currentSpeed = moveSpeed;
                    currentSpeedRate = moveSpeedRate;
                }
                
                actorAnimator.speed = currentSpeedRate;
                actorAnimator.SetBool(AimAnimationKey, value);
            }
        }

        /// <summary>
        /// When invisible, only the trail is hidden and the sprint state is kept. When aiming or
        /// crouching, sprint is forced off and false is published. Otherwise the trail, state,
        /// subject and speed pair all follow the value.
        /// </summary>
        public bool SprintEnabled
        {
            get
            {
                return sprintEnabled;
            }
            set
            {
                if (aimEnabled || crouchEnabled || visibilityBehaviour.IsInvisible)
                {
                    if (visibilityBehaviour.IsInvisible)
                    {
                        SetActiveTrail(false);
                        return;
                    }

                    SetActiveTrail(false);
                    sprintEnabled = false;
                    sprintSubject.OnNext(false);
                    return;
                }
                
                SetActiveTrail(value);
                sprintEnabled = value;
                sprintSubject.OnNext(value);

                if (value)
                {
                    currentSpeed = sprintSpeed;
                    currentSpeedRate = sprintSpeedRate;
                }
                else
                {
                    currentSpeed = moveSpeed;
                    currentSpeedRate = moveSpeedRate;
                }

                actorAnimator.speed = currentSpeedRate;
            }
        }

        /// <summary>
        /// Crouch cannot start while aiming, but it can be left at any time, because the guard only
        /// applies when not already crouching.
        /// </summary>
        public bool CrouchEnabled
        {
            get
            {
                return crouchEnabled;
            }
            set
            {
                if (!crouchEnabled && aimEnabled) return;
                crouchEnabled = value;
            
                if (value)
                {
                    currentSpeed = crouchSpeed;
                    currentSpeedRate = crouchSpeedRate;
                }
                else
                {
                    currentSpeed = moveSpeed;
                    currentSpeedRate = moveSpeedRate;
                }

                actorAnimator.speed = currentSpeedRate;
                actorAnimator.SetBool(CrouchAnimationKey, value);
            }
        }

        public bool Moving { get; private set; }
        public IObservable<bool> StepListener => stepSubject;
        public IObservable<bool> RoofListener => roofSubject;
        public IObservable<bool> SprintListener => sprintSubject;
        public IObservable<bool> AimListener => aimSubject;

        public bool UnderRoof => underRoof;
        public float Noise => noise;
        public float SmoothMultiply => smoothMultiply;
        public bool IsStuckEnamble
        {
            get
            {
                return isStuckEnamble;
            }
            set
            {
                isStuckEnamble = value;
            }
        }
        #endregion Public Properties

        #region Base Methods

        [UsedImplicitly]
        private void Awake()
        {
            behaviour = GetComponent<ActorBehaviour>();
            actorAnimator = GetComponent<Animator>();
            actorController = GetComponent<CharacterController>();

            defaultNoiseBehaviour = GetComponent<NoiseOutputBehaviour>();
            visibilityBehaviour = GetComponent<ActorVisibilityBehaviour>();
            smoothMultiply = PrefsStorage.Instance.SensitivityJoystick;
            isStuckEnamble = true;
        }

        [UsedImplicitly]
        private void Start()
        {
            // The first actor to start creates the shared left and right footprint pools; later
            // actors find LeftStepsBuffer set and reuse both. Only the left pool is checked, on
            // the basis that both are created together here.
            var buffers = SharedBuffersBehaviour.Instance;
            if (null != buffers)
            {
                if (buffers.LeftStepsBuffer == null)
                {
                    buffers.LeftStepsBuffer = new ObjectBuffer(leftStepPrefab, StepCount);
                    buffers.RightStepsBuffer = new ObjectBuffer(rightStepPrefab, StepCount);
                }
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            // Occluded actors neither chase remote orientations nor update Moving.
            if (behaviour.Occluded)
            {
                return;
            }

            if (null != next)
            {
                var t = next.Position.ToVector();
                var rq = next.Rotation.ToQuaternion();
                var flags = next.TypeFlags;
                    
                MoveRemote(actorController, t, rq, flags);
            }

            Moving = actorController.transform.position != previousPosition && Vector3.zero != previousPosition;
        }

        private void OnTriggerEnter(Collider other)
        {
            // Only the actor flagged Self reacts to roofs: the roof mesh stops being drawn but
            // keeps casting shadows, and roofSubject reports the entry.
            if (other.gameObject.layer == LayerMask.NameToLayer(RoofMaskKey) && GetComponent<ActorBehaviour>().Self)
            {
                underRoof = true;
                roofSubject.OnNext(underRoof);
                var meshRenderer = other.GetComponent<MeshRenderer>();
                if (null != meshRenderer)
                {
                    meshRenderer.shadowCastingMode = ShadowCastingMode.ShadowsOnly;
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // Exit undoes the roof change: full rendering returns and false is published.
            if (other.gameObject.layer == LayerMask.NameToLayer(RoofMaskKey) && GetComponent<ActorBehaviour>().Self)
            {
                underRoof = false;
                roofSubject.OnNext(underRoof);
                var meshRenderer = other.GetComponent<MeshRenderer>();
                if (null != meshRenderer)
                {
                    meshRenderer.shadowCastingMode = ShadowCastingMode.On;
                }
            }
        }

        #endregion Base Methods

        #region Public Methods

        /// <summary>
        /// Инициализация Actor
        /// </summary>
        public void Initialize(ActorDef actorDef)
        {
            // Must run before any state setter or move, since every speed is zero until then. The
            // final ChangeAimSpeed(1) makes aiming start out at walking speed.
            currentActorDef = actorDef;
            
            moveSpeed = actorDef.Speed;
            moveSpeedRate = 1f;
            
            sprintSpeed = moveSpeed * actorDef.SprintSpeedRate;
            sprintSpeedRate = actorDef.SprintSpeedRate;
            
            crouchSpeed = moveSpeed * actorDef.CrouchSpeedRate;
            crouchSpeedRate = actorDef.CrouchSpeedRate;
            
            currentSpeed = moveSpeed;
            currentSpeedRate = moveSpeedRate;

            actorAnimator.speed = currentSpeedRate;
            ChangeAimSpeed(1f);
        }

        /// <summary>
        /// изменить множитель скорости на прицеле
        /// </summary>
        public void ChangeAimSpeed(float value)
        {
            // The value scales both world speed and animator rate; e.g. 0.5 with Speed 4 gives
            // aimSpeed 2 at half playback. It takes effect on the next AimEnabled set, as
            // currentSpeed is not touched here, and it needs moveSpeed from Initialize.
            aimSpeed = moveSpeed * value;
            aimSpeedRate = value;
        }

        /// <summary>
        /// Создать оставленный след
        /// </summary>
        /// <param name="id">если больше 0 - то левый, иначе правый</param>
        [UsedImplicitly]
        public void CreateStepObject(int id)
        {
            // Does nothing until Start has created the shared pools.
            var buffers = SharedBuffersBehaviour.Instance;
            if (null == buffers || buffers.LeftStepsBuffer == null)
            {
                return;
            }

            var leftStepsBuffer = buffers.LeftStepsBuffer;
            var rightStepsBuffer = buffers.RightStepsBuffer;
            var stepsBufferParent = buffers.StepsBufferParent.transform;

            var isLeft = id > 0;
            var visibilityBehaviour = GetComponent<ActorVisibilityBehaviour>();
            
            // The step event is published even for an invisible actor; only the footprint is
            // skipped.
            stepSubject.OnNext(isLeft);
            if (visibilityBehaviour.IsInvisible)
            {
                return;
            }
            
            // The footprint lies flat (90° about X) with the actor's yaw, at height 0.1, shifted a
            // sixth of a unit to the left or right of the body centre.
            var rotation = Quaternion.Euler(90, transform.rotation.eulerAngles.y, 0);
            var position = new Vector3(transform.position.x, .1f, transform.position.z) + (isLeft ? -(transform.right / 6) : (transform.right / 6));
            
            var item = isLeft
                ? leftStepsBuffer.Instantiate(position, rotation, stepsBufferParent)
                : rightStepsBuffer.Instantiate(position, rotation, stepsBufferParent);

            if (isLeft)
            {
                // Returns the footprint to its pool after the actor's FootprintsDelay.
                leftStepsBuffer.Destroy(this, item, currentActorDef.FootprintsDelay);
            }
            else
            {
                rightStepsBuffer.Destroy(this, item, currentActorDef.FootprintsDelay);
            }
        }

        /// <summary>
        /// Включить эмиттер шума
        /// </summary>
        public void EnableNoiseEmitter()
        {
            var timer = TimeSpan.FromMilliseconds(NoiseEmitDelay);
            // Every 500 ms while moving, emits footstep noise: FootprintsNoise × 5/3 when
            // sprinting, otherwise half of it; FootprintsNoise 6 yields 10 sprinting and 3
            // walking.
            Observable.Interval(timer)
                .ObserveOnMainThread()
                .Subscribe(_ =>
                {
                    if (null != defaultNoiseBehaviour && Moving)
                    {
                        noise = sprintEnabled
                            ? currentActorDef.FootprintsNoise + currentActorDef.FootprintsNoise / 1.5f
                            : currentActorDef.FootprintsNoise / 2f;
                            
                        defaultNoiseBehaviour.Emit(defaultNoiseBehaviour.Id, noise);
                    }
                });
        }

        /// <summary>
        /// Сбросить состояния Aim, Crouch, Sprint
        /// </summary>
        public void ResetStates()
        {
            // Aim is cleared first so the crouch setter's aim guard cannot stop the reset; the run
            // and kneel animator flags are then cleared directly.
            AimEnabled = false;
            CrouchEnabled = false;
            SprintEnabled = false;
            
            actorAnimator.SetBool(MoveAnimationKey, false);
            actorAnimator.SetBool(CrouchAnimationKey, false);
        }

        #endregion Public Methods

        #region Private Methods

        private void MoveRemote(CharacterController body, Vector3 toPosition, Quaternion toRotation, Orientation.Types types)
        {
            // Taken before moving so Update can compute Moving from it.
            previousPosition = body.transform.position;
            
            var currentPosition = body.transform.position;
            var currentRotation = body.transform.rotation;
            var currentRemoteTransform = body.gameObject.transform;

            // A target that is zero, already reached, or isFarNear (distance equal to 0 within 0.1
            // per RichNumber.IsEqualsFloat) counts as standing still.
            var isFarNear = RichNumber.IsEqualsFloat(Vector3.Distance(currentPosition, toPosition), 0, 0.1f);
                
            if (toPosition != Vector3.zero && toPosition != currentRemoteTransform.position && !isFarNear)
            {
                var distance = (currentPosition - toPosition).magnitude;
                
                // With snapping on, gaps under nearSnapFactor or over farSnapFactor are closed by
                // teleporting. With the defaults 0.1 and 4, a 5-unit gap jumps, while a 2-unit gap
                // is walked through the CharacterController at currentSpeed per second.
                if (snapEnabled
                    && (distance < nearSnapFactor || distance > farSnapFactor)
                ) {
                    gameObject.transform.position = toPosition;
                }
                else
                {
                    var tp = Vector3.MoveTowards(currentPosition, toPosition, Time.deltaTime * currentSpeed);
                    body.Move(tp - currentPosition);
                }

                actorAnimator.SetBool(MoveAnimationKey, true);
            }
            else
            {
                actorAnimator.SetBool(MoveAnimationKey, false);
            }

            // Rotation eases toward the target by 12 × deltaTime per frame instead of snapping.
            if (Quaternion.Angle(currentRotation, toRotation) > 0f)
            {
                body.transform.rotation = Quaternion.Slerp(currentRotation, toRotation, Time.deltaTime * DefaultRotateSpeed);
            }

            var isAim = types.Has(Orientation.Types.Aiming);
            var isSprinting = types.Has(Orientation.Types.Sprinting);

            // Aim and sprint follow the remote flags on every call, so those setters, their
            // subjects and the animator are re-applied each frame while a target is held.
            AimEnabled = isAim;
            SprintEnabled = isSprinting;

            var prevPos = currentPosition;
            currentPosition = body.transform.position;
            
            // The actual movement this frame, mapped to (-x, z), becomes animator axes in the same
            // way MoveLocal handles aiming input.
            var dif = currentPosition - prevPos;
            var zVec = new Vector3(-dif.x, dif.z, 0);
            
            if (zVec != Vector3.zero)
            {
                var z = AngleInDeg(Vector3.zero, zVec) - (body.transform.rotation.eulerAngles.y < 0f ? 0f : body.transform.rotation.eulerAngles.y);
                
                var rotationZ = Quaternion.Euler(0f, 0f, -z) * Vector3.up;
                actorAnimator.SetFloat("AxisX", rotationZ.x);
                actorAnimator.SetFloat("AxisY", rotationZ.y);
            }
            else
            {
                actorAnimator.SetFloat("AxisX", 0);
                actorAnimator.SetFloat("AxisY", 0);
            }
        }

        /// <summary>
        /// Moves the local body along normalized input, so diagonals are no faster than straight
        /// moves. It also handles stuck detection, gravity, facing and animator axes.
        /// </summary>
        private void MoveLocal(CharacterController body, float h, float v)
        {
            previousPosition = body.transform.position;
            
            var velocity = new Vector3(h, 0f, v).normalized * currentSpeed * Time.deltaTime;
            body.Move(velocity);

            var newPosition = body.transform.position;
            var dist = Vector3.Distance(previousPosition, newPosition);
            
            // Counts as stuck when input asks to move but the body advanced less than a tenth of
            // the requested step this frame.
            if (velocity != Vector3.zero && dist < velocity.magnitude * .1f)
            {
                // Example: at speed 4 and 0.02 s frames a step asks for 0.08, so advancing less
                // than 0.008 counts as blocked; after more than 2 s of such frames the collision
                // push fires.
                timeToStuck += Time.deltaTime;
                if (timeToStuck > MaxTimeToStuck && isStuckEnamble)
                {
                    PushActorThrowObject();
                    
                    timeToStuck = 0;
                }
            }
            else timeToStuck = 0;
            
            // Gravity is a fixed 9.8 × deltaTime drop per airborne frame, not an accelerating
            // fall, and it is skipped while a push is in progress.
            if (!body.isGrounded && !isStuck)
            {
                var gravity = Vector3.zero;
                gravity.y -= DefaultGravity * Time.deltaTime;
                body.Move(gravity);
            }

            // Without aim the body turns toward the input, and the run flag follows whether any
            // axis is non-zero.
            if (!AimEnabled)
            {
                Rotate(h, v);

                var isMove = !RichNumber.IsZeroFloat(h) || !RichNumber.IsZeroFloat(v);
                actorAnimator.SetBool(MoveAnimationKey, isMove);
                return;
            }
            
            if (AimEnabled)
            {
                // While aiming, facing is left alone and input becomes strafe axes relative to the
                // current yaw. At yaw 0, forward (0, 1) gives angle 0 and axes (0, 1); right input
                // (1, 0) gives zVec (-1, 0), angle 90 and axes (1, 0).
                var zVec = new Vector3(-h, v, 0);
                if (zVec != Vector3.zero)
                {
                    var z = AngleInDeg(Vector3.zero, zVec) - (transform.rotation.eulerAngles.y < 0f ? 0f : transform.rotation.eulerAngles.y);
                    
                    var rotationZ = Quaternion.Euler(0f, 0f, -z) * Vector3.up;
                    actorAnimator.SetFloat("AxisX", rotationZ.x);
                    actorAnimator.SetFloat("AxisY", rotationZ.y);
                }
                else
                {
                    actorAnimator.SetFloat("AxisX", 0);
                    actorAnimator.SetFloat("AxisY", 0);
                }
            }
        }

        /// <summary>
        /// Gives the direction of vec2 from vec1 in degrees, shifted so +Y reads 0 and wrapped into
        /// [0, 360): (0, 1) gives 0, (-1, 0) gives 90, and (1, 0) gives -90 + 360 = 270.
        /// </summary>
        private float AngleInDeg(Vector3 vec1, Vector3 vec2)
        {
            var aid = AngleInRad(vec1, vec2) * 180 / Mathf.PI;
            aid -= 90;
            aid += (aid < 0) ? 360 : 0;
            
            return aid;
        }

        private float AngleInRad(Vector3 vec1, Vector3 vec2)
        {
            return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
        }

        /// <summary>
        /// For half a second, collisions between layers 10 and 0 are ignored and isStuck suppresses
        /// gravity in MoveLocal, so input can carry the body through obstacles on those layers; the
        /// timer then restores both. The layer setting is global physics state, not per actor.
        /// </summary>
        private void PushActorThrowObject()
        {
            Physics.IgnoreLayerCollision(10, 0, true);
            isStuck = true;
            var timer = TimeSpan.FromSeconds(0.5);
            
            Observable.Timer(timer)
                .Subscribe(x =>
                {
                    Physics.IgnoreLayerCollision(10, 0, false);
                    isStuck = false;
                });
        }
        
        /// <summary>
        /// Turning on cancels any running fade and sets a 0.2 s trail. Turning off starts a single
        /// fade, and further off calls while it runs are ignored.
        /// </summary>
        private void SetActiveTrail(bool isActive)
        {
            if (isActive)
            {
                if (trailRoutine != null)
                {
                    StopCoroutine(trailRoutine);
                    trailRoutine = null;
                }

                sprintTrail.time = .2f;
            }
            else if (trailRoutine == null)
            {
                trailRoutine = TrailRoutine();
                StartCoroutine(trailRoutine);
            }
        }

        /// <summary>
        /// Shrinks the trail time by deltaTime each frame, so a 0.2 s trail fades over about 0.2 s.
        /// Clearing trailRoutine lets the next off call start a new fade.
        /// </summary>
        private IEnumerator TrailRoutine()
        {
            while (sprintTrail.time > 0)
            {
                sprintTrail.time -= Time.deltaTime;
                yield return null;
            }
            trailRoutine = null;
        }
        #endregion Private Methods

        #region Transform Methods

        public void Move(float horizontal, float vertical)
        {
            if (behaviour.Occluded) return;

            MoveLocal(actorController, horizontal, vertical);
        }

        /// <summary>
        /// Only stores the target; Update performs the motion.
        /// </summary>
        public void Move(Orientation t)
        {
            if (behaviour.Occluded) return;
            next = t;
        }

        /// <summary>
        /// Teleports to the orientation and drops any stored target so Update stops chasing the old
        /// one.
        /// </summary>
        public void Snap(Orientation t)
        {
            if (behaviour.Occluded) return;
            next = null;

            actorController.transform.position = t.Position.ToVector();
            actorController.transform.rotation = t.Rotation.ToQuaternion();
        }

        public void Rotate(float horizontal, float vertical)
        {
            if (behaviour.Occluded) return;

            // The difference computed below is just (horizontal, 0, vertical), so zero input
            // leaves facing unchanged.
            var currentPosition = actorController.transform.position;
            var targetPosition = currentPosition + new Vector3(horizontal, 0f, vertical);
            
            if (targetPosition.magnitude > 0f)
            {
                var diff = targetPosition - actorController.transform.position;
                if (Vector3.zero != diff)
                {
                    // While aiming, with ActorThrowBehaviour not initialized and sensitivity below
                    // 10, forward turns gradually by deltaTime × smoothMultiply per frame; in
                    // every other case it snaps to the input direction.
                    if (AimEnabled && !GetComponent<ActorThrowBehaviour>().Initialized && smoothMultiply < MaxSmoothMultiply)
                    {
                        actorController.transform.forward = Vector3.MoveTowards(actorController.transform.forward, diff, Time.deltaTime * smoothMultiply);
                    }
                    else
                    {
                        actorController.transform.forward = diff;
                    }
                }
            }
        }
        #endregion Transform Methods
    }
}

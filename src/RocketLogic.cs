/*
 * Drives one firework rocket through timed states: idle until doStart is set, lit for fuseTime,
 * pushed upward for propelTime, exploded with effects for a fixed time, then destroyed. Update
 * advances phaseCurrentTime and checks the current state. SwitchState resets that timer and
 * applies each state's physics, particle and sound changes. Sounds are chosen at random in Awake
 * and played after the time sound takes to reach the camera. An explosion also dims the scene
 * through DarkeningEffect.
 */
using System;
using UnityEngine;

public class RocketLogic : MonoBehaviour
{
    [SerializeField] protected float fuseTime = 1f;
    [SerializeField] protected float propelTime = 1f;
    /// <summary>
    /// Seconds spent in EXPLODED before the object destroys itself.
    /// </summary>
    protected float effectTimeBeforeDisable = 40f;

    [SerializeField] protected float propelForce = 1000f;
    [SerializeField] protected float maxVelocity = 50;

    [SerializeField] protected float currentVelocity;
    [SerializeField] protected float currentVelocityY;

    [SerializeField] protected RocketState currentState = RocketState.NONE;

    /// <summary>
    /// Seconds since the last SwitchState; every state's timeout is measured against it.
    /// </summary>
    [SerializeField] protected float phaseCurrentTime = 0f;

    protected Rigidbody thisRB;
    protected Vector3 thisUp;

    /// <summary>
    /// Read only while in NONE; setting it lights the rocket on the next Update.
    /// </summary>
    public bool doStart;

    [SerializeField] public ParticleSystem launchSmokePS;
    [SerializeField] public ParticleSystem effectPS;
    [SerializeField] public ParticleSystem flashPS;
    [SerializeField] public ParticleSystem [] subEffectsPS;
    [SerializeField] public ParticleSystem [] effectSmokePS;
    
    [SerializeField] private ExplosionSoundType usedExplosionSoundType = ExplosionSoundType.MEDIUM;
    [SerializeField] private LaunchSoundType usedLaunchSoundType;
    [SerializeField] private EffectSoundType usedEffectSoundType;

    [SerializeField] private float minLaunchSoundPitch = .8f;
    [SerializeField] private float maxLaunchSoundPitch = 1.2f;
    [SerializeField] private float minExplosionSoundPitch = .8f;
    [SerializeField] private float maxExplosionSoundPitch = 1.2f;
    [SerializeField] private float minEffectSoundPitch = .8f;
    [SerializeField] private float maxEffectSoundPitch = 1.2f;
    
    [SerializeField] private AudioSource launchSoundSource;
    [SerializeField] private AudioSource explosionSoundSource;
    [SerializeField] private AudioSource effectSoundSource;
    
    [SerializeField] private AudioClip[] soundsLaunchNormal;
    [SerializeField] private AudioClip[] soundsLaunchWhistle;
    [SerializeField] private AudioClip[] soundsExplosionSmall;
    [SerializeField] private AudioClip[] soundsExplosionMedium;
    [SerializeField] private AudioClip[] soundsExplosionBig;
    [SerializeField] private AudioClip[] soundsEffectCrackling;
    private AudioClip[] usedSoundsLaunch;
    private AudioClip[] usedSoundsExplosion;
    private AudioClip[] usedSoundsEffect;

    /// <summary>
    /// Each sound has a delay, an elapsed counter and a flag: SwitchState sets the delay and flag,
    /// and Update counts, plays the sound, then clears the flag.
    /// </summary>
    private float explosionSoundDelay = 0f;
    private float explosionSoundDelayPassedTime = 0f;
    private bool doStartExplosionSoundDelay = false;

    private float launchSoundDelay = 0f;
    private float launchSoundDelayPassedTime = 0f;
    private bool doStartLaunchSoundDelay = false;

    private float effectSoundDelay = 0f;
    private float effectSoundDelayPassedTime = 0f;
    private bool doStartEffectSoundDelay = false;

    public float standardEffectSoundDelay { private get; set; } = 0f;
    /// <summary>
    /// Copied from RocketSpawner in Awake; GetSoundDelayTime needs it by the time the rocket
    /// launches.
    /// </summary>
    public Transform cameraTransform { get; private set; } = null;
    
    protected enum RocketState
    {
        NONE,
        LIT,
        LAUNCHING,
        EXPLODED,
        DISABLED
    }

    protected enum ExplosionSoundType
    {
        SMALL,
        MEDIUM,
        BIG
    }

    protected enum LaunchSoundType
    {
        NORMAL,
        WHISTLE
    }

    protected enum EffectSoundType
    {
        NONE,
        CRACKLING
    }

    protected void Awake()
    {
        thisRB = GetComponent(typeof(Rigidbody)) as Rigidbody;
        // Must run before the clip picks below, which index the arrays it selects; the launch and
        // explosion arrays need at least one clip each.
        SetUsedSoundEffects();
        launchSoundSource.clip = usedSoundsLaunch[UnityEngine.Random.Range(0, usedSoundsLaunch.Length)];
        launchSoundSource.pitch = UnityEngine.Random.Range(minLaunchSoundPitch, maxLaunchSoundPitch);
        explosionSoundSource.clip = usedSoundsExplosion[UnityEngine.Random.Range(0, usedSoundsExplosion.Length)];
        explosionSoundSource.pitch = UnityEngine.Random.Range(minExplosionSoundPitch, maxExplosionSoundPitch);
        // The effect sound is optional: EffectSoundType NONE leaves usedSoundsEffect null, so a
        // clip is set only when a source and clips exist. SwitchState repeats this check.
        if (effectSoundSource != null && usedSoundsEffect != null && usedSoundsEffect.Length != 0)
        {
            effectSoundSource.clip = usedSoundsEffect[UnityEngine.Random.Range(0, usedSoundsEffect.Length)];
            effectSoundSource.pitch = UnityEngine.Random.Range(minEffectSoundPitch, maxEffectSoundPitch);
        }
        
        cameraTransform = RocketSpawner.cameraTransform;
    }

    protected void Update()
    {
        currentVelocity = thisRB.velocity.magnitude;
        currentVelocityY = thisRB.velocity.y;

        // These checks are separate ifs, so a state entered earlier in this Update is checked
        // again at once with a timer of 0; LAUNCHING therefore applies thrust on its first frame.
        if (currentState == RocketState.NONE)
        {
            if (doStart)
            {
                SwitchState(RocketState.LIT);
            }
        }

        if (currentState == RocketState.LIT && phaseCurrentTime > fuseTime)
        {
            SwitchState(RocketState.LAUNCHING);
        }

        if (currentState == RocketState.LAUNCHING)
        {
            if (phaseCurrentTime <= propelTime)
            {
                if (currentVelocity < maxVelocity)
                {
                    // Thrust is scaled by frame time and is skipped once speed reaches
                    // maxVelocity.
                    thisRB.AddForce(transform.up * propelForce * Time.deltaTime);
                }
            }
            else
            {
                SwitchState(RocketState.EXPLODED);
            }
        }

        if (currentState == RocketState.EXPLODED)
        {
            if (phaseCurrentTime >= effectTimeBeforeDisable)
            {
                SwitchState(RocketState.DISABLED);
            }
        }
        
        // Incremented after the checks, so a new state sees 0 on its first frame, and LIT lasts
        // until the timer strictly exceeds fuseTime.
        phaseCurrentTime += Time.deltaTime;

        #region SoundDelayTimers

        if (doStartExplosionSoundDelay)
        {
            // Because the test is <=, a delay of 0 still waits one frame: the count of 0 passes,
            // is increased, and the sound plays on the next Update.
            if (explosionSoundDelayPassedTime <= explosionSoundDelay)
            {
                explosionSoundDelayPassedTime += Time.deltaTime;
            }
            else
            {
                explosionSoundSource.Play();
                doStartExplosionSoundDelay = false;
            }
        }
        
        if (doStartLaunchSoundDelay)
        {
            if (launchSoundDelayPassedTime <= launchSoundDelay)
            {
                launchSoundDelayPassedTime += Time.deltaTime;
            }
            else
            {
                launchSoundSource.Play();
                doStartLaunchSoundDelay = false;
            }
        }
        
        if (doStartEffectSoundDelay)
        {
            if (effectSoundDelayPassedTime <= effectSoundDelay)
            {
                effectSoundDelayPassedTime += Time.deltaTime;
            }
            else
            {
                effectSoundSource.Play();
                doStartEffectSoundDelay = false;
            }
        }
        #endregion
    }

    protected void SwitchState(RocketState newState)
    {
        currentState = newState;
        phaseCurrentTime = 0f;

        switch (newState)
        {
            case RocketState.NONE:
                break;
            case RocketState.LIT:
                // Rotation stays locked while the fuse burns; LAUNCHING clears all constraints so
                // thrust along transform.up can move the body.
                thisRB.constraints = RigidbodyConstraints.FreezeRotation;
                break;
            case RocketState.LAUNCHING:
                thisRB.constraints = RigidbodyConstraints.None;
                launchSmokePS.Play();
                
                launchSoundDelay = GetSoundDelayTime();
                doStartLaunchSoundDelay = true;
                
                break;
            case RocketState.EXPLODED:
                launchSmokePS.Stop();
                effectPS.Play();
                // Hides every mesh under the rocket and freezes it in place, so only the particle
                // effects remain at the burst point.
                foreach (MeshRenderer meshChild in GetComponentsInChildren<MeshRenderer>())
                {
                    meshChild.enabled = false;
                }
                thisRB.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
                
                explosionSoundDelay = GetSoundDelayTime();
                doStartExplosionSoundDelay = true;
                
                if (effectSoundSource != null && usedSoundsEffect != null && usedSoundsEffect.Length != 0)
                {
                    // Adds standardEffectSoundDelay to the distance delay, e.g. 1 s of distance
                    // plus 0.5 s gives 1.5 s.
                    effectSoundDelay = GetSoundDelayTime() + standardEffectSoundDelay;
                    doStartEffectSoundDelay = true;
                }
                
                // Needs a DarkeningEffect in the scene that has already run Awake, or instance is
                // still null.
                DarkeningEffect.instance.Darken();
                break;
            
            case RocketState.DISABLED:
                Destroy(gameObject);
                break;
        }
    }
    
    private void SetUsedSoundEffects()
    {
        // Maps each serialized sound type to its clip array; EffectSoundType NONE leaves the
        // effect array unset.
        switch (usedLaunchSoundType)
        {
            case LaunchSoundType.NORMAL :
                usedSoundsLaunch = soundsLaunchNormal;
                break;
            case LaunchSoundType.WHISTLE :
                usedSoundsLaunch = soundsLaunchWhistle;
                break;
        }
        
        switch (usedExplosionSoundType)
        {
            case ExplosionSoundType.SMALL :
                usedSoundsExplosion = soundsExplosionSmall;
                break;
            case ExplosionSoundType.MEDIUM :
                usedSoundsExplosion = soundsExplosionMedium;
                break;
            case ExplosionSoundType.BIG :
                usedSoundsExplosion = soundsExplosionBig;
                break;
        }
        
        switch (usedEffectSoundType)
        {
            case EffectSoundType.NONE:
                break;
            case EffectSoundType.CRACKLING :
                usedSoundsEffect = soundsEffectCrackling;
                break;
        }   
    }

    private float GetSoundDelayTime()
    {
        // Divides the distance to the camera by 343.2, the speed of sound in air in metres per
        // second, so a burst 686.4 units away is heard 2 s later.
        return Mathf.Abs((transform.position - cameraTransform.position).magnitude) / 343.2f;
    }

    public void SetHeightVariation(float heightScalingFactor)
    {
        // Lengthens thrust time and so the height reached: 1.5 turns 1 s into 1.5 s. Repeated
        // calls multiply together, and a call has effect only before LAUNCHING ends.
        propelTime *= heightScalingFactor;
    }
}

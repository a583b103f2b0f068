/*
 * Spawns firework rockets as children of this object, one slot at a time, from three parallel
 * per-slot arrays: rocket type, delay and colour list. Awake publishes the camera transform,
 * builds the colour table from the sixteen inspector lists, and then either generates a random
 * cycle or checks the arrays. Update toggles spawning with the S and D keys and only calls
 * SpawnRockets once the between-cycle cooldown has run out. SpawnRockets fires a slot when its
 * delay has passed, places the rocket with GenerateSpawnPoint and randomizes it with SetupRocket.
 * At the end of the arrays the loop mode decides whether to stop, restart, or regenerate the slots
 * with RefillRocketsRandom.
 */
using UnityEngine;

/*    
 *    The RocketSpawner is used to spawn a fixed number of rockets of various types and with various colours in a defined pattern.
 *    Depending on the chosen loop mode, the cycle of rockets is either repeated exactly or in a random order.
 * 
 *    Hotkeys in the demo level:
 * 
 *    [S] Sets isSpawning to true
 *    [D] Sets isSpawning to false
 */

public class RocketSpawner : MonoBehaviour
{
    /// <summary>
    /// NONE stops spawning after one pass. LOOP restarts from slot 0 after cooldownBetweenCycles.
    /// LOOPREFILLRANDOM also overwrites every slot with new random values before restarting.
    /// </summary>
    private enum LoopMode
    {
        NONE,
        LOOP,        
        LOOPREFILLRANDOM,
    }

    /// <summary>
    /// RefillRocketsRandom casts a random integer in [0, number of values) to this enum, so every
    /// value can be drawn. Adding a value needs matching cases in GetRocketPrefabPath, SetupRocket
    /// and RefillRocketsRandom.
    /// </summary>
    private enum RocketType
    {
        STANDARD,
        SPARKLING,
        COLOURCHANGE,
        TRAILS,
        TRAILSSPARKLING,
        RAIN,
    }

    /// <summary>
    /// GenerateSpawnPoint switches on this value to choose the area on the XZ plane where rockets
    /// appear.
    /// </summary>
    private enum SpawnShape
    {
        CIRCLE,
        SQUARE,
        RECTANGLE
    }

    // LoopMode "LOOPREFILLRANDOM"

    // Randomizes height scale of spawning rockets between the following values
    [SerializeField] private float minHeightFactorVariation = 0.8f;
    /// <summary>
    /// SetupRocket reads this pair and the size pair below for every spawned rocket, whatever the
    /// loop mode.
    /// </summary>
    [SerializeField] private float maxHeightFactorVariation = 1f;

    // Randomizes size scale of spawning rockets between the following values
    [SerializeField] private float minSizeFactorVariation = 0.9f;
    [SerializeField] private float maxSizeFactorVariation = 1.2f;

    // Randomizes the representing delayTime between rockets spawning between the following values
    [SerializeField] private float minRandomDelayTime = 1f;
    /// <summary>
    /// RefillRocketsRandom reads this range both when Awake generates the first cycle and on each
    /// LOOPREFILLRANDOM refill.
    /// </summary>
    [SerializeField] private float maxRandomDelayTime = 4f;

    // Maximum randomized degree value for tilting all rockets around X or Z axis
    [SerializeField] private float maxRandomTilt = 5f;

    // LoopMode
    [SerializeField] private LoopMode TypeOfLoop;

    // SpawnShape
    [SerializeField] private SpawnShape TypeOfSpawnShape;

    // SpawnShape Circle, Square
    [SerializeField] private float spawnRadius = 16f;

    // TimeSinceLastSpawn
    [SerializeField] private float timeSinceLastSpawn;

    // CurrentCooldown
    private float currentCooldown;

    // SpawnShape Rectangle
    [SerializeField] private Vector3 spawnRectangleCorner1 = Vector3.zero;
    /// <summary>
    /// Only x and z of the two corners are used, as offsets from the spawner position. With both at
    /// zero, every rocket spawns straight above the spawner.
    /// </summary>
    [SerializeField] private Vector3 spawnRectangleCorner2 = Vector3.zero;

    /// <summary>
    /// Added to y for each of the three shapes, so spawn height does not depend on the shape.
    /// </summary>
    [SerializeField] private float spawnHeight = 1f;
    /// <summary>
    /// Assigned to currentCooldown when a cycle ends in either loop mode. Update spawns nothing
    /// until the cooldown is back to zero or below.
    /// </summary>
    [SerializeField] private float cooldownBetweenCycles = 4f;

    /// <summary>
    /// Slot of the next rocket, used as the index into rocketTypes, delayTimes and rocketColours
    /// alike.
    /// </summary>
    [SerializeField] private int currentRocketIndex;
    /// <summary>
    /// If this array, delayTimes and the assembled colours are all empty, Awake replaces them with
    /// rocketAmountPerRandomizeCycle random slots.
    /// </summary>
    [SerializeField] private RocketType[] rocketTypes;

    /// <summary>
    /// Seconds of active spawning to wait after the previous rocket before this slot fires. A zero
    /// delay fires in the same frame as the previous rocket.
    /// </summary>
    [SerializeField] private float[] delayTimes;

    /// <summary>
    /// Only sizes the arrays on Awake's random path. A later refill keeps whatever length the
    /// arrays already have.
    /// </summary>
    [SerializeField] private int rocketAmountPerRandomizeCycle = 4;

    /// <summary>
    /// Unity does not serialize jagged arrays, so AssembleColourArray fills this at runtime.
    /// SetupRocket reads index 0 for every type and also index 1 for COLOURCHANGE and
    /// TRAILSSPARKLING.
    /// </summary>
    [SerializeField] private Color[][] rocketColours;

    [SerializeField] private Transform inspectorCameraTransfrom;
    /// <summary>
    /// Static, so it holds the camera of whichever spawner ran Awake last.
    /// </summary>
    public static Transform cameraTransform;

    /// <summary>
    /// Each list is one slot's colours. Empty lists are skipped and the rest are packed in order,
    /// so if only lists 02 and 05 are set, slot 0 gets 02 and slot 1 gets 05.
    /// </summary>
    [SerializeField] private Color[] rocketColours01;
    [SerializeField] private Color[] rocketColours02;
    [SerializeField] private Color[] rocketColours03;
    [SerializeField] private Color[] rocketColours04;
    [SerializeField] private Color[] rocketColours05;
    [SerializeField] private Color[] rocketColours06;
    [SerializeField] private Color[] rocketColours07;
    [SerializeField] private Color[] rocketColours08;
    [SerializeField] private Color[] rocketColours09;
    [SerializeField] private Color[] rocketColours10;
    [SerializeField] private Color[] rocketColours11;
    [SerializeField] private Color[] rocketColours12;
    [SerializeField] private Color[] rocketColours13;
    [SerializeField] private Color[] rocketColours14;
    [SerializeField] private Color[] rocketColours15;
    [SerializeField] private Color[] rocketColours16;

    /// <summary>
    /// Set by S and cleared by D, or when a NONE cycle finishes.
    /// </summary>
    bool doSpawn;

    private void Awake()
    {
        cameraTransform = inspectorCameraTransfrom;

        // Assemble the rocketColours array
        AssembleColourArray();

        // Either randomly generates the cycles of rockets with pseudo-random attributes or sets provided ones
        if ( rocketTypes.Length == 0 &&  delayTimes.Length == 0 && rocketColours.Length == 0 ) {


			// Only reached when all three arrays are empty. With the default of 4, four slots are
			// allocated here and RefillRocketsRandom fills them below.
			rocketTypes   = new RocketType[rocketAmountPerRandomizeCycle];
			delayTimes    = new float[rocketAmountPerRandomizeCycle];
			rocketColours = new Color[rocketAmountPerRandomizeCycle][];


			RefillRocketsRandom();
		}
		else {

			// Error handling before any spawns triggered

			if ( rocketTypes.Length == 0 ) {

				// Each failed check deactivates the GameObject, so Update never runs and nothing
				// spawns.
				Debug.Log( "rocketPrefabs of spawner not set!" );
				gameObject.SetActive( false );
				return;
			}
			if ( delayTimes.Length == 0 ) {

				Debug.Log( "delayTimes of spawner not set!" );
				gameObject.SetActive( false );
				return;
			}
			if ( rocketColours.Length == 0 ) {

				Debug.Log( "rocketColours of spawner not set!" );
				gameObject.SetActive( false );
				return;
			}
			// The lengths must match because one index walks all three arrays. The colour count is
			// the number of non-empty lists, so 3 types and 3 delays with only 2 colour lists set
			// disables the spawner.
			if ( rocketTypes.Length != delayTimes.Length || delayTimes.Length != rocketColours.Length ) {

				Debug.Log( "Lists of spawner have different lengths!" );
				gameObject.SetActive( false );
				return;
			}
		}
	}

    void Update()
    {
        if (Input.GetKeyDown("s"))
        {
            doSpawn = true;
        }

        if (Input.GetKeyDown("d"))
        {
            doSpawn = false;
        }

        if (doSpawn)
        {
			// Rockets are only spawned once the cooldown set at the end of a looping cycle has run
			// out.
			if ( currentCooldown <= 0 ) {
				SpawnRockets();

				// Chains slots whose delay is zero into the same frame: after a spawn the timer is
				// reset, and a zero delay passes the check at once. The loop stops at the next
				// non-zero delay, when a cycle end sets a positive cooldown, or when NONE mode
				// clears doSpawn.
				while ( delayTimes[ currentRocketIndex ] == 0 && currentCooldown <= 0 && doSpawn )
					SpawnRockets();
			}
		}

		// Decremented every frame even while idle, so after a pause the cooldown is already below
		// zero and pressing S spawns without waiting.
		currentCooldown -= Time.deltaTime;
    }

    void SpawnRockets()
    {        
		// The timer only advances on frames where this method runs, so cooldown frames don't count
		// toward the delay. With LOOP, a cooldown of 4 and delayTimes[0] of 1, the next cycle's
		// first rocket appears about 5 seconds after the last one.
		timeSinceLastSpawn += Time.deltaTime;
		if (timeSinceLastSpawn >= delayTimes[currentRocketIndex])
		{
			// Determine the spawn point using the chosen rule for SpawnShape
			Vector3 spawnPoint = GenerateSpawnPoint();

			// The prefab is loaded from Resources by the path built from the slot's type on every
			// spawn, at the generated point with no rotation. SetupRocket sets the rotation
			// afterwards.
			var spawnedRocket = Instantiate(Resources.Load(GetRocketPrefabPath(rocketTypes[currentRocketIndex])) as GameObject, spawnPoint, Quaternion.identity);

			// Sets the RocketSpawner GameObject a the parent to contector the spawned Firework GameObject and keep the hierarchy tidy
			spawnedRocket.transform.parent = transform;

			// Set up the rocket by randomizing various variables
			SetupRocket(spawnedRocket, currentRocketIndex);

			// Enable LifeSpan countdown
			spawnedRocket.GetComponent<RocketLogic>().doStart = true;
			// Reset only after a spawn, so each delay is measured from the previous rocket.
			timeSinceLastSpawn = 0f;

			currentRocketIndex++;
			if (currentRocketIndex >= rocketTypes.Length)
			{
				switch (TypeOfLoop)
				{
					// The index returns to 0, so pressing S again replays the cycle from its first
					// slot.
					case LoopMode.NONE:
						currentRocketIndex = 0;
						doSpawn = false;
						break;
					case LoopMode.LOOP:
						currentRocketIndex = 0;
						currentCooldown = cooldownBetweenCycles;
						break;
					// The refill keeps the array lengths and overwrites types, delays and colours
					// in place.
					case LoopMode.LOOPREFILLRANDOM:
						currentRocketIndex = 0;
						currentCooldown = cooldownBetweenCycles;
						RefillRocketsRandom();
						break;
					default:
						Debug.Log("Invalid LoopMode!");
						break;
				}
			}
		}
	}

    Vector3 GenerateSpawnPoint()
    {
        // All shapes are offsets from the spawner position.
        Vector3 generatedPoint = transform.position;
        switch (TypeOfSpawnShape)
        {
            case SpawnShape.CIRCLE:
                // A random XZ direction, normalized, times a distance drawn uniformly in [0,
                // spawnRadius] keeps every point inside the disc. Because the distance is uniform
                // rather than area-weighted, points gather toward the centre.
                Vector3 pointToWhereCircleRadius = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized * Random.Range(0f, spawnRadius);
                generatedPoint += new Vector3(pointToWhereCircleRadius.x, spawnHeight, pointToWhereCircleRadius.z);
                break;
            case SpawnShape.SQUARE:
                // The square's side is twice spawnRadius, so a radius of 16 gives a 32 by 32 area
                // centred on the spawner.
                generatedPoint += new Vector3(Random.Range(-spawnRadius, spawnRadius), spawnHeight, Random.Range(-spawnRadius, spawnRadius));
                break;
            case SpawnShape.RECTANGLE:
                generatedPoint += new Vector3(Random.Range(spawnRectangleCorner1.x, spawnRectangleCorner2.x), spawnHeight, Random.Range(spawnRectangleCorner1.z, spawnRectangleCorner2.z));
                break;
            default:
                // An unknown shape leaves the point at the spawner position with no added height.
                Debug.Log("Invalid SpawnShape!");
                break;
        }
        return generatedPoint;
    }

    private string GetRocketPrefabPath(RocketType type)
    {
        // The path is relative to a Resources folder, and each name appended below must match a
        // prefab asset name.
        string directoryPath = "Prefabs/Rockets/";

        switch(type)
        {
            case RocketType.STANDARD:
                directoryPath += "Rocket_Standard";
                break;
            case RocketType.SPARKLING:
                directoryPath += "Rocket_Sparkling";
                break;
            case RocketType.COLOURCHANGE:
                directoryPath += "Rocket_ColourChange";
                break;
            case RocketType.TRAILS:
                directoryPath += "Rocket_Trails";
                break;
            case RocketType.TRAILSSPARKLING:
                directoryPath += "Rocket_TrailsSparkling";
                break;
            case RocketType.RAIN:
                directoryPath += "Rocket_Rain";
                break;
            default:
                // An unknown type returns the folder path alone, with no prefab name.
                Debug.Log("Invalid RocketType!");
                break;
        }

        return directoryPath;
    }

    void SetupRocket(GameObject rocket, int rocketIndex)
    {
        // Tilts up to maxRandomTilt degrees on X and Z with a random full-circle heading. RAIN
        // overrides this below.
        rocket.transform.localEulerAngles = new Vector3(Random.Range(-maxRandomTilt, maxRandomTilt), Random.Range(0f, 360f), Random.Range(-maxRandomTilt, maxRandomTilt));

        var rocketLogic = rocket.GetComponent<RocketLogic>();

        var effectPS = rocketLogic.effectPS;
        var flashPS = rocketLogic.flashPS;
        var subEffectsPS = rocketLogic.subEffectsPS;        

		// These returns leave the rocket spawned with only its rotation set. The caller still sets
		// doStart on it afterwards.
		if ( effectPS == null ) {
            Debug.Log("'effectPS' is not set in the current RocketLogic.");
            return;
        }
        if ( flashPS == null ) {
			Debug.Log("'flashPS' is not set in the current RocketLogic.");
			return;
		}

        // Randomize height scale of the entire effect games objects
        // for Outer effect
        rocketLogic.SetHeightVariation(Random.Range(minHeightFactorVariation, maxHeightFactorVariation));

        // Randomize size scale of the next projecile on both flash and outer effect
        float sizeFactorVariation = Random.Range(minSizeFactorVariation, maxSizeFactorVariation);

        // The main module is a struct that writes through to its particle system, so changes made
        // on this copy take effect.
        var effectPSMain = effectPS.main;
        // Rebuilds start speed as a random-between-two-constants curve from the current bounds. A
        // range of 10–20 with a factor of 1.1 becomes 11–22.
        effectPSMain.startSpeed = new ParticleSystem.MinMaxCurve(effectPSMain.startSpeed.constantMin * sizeFactorVariation, effectPSMain.startSpeed.constantMax * sizeFactorVariation);
            
        var flashPSMain = flashPS.main;
        flashPSMain.startSizeMultiplier *= sizeFactorVariation;

        // The smoke systems are sped up by the same factor, so they keep up with the burst.
        foreach (ParticleSystem effectSmoke in rocketLogic.effectSmokePS)
        {
            var effectSmokeMain = effectSmoke.main;
            effectSmokeMain.startSpeed = new ParticleSystem.MinMaxCurve(effectSmokeMain.startSpeed.constantMin * sizeFactorVariation, effectSmokeMain.startSpeed.constantMax * sizeFactorVariation);
        }

        // for Inner effect
        switch (rocketTypes[rocketIndex])
        {
            case RocketType.STANDARD:
                effectPSMain.startColor = rocketColours[rocketIndex][0];
                break;
            case RocketType.SPARKLING:                
                // Requires exactly one sub-effect system; otherwise it logs and returns before
                // applying any colour.
                if( subEffectsPS.Length != 1 ) {
                    Debug.Log("'subEffectsPS' is not correctly set in the current RocketLogic.");
                    return;
                }

                effectPSMain.startColor = rocketColours[rocketIndex][0];

                // The single sub-effect's speed is scaled by the same factor. The sound delay is
                // then set to the midpoint of the outer start lifetime, so a lifetime of 1–3 gives
                // 2.
                var subEffect0Main = subEffectsPS[0].main;
                subEffect0Main.startSpeed = new ParticleSystem.MinMaxCurve(subEffect0Main.startSpeed.constantMin * sizeFactorVariation, subEffect0Main.startSpeed.constantMax * sizeFactorVariation);

                // LifeTime of SparklingParticleSystem is dependent from outer PS
                rocketLogic.standardEffectSoundDelay = effectPSMain.startLifetime.constantMin + (effectPSMain.startLifetime.constantMax - effectPSMain.startLifetime.constantMin) * 0.5f;

                break;
            case RocketType.COLOURCHANGE:
                // Replaces the prefab's colour-over-lifetime gradient with the slot's two colours.
                // Each new key keeps the time of the prefab's first and second keys, and the
                // prefab's alpha keys are kept too.
                var colourChange = effectPS.colorOverLifetime;
                Gradient changingGradient = new Gradient();
                changingGradient.SetKeys(new GradientColorKey[] { new GradientColorKey(rocketColours[rocketIndex][0], colourChange.color.gradient.colorKeys[0].time), new GradientColorKey(rocketColours[rocketIndex][1], colourChange.color.gradient.colorKeys[1].time) }, colourChange.color.gradient.alphaKeys);
                colourChange.color = changingGradient;
                break;
            case RocketType.TRAILS:
                effectPSMain.startColor = rocketColours[rocketIndex][0];
                break;
            case RocketType.TRAILSSPARKLING:
                if( subEffectsPS.Length != 1 ) {
                    Debug.Log("'subEffectsPS' is not correctly set in the current RocketLogic.");
                    return;
                }

                // The main burst uses colour 0 and the sub-effect uses colour 1, which
                // RefillRocketsRandom gives the same hue at lower saturation.
                effectPSMain.startColor = rocketColours[rocketIndex][0];

                var subEffectMain = subEffectsPS[0].main;
                subEffectMain.startColor = rocketColours[rocketIndex][1];
                subEffectMain.startSpeed = new ParticleSystem.MinMaxCurve(subEffectMain.startSpeed.constantMin * sizeFactorVariation, subEffectMain.startSpeed.constantMax * sizeFactorVariation);
                break;
            case RocketType.RAIN:
                // Rain rockets do not tilt

                // Rotate Y-axis
                rocket.transform.eulerAngles = new Vector3(0f, Random.Range(0f, 360f), 0f);

                // Colour
                effectPSMain.startColor = rocketColours[rocketIndex][0];

                // Rain
                var rainEffectMain = subEffectsPS[0].main;
                // The rain sub-effect shares the slot's single colour with the main burst, and its
                // speed is scaled by the same factor.
                rainEffectMain.startColor = rocketColours[rocketIndex][0];
                rainEffectMain.startSpeed = new ParticleSystem.MinMaxCurve(rainEffectMain.startSpeed.constantMin * sizeFactorVariation, rainEffectMain.startSpeed.constantMax * sizeFactorVariation);
                break;
            default:
                // An unknown type keeps the scaling applied above but gets no colours.
                Debug.Log("Invalid RocketType!");
                break;
        }
    }

    private void RefillRocketsRandom()
    {
        // Walks the current length of rocketTypes and writes delayTimes and rocketColours at the
        // same index, so the other two arrays must be at least as long.
        for (int i = 0; i < rocketTypes.Length; i++)
        {            
            // The integer Random.Range excludes its upper bound, so each of the six types has an
            // equal chance.
            rocketTypes[i] = (RocketType)Random.Range(0, System.Enum.GetNames(typeof(RocketType)).Length);
            delayTimes[i] = Random.Range(minRandomDelayTime, maxRandomDelayTime);

            // One random hue per slot. Most colours use saturation 0.9 and full value.
            float rndH = Random.Range(0f, 1f);

            switch (rocketTypes[i])
            {
                case RocketType.STANDARD:
                    // Linked: effectPSMain.startColor
                    rocketColours[i] = new Color[1];
                    rocketColours[i][0] = Color.HSVToRGB(rndH, 0.9f, 1f);
                    break;
                case RocketType.SPARKLING:
                    // Linked: effectPSMain.startColor
                    rocketColours[i] = new Color[1];
                    rocketColours[i][0] = Color.HSVToRGB(rndH, 0.9f, 1f);
                    break;
                case RocketType.COLOURCHANGE:
                    // Linked: gradient for colorOverLifetime.color
                    rocketColours[i] = new Color[2];
                    float rndHSecond = -1;
                    if (Random.value >= 0.5f)
                    {
                        // The second hue is a quarter turn away in a random direction, wrapped
                        // back into 0–1. For example, 0.9 + 0.25 = 1.15 becomes 0.15, and 0.1 −
                        // 0.25 = −0.15 becomes 0.85.
                        rndHSecond = rndH + 0.25f;
                        if (rndHSecond > 1f)
                            rndHSecond--;
                    }                        
                    else
                    {
                        rndHSecond = rndH - 0.25f;
                        if (rndHSecond < 0f)
                            rndHSecond++;
                    }
                    rocketColours[i][0] = Color.HSVToRGB(rndH, 0.9f, 1f);
                    rocketColours[i][1] = Color.HSVToRGB(rndHSecond, 0.9f, 1f);
                    break;
                case RocketType.TRAILS:
                    // Linked: effectPSMain.startColor
                    rocketColours[i] = new Color[1];
                    rocketColours[i][0] = Color.HSVToRGB(rndH, 0.9f, 1f);
                    break;
                case RocketType.TRAILSSPARKLING:
                    // Linked: effectPSMain.startColor, subEffectMain.startColor
                    rocketColours[i] = new Color[2];
                    rocketColours[i][0] = Color.HSVToRGB(rndH, 0.9f, 1f);
                    // Same hue at saturation 0.6, a paler version of the first colour, for the
                    // sparkling sub-effect.
                    rocketColours[i][1] = Color.HSVToRGB(rndH, 0.6f, 1f);
                    break;
                case RocketType.RAIN:
                    // linked: effectPSMain.startColor, subEffectMain.startColor
                    rocketColours[i] = new Color[1];
                    rocketColours[i][0] = Color.HSVToRGB(rndH, 0.9f, 1f);
                    break;
                default:
                    Debug.Log("Invalid RocketType!");
                    break;
            }
        }
    }

    private void AssembleColourArray()
    {
        // Assemble the rocketColours array from all rocketColours same arrays that are set to something
        Color[][] unprunedColourArray = new Color[16][];

        // Both the count of non-empty lists and the next free slot in the temporary array.
        int addedColours = 0;

        if (rocketColours01.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours01;
            addedColours++;
        }
        if (rocketColours02.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours02;
            addedColours++;
        }
        if (rocketColours03.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours03;
            addedColours++;
        }
        if (rocketColours04.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours04;
            addedColours++;
        }
        if (rocketColours05.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours05;
            addedColours++;
        }
        if (rocketColours06.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours06;
            addedColours++;
        }
        if (rocketColours07.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours07;
            addedColours++;
        }
        if (rocketColours08.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours08;
            addedColours++;
        }
        if (rocketColours09.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours09;
            addedColours++;
        }
        if (rocketColours10.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours10;
            addedColours++;
        }
        if (rocketColours11.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours11;
            addedColours++;
        }
        if (rocketColours12.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours12;
            addedColours++;
        }
        if (rocketColours13.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours13;
            addedColours++;
        }
        if (rocketColours14.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours14;
            addedColours++;
        }
        if (rocketColours15.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours15;
            addedColours++;
        }
        if (rocketColours16.Length != 0)
        {
            unprunedColourArray[addedColours] = rocketColours16;
            addedColours++;
        }

        // Prune unused slots in the colour array
        rocketColours = new Color[addedColours][];        

        // Copies list references, not colour values, into an array exactly as long as the number
        // of non-empty lists.
        for (int i = 0; i < addedColours; i++)
        {
            rocketColours[i] = unprunedColourArray[i];            
        }         
    }
}

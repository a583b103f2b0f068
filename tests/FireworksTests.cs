/*
 * These xUnit tests drive the fireworks demo one 1/60 s frame at a time. Each test builds the demo
 * level, sends engine output to a StringWriter, and writes private inspector fields of the spawner
 * or rocket prefabs through DemoLevel.Set. Play, Press and When then advance game time. The tests
 * check spawning cycles, rocket setup, launch and burst timing, distance-delayed sounds,
 * darkening, text fades, escape-to-quit and render texture sizing. Assertions read engine state
 * directly, read private fields through Get, or search the captured log text.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

// The stand-in's scene is static: each test builds the demo level in an empty scene, one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FireworksTests
{
    /// <summary>
    /// One engine step advances game time by this amount. Tolerances such as 2 * Frame allow a
    /// condition to be noticed one or two frames after it becomes due.
    /// </summary>
    const float Frame = 1f / 60f;
    static readonly Color Red = new Color(1f, 0f, 0f, 1f), Green = new Color(0f, 1f, 0f, 1f), White = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets a freshly built level
    /// and an empty log.
    /// </summary>
    readonly DemoLevel level = DemoLevel.Build();
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// Engine output goes into the log, so tests can search it for lines such as "log: ..." and
    /// "destroyed ...".
    /// </summary>
    public FireworksTests() => Engine.output = log;

    void Play(float seconds)
    {
        // Rounding rather than truncating keeps exact values from losing a frame to float error.
        // For example, 1.95 s gives 117 frames and 0.1 s gives 6 frames.
        for (int frames = (int)Math.Round(seconds / Frame); frames > 0; frames--)
            Engine.Step(Frame);
    }

    void Press(string key)
    {
        // The key is down for exactly one step and released before the next, so the game sees a
        // single press. That press also uses up one frame of game time.
        Input.Hold(key, true);
        Engine.Step(Frame);
        Input.Hold(key, false);
    }

    // Plays frame by frame until the condition holds, and gives that game time.
    double When(Func<bool> condition)
    {
        // The condition is checked before each step, so an already-true condition returns the
        // current time without stepping. After 6000 frames, 100 s of game time, the test fails.
        for (int frames = 0; !condition(); frames++)
        {
            Assert.True(frames < 6000, "never happened");
            Engine.Step(Frame);
        }
        return Engine.time;
    }

    /// <summary>
    /// Spawned rockets are children of the spawner. Assertions that index or compare this array
    /// rely on hierarchy order following spawn order.
    /// </summary>
    RocketLogic[] Rockets => level.spawner.GetComponentsInChildren<RocketLogic>();

    /// <summary>
    /// GetField returns null for an unknown name, so a misspelt field ends in a
    /// NullReferenceException rather than a clear assertion.
    /// </summary>
    static object Get(object target, string field) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// Single throws unless exactly one particle system below the rocket has that GameObject name.
    /// </summary>
    static ParticleSystem Child(Component rocket, string name) =>
        rocket.GetComponentsInChildren<ParticleSystem>().Single(particles => particles.gameObject.name == name);

    // The spawner's inspector lists: rocket types, the delay before each, and rocketColours01 onward.
    void Cycle(string[] types, float[] delays, params Color[][] colours)
    {
        // RocketType is a private nested enum. Building an array of that exact element type lets
        // the field accept it. Names such as "STANDARD" are parsed into its values.
        Type rocketType = typeof(RocketSpawner).GetNestedType("RocketType", BindingFlags.NonPublic);
        Array array = Array.CreateInstance(rocketType, types.Length);
        for (int i = 0; i < types.Length; i++)
            array.SetValue(Enum.Parse(rocketType, types[i]), i);
        DemoLevel.Set(level.spawner, "rocketTypes", array);
        DemoLevel.Set(level.spawner, "delayTimes", delays);
        // The format "00" yields rocketColours01, rocketColours02 and so on. Colour lists past
        // those passed in are left untouched.
        for (int i = 0; i < colours.Length; i++)
            DemoLevel.Set(level.spawner, $"rocketColours{i + 1:00}", colours[i]);
    }

    static RocketLogic Prefab(string type) => ((GameObject)Resources.Load("Prefabs/Rockets/Rocket_" + type)).GetComponent<RocketLogic>();

    // Spawns one rocket of the type at the spawner, with no height or size variation.
    void Rocket(string type)
    {
        // The single type gets two colours, Red then Green, so types that take a second colour
        // also receive one.
        Cycle(new[] { type }, new[] { 0f }, new[] { Red, Green });
        // A radius of 0 places the rocket on the spawner. Setting the minimum height factor and
        // both size factors to 1 removes random height and size.
        DemoLevel.Set(level.spawner, "spawnRadius", 0f);
        DemoLevel.Set(level.spawner, "minHeightFactorVariation", 1f);
        DemoLevel.Set(level.spawner, "minSizeFactorVariation", 1f);
        DemoLevel.Set(level.spawner, "maxSizeFactorVariation", 1f);
        // With a delay of 0, the rocket exists right after this one-frame press.
        Press("s");
    }

    [Fact]
    public void HotkeysStartTheCycleAndStopIt()
    {
        // Delays 0, 2, 0 mean Standard spawns at the press, then Sparkling after 2 s, with Trails
        // right behind it. The second before the press shows nothing spawns without the "s" key.
        Cycle(new[] { "STANDARD", "SPARKLING", "TRAILS" }, new[] { 0f, 2f, 0f }, new[] { Red }, new[] { Green }, new[] { Red });
        DemoLevel.Set(level.spawner, "TypeOfLoop", "LOOP");
        Play(1f);
        Assert.Empty(Rockets);

        Press("s");
        Assert.Equal("Rocket_Standard(Clone)", Assert.Single(Rockets).gameObject.name);
        // At 1.95 s the 2 s delay has not run out. The next 0.1 s crosses it and spawns both
        // remaining rockets.
        Play(1.95f);
        Assert.Single(Rockets);
        Play(0.1f);
        Assert.Equal(new[] { "Rocket_Standard(Clone)", "Rocket_Sparkling(Clone)", "Rocket_Trails(Clone)" }, Rockets.Select(rocket => rocket.gameObject.name));

        // After "d", ten seconds of LOOP mode still leave the count at three.
        Press("d");
        Play(10f);
        Assert.Equal(3, Rockets.Length);
    }

    [Fact]
    public void WithNoListsTheCycleIsRandom()
    {
        // No lists are set, so one step fills them randomly with this many entries. Delays fall
        // between 1 and 4 s. COLOURCHANGE and TRAILSSPARKLING get two colours and every other type
        // gets one.
        DemoLevel.Set(level.spawner, "rocketAmountPerRandomizeCycle", 12);
        Engine.Step(Frame);

        var types = (Array)Get(level.spawner, "rocketTypes");
        var delays = (float[])Get(level.spawner, "delayTimes");
        var colours = (Color[][])Get(level.spawner, "rocketColours");
        Assert.Equal(12, types.Length);
        Assert.Equal(12, delays.Length);
        Assert.All(delays, delay => Assert.InRange(delay, 1f, 4f));
        for (int i = 0; i < 12; i++)
            Assert.Equal(types.GetValue(i).ToString() is "COLOURCHANGE" or "TRAILSSPARKLING" ? 2 : 1, colours[i].Length);
    }

    [Fact]
    public void TheColourListsThatAreSetMakeTheColoursInOrder()
    {
        // The empty rocketColours02 is skipped. The merged list therefore takes Red from list 01
        // and Green from list 03, one entry per rocket.
        Cycle(new[] { "STANDARD", "STANDARD" }, new[] { 0f, 0f }, new[] { Red }, new Color[0], new[] { Green });
        Engine.Step(Frame);

        var colours = (Color[][])Get(level.spawner, "rocketColours");
        Assert.Equal(new[] { Red, Green }, colours.Select(colour => colour[0]));
    }

    [Theory]
    [InlineData("NONE", 1)]
    [InlineData("LOOP", 2)]
    [InlineData("LOOPREFILLRANDOM", 1)]
    public void TheLoopModeDecidesWhatFollowsACycle(string loop, int rocketsAfterCooldown)
    {
        Cycle(new[] { "RAIN" }, new[] { 0f }, new[] { Red });
        DemoLevel.Set(level.spawner, "TypeOfLoop", loop);
        Press("s");
        // The follow-up to a one-RAIN-rocket cycle comes between 3.9 and 4.1 s after the press.
        // LOOP replays the rocket, while NONE adds nothing. LOOPREFILLRANDOM draws a new delay of
        // at least 1 s, so no second rocket exists yet and its single delay is no longer 0.
        Play(3.9f);
        Assert.Single(Rockets);
        Play(0.2f);

        Assert.Equal(rocketsAfterCooldown, Rockets.Length);
        var delays = (float[])Get(level.spawner, "delayTimes");
        if (loop == "LOOPREFILLRANDOM")
            Assert.InRange(Assert.Single(delays), 1f, 4f);
        else
            Assert.Equal(0f, Assert.Single(delays));
    }

    [Theory]
    [InlineData(0, 1, 1, "rocketPrefabs of spawner not set!")]
    [InlineData(1, 0, 1, "delayTimes of spawner not set!")]
    [InlineData(1, 1, 0, "rocketColours of spawner not set!")]
    [InlineData(2, 1, 1, "Lists of spawner have different lengths!")]
    public void ABrokenCycleIsLoggedAndDisablesTheSpawner(int types, int delays, int colours, string message)
    {
        // new float[delays] gives all-zero delays. Each row leaves exactly one list empty, or in
        // the last row gives two types against one delay and one colour. The checks expect the
        // message logged, the spawner's GameObject deactivated and no rocket spawned.
        Cycle(Enumerable.Repeat("STANDARD", types).ToArray(), new float[delays], Enumerable.Repeat(new[] { Red }, colours).ToArray());
        Press("s");
        Play(1f);

        Assert.Contains("log: " + message, log.ToString());
        Assert.False(level.spawner.gameObject.activeSelf);
        Assert.Empty(Rockets);
    }

    [Theory]
    [InlineData("CIRCLE")]
    [InlineData("SQUARE")]
    [InlineData("RECTANGLE")]
    public void RocketsSpawnWithinTheShape(string shape)
    {
        // The spawner is moved off the origin, so offsets are measured from it. With zero delays,
        // all 16 rockets spawn in the press frame.
        level.spawner.transform.position = new Vector3(10f, 5f, -3f);
        Cycle(Enumerable.Repeat("STANDARD", 16).ToArray(), new float[16], Enumerable.Repeat(new[] { Red }, 16).ToArray());
        DemoLevel.Set(level.spawner, "TypeOfSpawnShape", shape);
        DemoLevel.Set(level.spawner, "spawnRadius", 4f);
        DemoLevel.Set(level.spawner, "spawnHeight", 2f);
        // Corner 1 has the larger x and corner 2 the larger z. The expected range of x from -1 to
        // 6 and z from 2 to 3 therefore shows the corners can be given in either order.
        DemoLevel.Set(level.spawner, "spawnRectangleCorner1", new Vector3(6f, 0f, 2f));
        DemoLevel.Set(level.spawner, "spawnRectangleCorner2", new Vector3(-1f, 0f, 3f));
        Press("s");

        Assert.Equal(16, Rockets.Length);
        foreach (RocketLogic rocket in Rockets)
        {
            Vector3 offset = rocket.transform.position - level.spawner.transform.position;
            Assert.Equal(2f, offset.y, 4);
            if (shape == "CIRCLE")
                Assert.InRange(new Vector3(offset.x, 0f, offset.z).magnitude, 0f, 4.0001f);
            (float minX, float maxX, float minZ, float maxZ) = shape == "RECTANGLE" ? (-1f, 6f, 2f, 3f) : (-4f, 4f, -4f, 4f);
            Assert.InRange(offset.x, minX, maxX);
            Assert.InRange(offset.z, minZ, maxZ);
        }
    }

    [Fact]
    public void SetupTiltsAndVariesEachRocketWithinItsRanges()
    {
        // Even slots are STANDARD and odd slots are RAIN, giving 16 rockets. RAIN is expected to
        // get no tilt, while the others may tilt up to the 3 degree maximum.
        string[] types = Enumerable.Range(0, 16).Select(i => i % 2 == 0 ? "STANDARD" : "RAIN").ToArray();
        Cycle(types, new float[16], Enumerable.Repeat(new[] { Red }, 16).ToArray());
        DemoLevel.Set(level.spawner, "maxRandomTilt", 3f);
        Press("s");

        foreach (RocketLogic rocket in Rockets)
        {
            Vector3 angles = rocket.transform.eulerAngles;
            float tilt = rocket.gameObject.name == "Rocket_Rain(Clone)" ? 0f : 3f;
            Assert.InRange(angles.x, -tilt, tilt);
            Assert.InRange(angles.z, -tilt, tilt);
            // The prefab's propelTime is 1, so the randomized value must stay between 0.8 and 1.
            Assert.InRange((float)Get(rocket, "propelTime"), 0.8f, 1f);
            float size = Child(rocket, "Flash").main.startSizeMultiplier;
            Assert.InRange(size, 0.9f, 1.2f);
            foreach (string name in new[] { "Effect", "Effect Smoke" })
            {
                ParticleSystem.MinMaxCurve speed = Child(rocket, name).main.startSpeed;
                // Both effect systems scale their start speed by the same factor as the flash
                // size. For example, a size of 1.1 gives 11 to 22.
                Assert.Equal(10f * size, speed.constantMin, 4);
                Assert.Equal(20f * size, speed.constantMax, 4);
            }
        }
    }

    [Fact]
    public void TheColoursReachEachTypesParticleSystemsAndThePrefabStaysUnchanged()
    {
        string[] types = { "STANDARD", "SPARKLING", "COLOURCHANGE", "TRAILS", "TRAILSSPARKLING", "RAIN" };
        // Every type gets Red then Green. COLOURCHANGE, at index 2, is the only one whose effect
        // start colour is not checked to be Red.
        Cycle(types, new float[6], Enumerable.Repeat(new[] { Red, Green }, 6).ToArray());
        Press("s");

        RocketLogic[] rockets = Rockets;
        foreach (int i in new[] { 0, 1, 3, 4, 5 })
            Assert.Equal(Red, rockets[i].effectPS.main.startColor.color);
        // TRAILSSPARKLING's sub-effect takes the second colour, Green. RAIN's sub-effect takes the
        // first colour, Red.
        Assert.Equal(Green, rockets[4].subEffectsPS[0].main.startColor.color);
        Assert.Equal(Red, rockets[5].subEffectsPS[0].main.startColor.color);
        // COLOURCHANGE puts both colours into its colour-over-lifetime gradient instead, keyed at
        // times 0.2 and 0.7.
        GradientColorKey[] keys = rockets[2].effectPS.colorOverLifetime.color.gradient.colorKeys;
        Assert.Equal(new[] { Red, Green }, keys.Select(key => key.color));
        Assert.Equal(new[] { 0.2f, 0.7f }, keys.Select(key => key.time));

        foreach (string type in new[] { "Standard", "Sparkling", "ColourChange", "Trails", "TrailsSparkling", "Rain" })
        {
            // After setup, each prefab asset must still hold its original white colours,
            // propelTime 1, size 1 and top speed 20. This shows setup changes only the spawned
            // instances.
            RocketLogic prefab = Prefab(type);
            Assert.Equal(1f, (float)Get(prefab, "propelTime"));
            Assert.Equal(1f, prefab.flashPS.main.startSizeMultiplier);
            Assert.All(prefab.GetComponentsInChildren<ParticleSystem>(), particles => Assert.Equal(White, particles.main.startColor.color));
            Assert.All(prefab.GetComponentsInChildren<ParticleSystem>(), particles => Assert.Equal(20f, particles.main.startSpeed.constantMax));
            // A prefab with no gradient is checked as having no keys.
            Assert.All(prefab.effectPS.colorOverLifetime.color.gradient?.colorKeys ?? new GradientColorKey[0], key => Assert.Equal(White, key.color));
        }
    }

    [Theory]
    [InlineData("STANDARD", "Standard", "effectPS", "'effectPS' is not set in the current RocketLogic.")]
    [InlineData("STANDARD", "Standard", "flashPS", "'flashPS' is not set in the current RocketLogic.")]
    [InlineData("SPARKLING", "Sparkling", "subEffectsPS", "'subEffectsPS' is not correctly set in the current RocketLogic.")]
    public void ARocketMissingAParticleSystemIsLoggedAndLeftUnset(string type, string prefab, string field, string message)
    {
        // The prefab asset itself is changed before spawning. subEffectsPS gets two null slots
        // rather than null.
        DemoLevel.Set(Prefab(prefab), field, field == "subEffectsPS" ? new ParticleSystem[2] : null);
        Rocket(type);

        Assert.Contains("log: " + message, log.ToString());
        // Besides logging, the rocket is left with every particle system still at its white start
        // colour, so no colouring is applied.
        Assert.All(Assert.Single(Rockets).GetComponentsInChildren<ParticleSystem>(), particles => Assert.Equal(White, particles.main.startColor.color));
    }

    [Fact]
    public void ARocketIsLitLaunchesBurstsAndIsDestroyed()
    {
        // The prefab is given a top speed of 5 and a 3 s lifetime after the burst, which sets the
        // limits checked below.
        DemoLevel.Set(Prefab("Standard"), "maxVelocity", 5f);
        DemoLevel.Set(Prefab("Standard"), "effectTimeBeforeDisable", 3f);
        Rocket("STANDARD");
        RocketLogic rocket = Assert.Single(Rockets);
        Vector3 start = rocket.transform.position;
        double lit = Engine.time;

        double launch = When(() => rocket.launchSmokePS.isPlaying);
        // Launch comes about 1 s after lighting, and the rocket does not move before launch.
        Assert.InRange(launch - lit, 1f, 1f + 3 * Frame);
        Assert.Equal(start, rocket.transform.position);
        Play(0.8f);
        var body = rocket.GetComponent<Rigidbody>();
        Assert.True(rocket.transform.position.y > start.y);
        // The upper bound is 5 + 1000 × (1/60) × 0.02, about 5.33.
        Assert.InRange(body.velocity.magnitude, 5f, 5f + 1000f * Frame * 0.02f);

        double burst = When(() => rocket.effectPS.isPlaying);
        // The burst comes 1 s after launch. At that point the launch smoke has stopped and every
        // mesh renderer is hidden. One frame later the sky tint's red has dropped to 0.2–0.25.
        Assert.InRange(burst - launch, 1f, 1f + 2 * Frame);
        Assert.False(rocket.launchSmokePS.isPlaying);
        Assert.All(rocket.GetComponentsInChildren<MeshRenderer>(), renderer => Assert.False(renderer.enabled));
        Engine.Step(Frame);
        Assert.InRange(RenderSettings.skybox.GetColor("_Tint").r, 0.2f, 0.25f);
        Vector3 burstAt = rocket.transform.position;
        Play(2.9f);
        // The rocket stays where it burst. It is destroyed between 2.9 and 3.1 s later, matching
        // effectTimeBeforeDisable.
        Assert.Equal(burstAt, rocket.transform.position);
        Play(0.2f);
        Assert.Empty(Rockets);
        Assert.Contains("destroyed Rocket_Standard(Clone)", log.ToString());
    }

    [Fact]
    public void EachSoundPlaysItsDistanceToTheCameraLaterThanItsEvent()
    {
        // Sound delay is distance divided by 343.2. Placing the camera 343.2 units from the
        // spawner therefore makes the launch sound lag about 1 s.
        level.cameraTransform.position = new Vector3(0f, 1f, -343.2f);
        Rocket("SPARKLING");
        RocketLogic rocket = Assert.Single(Rockets);
        var sources = new[] { "launchSoundSource", "explosionSoundSource", "effectSoundSource" }.Select(source => (AudioSource)Get(rocket, source)).ToArray();
        Assert.Equal(new[] { "LaunchWhistle", "ExplosionSmall", "EffectCrackling" }, sources.Select(source => source.clip.name));
        Assert.All(sources, source => Assert.InRange(source.pitch, 0.8f, 1.2f));

        double launch = When(() => rocket.launchSmokePS.isPlaying);
        Assert.InRange(When(() => sources[0].isPlaying) - launch, 1f, 1f + 2 * Frame);
        double burst = When(() => rocket.effectPS.isPlaying);
        // The explosion's delay comes from the rocket's position at the burst, for example 400
        // units away gives about 1.17 s.
        float delay = (rocket.transform.position - level.cameraTransform.position).magnitude / 343.2f;
        Assert.InRange(When(() => sources[1].isPlaying) - burst, delay, delay + 2 * Frame);
        // A sparkling rocket's crackle waits half its effect's lifetime more: (1 + 3) / 2 seconds.
        Assert.InRange(When(() => sources[2].isPlaying) - burst, delay + 2f, delay + 2f + 2 * Frame);
    }

    [Fact]
    public void WithoutCrackleClipsNoCracklePlays()
    {
        // An empty crackle clip list still lets the explosion play, but the effect source must
        // never start.
        DemoLevel.Set(Prefab("Sparkling"), "soundsEffectCrackling", new AudioClip[0]);
        Rocket("SPARKLING");
        RocketLogic rocket = Assert.Single(Rockets);

        When(() => rocket.effectPS.isPlaying);
        Play(5f);
        Assert.True(((AudioSource)Get(rocket, "explosionSoundSource")).isPlaying);
        Assert.False(((AudioSource)Get(rocket, "effectSoundSource")).isPlaying);
    }

    [Fact]
    public void ABurstDarkensTheSkyAndModelsWhichFadeBack()
    {
        // One step lets the sky and model colours settle before the base colours are recorded.
        Engine.Step(Frame);
        Color Sky() => RenderSettings.skybox.GetColor("_Tint");
        Color[] Models() => level.modelMaterials.Select(material => material.GetColor("_Color")).ToArray();
        Color[] bases = Models();

        DarkeningEffect.instance.Darken();
        Engine.Step(Frame);
        // A darken sets the sky's red to about 0.2, scales each model's blue by 0.2 and leaves
        // alpha alone. By 0.6 s later, red has risen back to about 0.6.
        Assert.Equal(0.2f, Sky().r, 1);
        for (int i = 0; i < bases.Length; i++)
        {
            Assert.Equal(bases[i].b * 0.2f, Models()[i].b, 1);
            Assert.Equal(bases[i].a, Models()[i].a);
        }
        Play(0.6f);
        Assert.Equal(0.6f, Sky().r, 1);

        // Darkening again during the fade drops red back to 0.2. Within 1.2 s, sky and models
        // return exactly to their starting colours.
        DarkeningEffect.instance.Darken();
        Engine.Step(Frame);
        Assert.Equal(0.2f, Sky().r, 1);
        Play(1.2f);
        Assert.Equal(White, Sky());
        Assert.Equal(bases, Models());
    }

    [Fact]
    public void TheInstructionsFadeInAtTheTopOnceTheInfoTextIsGone()
    {
        TextMeshProUGUI info = level.infoText, instructions = level.instructionsText;
        // With the mouse at height 1060, the instructions can appear. Moving it to 1000 fades both
        // texts to 0 within 1.05 s.
        Input.mousePosition = new Vector3(960f, 1060f, 0f);
        Engine.Step(Frame);
        Assert.Equal((1f, 0f), (info.alpha, instructions.alpha));

        // The info text starts fading about 2 s in. The instructions stay hidden until the info
        // text reaches 0, then reach full alpha about 1 s later while the info text stays at 0.
        double shown = When(() => info.alpha < 1f);
        Assert.InRange(shown, 2f, 2f + 2 * Frame);
        double gone = When(() => { Assert.Equal(0f, instructions.alpha); return info.alpha == 0f; });
        double visible = When(() => { Assert.Equal(0f, info.alpha); return instructions.alpha == 1f; });
        Assert.InRange(visible - gone, 1f - 2 * Frame, 1f + 2 * Frame);

        Input.mousePosition = new Vector3(960f, 1000f, 0f);
        Play(1.05f);
        Assert.Equal((0f, 0f), (info.alpha, instructions.alpha));
    }

    [Fact]
    public void HoldingEscapeQuitsButShortPressesDoNotAddUp()
    {
        // Each round holds escape for 54 frames and releases for 1. No quit after three rounds
        // means hold time does not add up across releases.
        for (int press = 0; press < 3; press++)
        {
            Input.Hold("escape", true);
            Play(0.9f);
            Input.Hold("escape", false);
            Engine.Step(Frame);
        }
        Assert.False(Engine.quit);

        Input.Hold("escape", true);
        double quit = When(() => Engine.quit);
        // The rounds take 3 × 55 = 165 frames, which is 2.75 s. 2.76 is therefore about when the
        // final hold begins, and the quit must follow about one second later.
        Assert.InRange(quit - 2.76, 1f, 1f + 3 * Frame);
        Assert.Contains("log: Closing Application.", log.ToString());
    }

    [Fact]
    public void TheCameraRendersIntoATextureSizedForTheWindow()
    {
        // The first frame renders once into a new 3840x2160 texture. The camera's own
        // targetTexture stays null. The next frame reuses the same texture.
        Engine.Step(Frame);
        RenderTexture texture = Graphics.screen;
        Assert.Equal((3840, 2160, 1), (texture.width, texture.height, texture.renders));
        Assert.Null(level.renderCamera.targetTexture);
        Engine.Step(Frame);
        Assert.Same(texture, Graphics.screen);
        Assert.Equal(2, texture.renders);

        // A 1000x1000 window gets a 2160x2160 texture, and the old texture is destroyed. A
        // 3000x2400 window gets a texture of exactly that size.
        Screen.width = 1000;
        Screen.height = 1000;
        Engine.Step(Frame);
        Assert.Equal((2160, 2160, 1), (Graphics.screen.width, Graphics.screen.height, Graphics.screen.renders));
        Assert.Contains("destroyed render texture 3840x2160", log.ToString());

        Screen.width = 3000;
        Screen.height = 2400;
        Engine.Step(Frame);
        Assert.Equal((3000, 2400), (Graphics.screen.width, Graphics.screen.height));

        // The last texture goes with the camera.
        UnityEngine.Object.Destroy(level.cameraTransform.gameObject);
        Engine.Step(Frame);
        Assert.Contains("destroyed render texture 3000x2400", log.ToString());
    }
}

// Does the engine's part for the demo level on the stand-in of the Unity engine (stubs/): builds
// the level in code, as its scene would hold it, and plays it from what the player does, read from
// standard input one action a line: "AT WHAT [FOR]", WHAT being a key ("s", "d", "escape"), "top"
// for the cursor at the top edge, or a window size such as "1280x720".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Holds the parts of the built level that Main reads back in its once-a-second report; Build fills
/// them, and Main then drives the frames from the player's actions.
/// </summary>
public class DemoLevel
{
    /// <summary>
    /// Action times are turned into frames at this rate, each frame advances the engine by 1/60 s,
    /// and every 60th frame prints one status line, so the report comes once per game second.
    /// </summary>
    const int FramesPerSecond = 60;

    // Each rocket type with the launch, explosion and effect sound types of its prefab.
    static readonly (string type, string launch, string explosion, string effect)[] Rockets =
    {
        ("Standard", "NORMAL", "MEDIUM", "NONE"),
        ("Sparkling", "WHISTLE", "SMALL", "CRACKLING"),
        ("ColourChange", "NORMAL", "BIG", "NONE"),
        ("Trails", "WHISTLE", "MEDIUM", "NONE"),
        ("TrailsSparkling", "NORMAL", "SMALL", "CRACKLING"),
        ("Rain", "WHISTLE", "BIG", "CRACKLING"),
    };

    public Transform cameraTransform;
    public Camera renderCamera;
    public Material[] modelMaterials;
    public TextMeshProUGUI instructionsText;
    public TextMeshProUGUI infoText;
    /// <summary>
    /// Main reports the child count of this object's transform as the number of rockets alive.
    /// </summary>
    public RocketSpawner spawner;

    // Builds the demo level in an empty scene, in a 1920x1080 window with the cursor at its middle.
    public static DemoLevel Build()
    {
        // Reset comes first so that a second Build does not inherit components, pending Invokes,
        // prefabs or held keys from an earlier scene.
        Engine.Reset();
        Screen.width = 1920;
        Screen.height = 1080;
        Input.mousePosition = new Vector3(960f, 540f, 0f);
        var level = new DemoLevel();

        var mainCamera = new GameObject("Main Camera");
        mainCamera.transform.position = new Vector3(0f, 2f, -60f);
        mainCamera.AddComponent<Camera>();
        level.cameraTransform = mainCamera.transform;
        level.renderCamera = new GameObject("Render Camera").AddComponent<Camera>();
        // Set writes the field by reflection, so the Supersampling script on the main camera gets
        // the render camera whether its field is public or private.
        Set(mainCamera.AddComponent<Supersampling>(), "cameraToRender", level.renderCamera);

        // Main reads this skybox's _Tint back each second, so the report shows whatever tint a
        // script has set since Build.
        RenderSettings.skybox = new Material(Shader.Find("Skybox/Procedural"));
        RenderSettings.skybox.SetColor("_Tint", new Color(1f, 1f, 1f, 1f));
        var model = new GameObject("Model");
        // The renderer is given this same array, so a script that recolours the model's materials
        // changes the colours Main prints.
        level.modelMaterials = new[] { Paint("Standard", new Color(0.8f, 0.6f, 0.4f, 1f)), Paint("Unlit/Color", new Color(0.2f, 0.4f, 1f, 0.5f)) };
        Child(model, "Mesh").AddComponent<MeshRenderer>().materials = level.modelMaterials;
        Set(new GameObject("Darkening Effect").AddComponent<DarkeningEffect>(), "models", new[] { model });

        var instructions = new GameObject("Instructions").AddComponent<InstructionLogic>();
        // The text is stored in the level field inside the Set call, so the level and
        // InstructionLogic hold the same component, and the reported alpha is the one that script
        // sets.
        Set(instructions, "instructionsText", level.instructionsText = Child(instructions.gameObject, "Instructions Text").AddComponent<TextMeshProUGUI>());
        Set(instructions, "instructionsInfoText", level.infoText = Child(instructions.gameObject, "Info Text").AddComponent<TextMeshProUGUI>());

        level.spawner = new GameObject("Rocket Spawner").AddComponent<RocketSpawner>();
        // The name must match the script's field exactly; otherwise GetField returns null and Set
        // throws a NullReferenceException.
        Set(level.spawner, "inspectorCameraTransfrom", mainCamera.transform);
        new GameObject("End Application").AddComponent<EndApplicationTest>();

        // Registering a prefab marks it as an asset, so the engine never awakens or updates it and
        // Instantiate only copies it; for example, the Rain prefab is found under
        // Prefabs/Rockets/Rocket_Rain.
        foreach (var (type, launch, explosion, effect) in Rockets)
            Resources.Register("Prefabs/Rockets/Rocket_" + type, Rocket(type, launch, explosion, effect));
        return level;
    }

    /// <summary>
    /// Builds one rocket prefab: a root with a Rigidbody and RocketLogic, a body mesh, particle
    /// systems, and three sound sources as children. Because every referenced object sits inside
    /// this hierarchy, Instantiate can point the copy's fields at the copy's own children.
    /// </summary>
    static GameObject Rocket(string type, string launch, string explosion, string effect)
    {
        var rocket = new GameObject("Rocket_" + type);
        rocket.AddComponent<Rigidbody>();
        var logic = rocket.AddComponent<RocketLogic>();
        Child(rocket, "Body").AddComponent<MeshRenderer>().materials = new[] { Paint("Standard", new Color(0.5f, 0.1f, 0.1f, 1f)) };
        ParticleSystem effectPS = Particles(rocket, "Effect");
        Set(logic, "launchSmokePS", Particles(rocket, "Launch Smoke"));
        Set(logic, "effectPS", effectPS);
        Set(logic, "flashPS", Particles(rocket, "Flash"));
        Set(logic, "effectSmokePS", new[] { Particles(rocket, "Effect Smoke") });
        // Only the three sparkling types get a sub-effect. It is parented to the effect system, so
        // it reports itself as "Effect/Sub-effect".
        if (type is "Sparkling" or "TrailsSparkling" or "Rain")
            Set(logic, "subEffectsPS", new[] { Particles(effectPS.gameObject, "Sub-effect") });
        if (type == "ColourChange")
        {
            var gradient = new Gradient();
            var white = new Color(1f, 1f, 1f, 1f);
            gradient.SetKeys(new[] { new GradientColorKey(white, 0.2f), new GradientColorKey(white, 0.7f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) });
            // The module is copied into a variable before its colour is set, because C# rejects
            // assigning a property on a struct that a property has just returned; the module
            // writes through to the particle system, so the gradient still lands on effectPS.
            var colourOverLifetime = effectPS.colorOverLifetime;
            colourOverLifetime.color = gradient;
        }
        // These strings become enum values in Set. Enum.Parse throws if a name such as "NONE" is
        // not a member of the field's enum type.
        Set(logic, "usedLaunchSoundType", launch);
        Set(logic, "usedExplosionSoundType", explosion);
        Set(logic, "usedEffectSoundType", effect);
        // Each source is its own child, named for example "launch sound", so the printed sound
        // line names the rocket clone as its parent.
        foreach (string source in new[] { "launch", "explosion", "effect" })
            Set(logic, source + "SoundSource", Child(rocket, source + " sound").AddComponent<AudioSource>());
        // Every prefab gets all six clip arrays whatever its sound types, each holding one clip
        // named after the field's suffix; for example, soundsLaunchWhistle holds a clip named
        // "LaunchWhistle".
        foreach (string clips in new[] { "LaunchNormal", "LaunchWhistle", "ExplosionSmall", "ExplosionMedium", "ExplosionBig", "EffectCrackling" })
            Set(logic, "sounds" + clips, new[] { new AudioClip { name = clips } });
        return rocket;
    }

    static ParticleSystem Particles(GameObject parent, string name)
    {
        var particles = Child(parent, name).AddComponent<ParticleSystem>();
        // The main module is a struct that writes through to its system; each system starts with a
        // speed of 10 to 20 and a lifetime of 1 to 3 seconds.
        var main = particles.main;
        main.startSpeed = new ParticleSystem.MinMaxCurve(10f, 20f);
        main.startLifetime = new ParticleSystem.MinMaxCurve(1f, 3f);
        return particles;
    }

    static Material Paint(string shader, Color colour)
    {
        var material = new Material(Shader.Find(shader));
        // Main reads _Color back from the model's materials, so the name must match the one used
        // there.
        material.SetColor("_Color", colour);
        return material;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Attaching through Transform.parent also adds the child to the parent's list of children,
        // which is the list that GetComponentsInChildren, Instantiate and Destroy walk.
        child.transform.parent = parent.transform;
        return child;
    }

    // Sets an inspector value as Unity's serializer reads it from the scene; a string names an enum value.
    public static void Set(object target, string field, object value)
    {
        // With these flags, a private field declared on a base class is not found. A name that
        // matches no field leaves info null, and the next line then throws.
        FieldInfo info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // A string becomes an enum value only when the field is an enum; any other value, strings
        // for non-enum fields included, is stored as given.
        info.SetValue(target, value is string name && info.FieldType.IsEnum ? Enum.Parse(info.FieldType, name) : value);
    }

    public static void Main()
    {
        DemoLevel level = Build();
        var actions = new List<(int from, int to, string what)>();
        // All of standard input is read before the first frame runs, so actions can be given in
        // any order.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines with a single word are skipped.
            if (words.Length < 2)
                continue;
            int from = Frames(words[0]);
            // An action covers the frames from its start up to, but not including, "to". For
            // example, "2 s 0.5" holds s over frames 120 to 149, while "2 s" or "2 s 0" holds it
            // for frame 120 only.
            actions.Add((from, from + (words.Length > 2 ? Math.Max(1, Frames(words[2])) : 1), words[1]));
        }
        // The run lasts until 60 seconds after the last action ends, or 3600 frames when there are
        // no actions, unless Application.Quit stops it sooner.
        int end = actions.Select(action => action.to).DefaultIfEmpty(0).Max() + 60 * FramesPerSecond;
        // Any word containing an 'x' counts as a window size rather than a key.
        string[] keys = actions.Select(action => action.what).Where(what => what != "top" && !what.Contains('x')).Distinct().ToArray();
        // Frames start at 1, so a key held from time 0 is held from the first frame, but a size
        // given at time 0 falls on frame 0 and is never applied.
        for (int frame = 1; frame <= end && !Engine.quit; frame++)
        {
            bool During(string what) => actions.Any(action => action.what == what && action.from <= frame && frame < action.to);
            // A size takes effect on its start frame and stays until another size replaces it,
            // whatever its duration; for example, "1280x720" sets width 1280 and height 720.
            foreach (string what in actions.Where(action => action.from == frame && action.what.Contains('x')).Select(action => action.what))
            {
                string[] size = what.Split('x');
                Screen.width = int.Parse(size[0]);
                Screen.height = int.Parse(size[1]);
            }
            // Every key is updated on every frame, so a key is released on the first frame no
            // action covers it. Two actions that touch or overlap make one press, because Hold
            // only records a new press when a key goes from released to held.
            foreach (string key in keys)
                Input.Hold(key, During(key));
            // The cursor follows the current window size: it sits at the horizontal centre, and at
            // the top edge while "top" is held, otherwise at the vertical middle.
            Input.mousePosition = new Vector3(Screen.width / 2f, During("top") ? Screen.height : Screen.height / 2f, 0f);
            Engine.Step(1f / FramesPerSecond);
            if (frame % FramesPerSecond == 0)
                Engine.output.WriteLine($"[{Engine.time:F2}] screen: sky tint {RenderSettings.skybox.GetColor("_Tint")}, models {string.Join(" and ", level.modelMaterials.Select(material => material.GetColor("_Color")))}, info text alpha {level.infoText.alpha:F2}, instructions alpha {level.instructionsText.alpha:F2}, rockets alive {level.spawner.transform.childCount}");
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse with a dot in every locale, and the result is
    /// rounded to the nearest frame; for example, "2.5" gives 150.
    /// </summary>
    static int Frames(string seconds) => (int)Math.Round(double.Parse(seconds, CultureInfo.InvariantCulture) * FramesPerSecond);
}

/*
 * Builds each scene's objects in code and sets the behaviours' fields that link them; it also
 * drives frames and the mouse for the host and the tests. Register makes Menu, Level and GameOver
 * indexes 0, 1 and 2 for Engine.Load and SceneManager.LoadScene. Level hands Minge, or its
 * transform, to the camera follower, the spike generator, Sanity, the lamp, the trail and Glob. It
 * gives the RM object to Controller and its two sliders to JS and Sanity. Drag and Run only step
 * Engine, so whatever follows comes from the behaviours' Update and collision messages.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// The game's three scenes, registered with the stand-in engine as its build list, and the host's mouse.
/// </summary>
public static class Scenes
{
    public const float Frame = 1f / 30;

    public static void Register() => Engine.scenes = new System.Action[] { Menu, Level, GameOver };

    /// <summary>
    /// Searches only Engine.objects, ignoring activeSelf, and gives the first match or null;
    /// templates made by Engine.Prefab are never found.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.Find(g => g.name == name);

    public static void Run(float seconds)
    {
        // Run(0.2f) gives 6 frames and Run(1) gives 30. A time under half a frame gives none, and
        // a quit stops the loop early.
        for (int frames = Mathf.RoundToInt(seconds / Frame); frames > 0 && !Engine.quit; frames--) Engine.Step(Frame);
    }

    /// <summary>Presses the mouse at the screen's centre, moves it by dx, dy pixels over 10 frames, releases.</summary>
    public static void Drag(float dx, float dy)
    {
        // The button goes down before the first step while the last frame had it up, so that step
        // reports GetMouseButtonDown at the centre. The eleven steps for i from 0 to 10 end
        // exactly at centre plus dx, dy, and the release step after them reports GetMouseButtonUp
        // there.
        Engine.held = true;
        for (int i = 0; i <= 10; i++)
        {
            // 400, 300 is the centre that Camera.ScreenToWorldPoint subtracts. At orthographicSize
            // 5 a pixel is 5 / 300 = 1/60 world unit, so a drag of -120 pixels moves the world
            // point by -2.
            Engine.mouse = new Vector3(400 + dx * i / 10, 300 + dy * i / 10, 0);
            Engine.Step(Frame);
        }
        Engine.held = false;
        Engine.Step(Frame);
    }

    static void Menu()
    {
        Make("Main Camera", 0, 0, -10, "MainCamera").AddComponent<Camera>();
        var audio = new GameObject("AudioManager");
        var manager = audio.AddComponent<AudioManager>();
        manager.musicSource = audio.AddComponent<AudioSource>();
        manager.sfxSource = audio.AddComponent<AudioSource>();
        manager.JS1 = audio.AddComponent<AudioSource>();
        manager.musicSounds = Clips("MusicaMeniu");
        manager.sfxSounds = Clips("Score", "Spiked", "Moarte", "Salt");
        manager.JS = Clips("JS");
        new GameObject("Menu").AddComponent<MainMenu>();
        var options = new GameObject("Options");
        var ui = options.AddComponent<AudioUI>();
        ui.musicslider = Bar(options, 1);
        ui.sfxslider = Bar(options, 1);
        // MenuBall has a Rigidbody2D but no collider, so Engine.Physics moves it by its velocity
        // and never reports an overlap for it.
        var ball = Make("MenuBall", 0, -3);
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<Control2>();
    }

    static void Level()
    {
        var camera = Make("Main Camera", 0, 1, -10, "MainCamera");
        camera.AddComponent<Camera>();
        var follow = camera.AddComponent<CameraUrmarire>();
        // The Rigidbody2D makes the camera's radius-4 circle a moving one, so it can meet bodiless
        // circles such as Lava. At the start it already overlaps Minge, 1 unit below, since 1 < 4
        // + 0.5.
        camera.AddComponent<Rigidbody2D>();
        Circle(camera, 4, false);

        var ball = Make("Minge");
        ball.AddComponent<Rigidbody2D>();
        Circle(ball, 0.5f, false);
        // Each pair of circles is checked on its own. Meeting a solid circle, Minge therefore gets
        // both OnCollisionEnter2D and OnTriggerEnter2D; meeting a trigger circle, it gets one
        // OnTriggerEnter2D, because Tell sends each kind once per pair of objects.
        Circle(ball, 0.5f, true);
        var light = ball.AddComponent<Light2D>();
        light.intensity = 1.2f;
        new GameObject("Particule").AddComponent<ParticleSystem>().transform.parent = ball.transform;
        var controller = ball.AddComponent<Controller>();
        var hits = ball.AddComponent<Coliziuni>();
        hits.lightColor = new Color(1, 0, 0, 1);
        ball.AddComponent<Coliziuni2>();
        var lavaDeath = ball.AddComponent<CameraColidor>();
        lavaDeath.light2D = light;
        lavaDeath.playerObject = ball;
        ball.AddComponent<BallDebug>();
        follow.target = ball.transform;

        var bars = new GameObject("RM");
        var rm = bars.AddComponent<RM>();
        rm.slider1 = Bar(bars, 10);
        rm.slider2 = Bar(bars, 10);
        controller.rm = rm;
        hits.scoreText = new GameObject("Score").AddComponent<TextMeshProUGUI>();
        hits.scoreText.text = "SCORE : 0";

        var scores = new GameObject("Scoruri").AddComponent<CreareScor>();
        // Engine.Prefab keeps the template out of Engine.objects, so Find, FindObjectOfType and
        // Physics never see it. Copies made with Instantiate keep its tag and its radius-0.25
        // trigger circle.
        scores.scorePrefab = Pickup("Scor", "Scor");
        scores.topLeft = new Vector2(2, 5);
        scores.topRight = new Vector2(22, 5);
        scores.bottomLeft = new Vector2(2, -5);
        scores.bottomRight = new Vector2(22, -5);
        scores.minScoreDensity = 1;
        var spikes = new GameObject("Tepi").AddComponent<CreateSpike>();
        spikes.scorePrefab = Pickup("Tepi", "Moarte");
        spikes.topLeft = new Vector2(-22, 5);
        spikes.topRight = new Vector2(-2, 5);
        spikes.bottomLeft = new Vector2(-22, -5);
        spikes.bottomRight = new Vector2(-2, -5);
        spikes.minScoreDensity = 1;
        spikes.player = ball;

        var js = new GameObject("JS").AddComponent<JS>();
        js.slider = rm.slider2;
        // Jumpscare starts inactive, so FindObjectOfType and FindGameObjectsWithTag skip it, while
        // Scenes.Find still returns it.
        js.jumpscareImage = new GameObject("Jumpscare");
        js.jumpscareImage.SetActive(false);
        var sanity = new GameObject("Sanity").AddComponent<Sanity>();
        sanity.playerObject = ball;
        sanity.slider = rm.slider1;
        // With its centre at y -28 and a radius of 20, Lava's top edge is at -8. Minge's
        // radius-0.5 circles overlap it once Minge's centre drops below y -7.5, where the distance
        // falls under 20.5.
        Circle(Make("Lava", 0, -28, 0, "Lava"), 20, false);
        var lamp = Make("Lampa", 0, 6);
        lamp.AddComponent<Light2D>();
        lamp.AddComponent<Abs>().lightSource = ball;
        var trail = Make("Urma", 0, 2);
        var trailRenderer = trail.AddComponent<TrailRenderer>();
        var lightTrail = trail.AddComponent<LightSourceTrail>();
        lightTrail.trailRenderer = trailRenderer;
        lightTrail.lightSource = ball.transform;
        lightTrail.maxDistance = 3;
        var orb = Make("Glob", 0, 3).AddComponent<ScoreDes>();
        orb.physicsCollider = Circle(orb.gameObject, 0.25f, false);
        orb.triggerCollider = Circle(orb.gameObject, 0.25f, true);
        orb.playerObject = ball;
    }

    static void GameOver() => new GameObject("Menu").AddComponent<MainMenu>();

    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    static CircleCollider2D Circle(GameObject g, float radius, bool trigger)
    {
        var circle = g.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
        return circle;
    }

    static Slider Bar(GameObject g, float max)
    {
        var slider = g.AddComponent<Slider>();
        slider.maxValue = max;
        // maxValue must be set first. The setter clamps to minValue..maxValue, so with the default
        // maximum of 1 a value of 10 would become 1.
        slider.value = max;
        return slider;
    }

    static GameObject Pickup(string name, string tag)
    {
        var prefab = Engine.Prefab(name);
        prefab.tag = tag;
        Circle(prefab, 0.25f, true);
        return prefab;
    }

    static Sound[] Clips(params string[] names) =>
        names.Select(n => new Sound { name = n, audioClip = new AudioClip(n) }).ToArray();
}

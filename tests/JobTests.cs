/*
 * Checks each job as an xUnit fact by stepping Engine directly on the scenes that Scenes builds,
 * without the host's command loop. Each test begins with Open, which sends Debug.Log output into
 * log and destroys everything the previous test left. Open then runs the menu's first frame as the
 * program does, and loads and starts the scene under test. Engine, Time, PlayerPrefs and
 * AudioManager.Instance are static, so tests run one at a time and PlayerPrefs keeps its values
 * from test to test.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;
using Object = UnityEngine.Object;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test for each job of shared/jobs.md, through the scenes that example/ builds.</summary>
public class JobTests
{
    const float F = Scenes.Frame;
    readonly StringWriter log = new StringWriter();

    static AudioManager Audio => AudioManager.Instance;
    static GameObject Ball => Scenes.Find("Minge");
    static RM Bars => Object.FindObjectOfType<RM>();
    /// <summary>
    /// Returns the direct children of the named object as an array taken once, so later moves or
    /// destroys do not change it.
    /// </summary>
    static Transform[] Children(string name) => Scenes.Find(name).transform.Cast<Transform>().ToArray();

    /// <summary>A fresh run, as the program starts it: the menu's first frame, then scene and, if start, its first frame.</summary>
    void Open(int scene, bool start = true)
    {
        Console.SetError(log);
        // A test can leave the time scale at 0, which would freeze Time.deltaTime for the next
        // one.
        Time.timeScale = 1;
        Engine.quit = Engine.held = false;
        // Destroy only queues. Load(0) below removes the unkept objects itself and then flushes
        // this queue, so kept objects also go, after the new menu has been built.
        Engine.objects.ForEach(Object.Destroy); // kept ones too, such as the last run's AudioManager
        AudioManager.Instance = null;
        Scenes.Register();
        Engine.Load(0);
        Engine.Step(F);
        if (scene == 0) return;
        Engine.Load(scene);
        // With start false the scene is built but no Start has run, so a test can move objects
        // first.
        if (start) Engine.Step(F);
    }

    [Fact]
    public void MenuButtons()
    {
        // Presses a button of the scene's menu; the music plays when the next scene starts.
        void Press(Action<MainMenu> button, int scene)
        {
            button(Object.FindObjectOfType<MainMenu>());
            Engine.Step(F);
            Assert.Equal(scene, Engine.scene);
            Assert.Equal("MusicaMeniu", Audio.musicSource.clip.name);
            Assert.True(Audio.musicSource.isPlaying);
            // Going back to scene 2 and pausing the music means the next press must load its scene
            // and start the music again itself.
            Engine.Load(2);
            Audio.PauseMusic();
        }

        Open(0);
        Press(menu => menu.Play(), 1);
        Press(menu => menu.PlayAgain(), 1);
        Press(menu => menu.ReturnTo(), 0);
        Object.FindObjectOfType<MainMenu>().QuitGame();
        Assert.True(Engine.quit);
    }

    [Fact]
    public void OneAudioManagerPlaysEachSoundOnItsSource()
    {
        Open(0);
        var first = Audio;
        Assert.Equal("MusicaMeniu", first.musicSource.clip.name);
        Assert.True(first.musicSource.isPlaying);
        Engine.Load(0);
        Engine.Step(F);
        // A second load of the menu must keep the first AudioManager and leave a single object of
        // that name.
        Assert.Same(first, Audio);
        Assert.Single(Engine.objects, g => g.name == "AudioManager");
        Assert.True(first.musicSource.isPlaying);

        Audio.PlaySFX("Salt");
        Audio.PlayJS("JS");
        Audio.PauseMusic();
        Audio.MusicVolume(0.3f);
        Audio.SFXVolume(0.6f);
        Assert.Equal("Salt", Audio.sfxSource.clip.name);
        Assert.Equal("JS", Audio.JS1.clip.name);
        Assert.True(Audio.JS1.isPlaying);
        Assert.False(Audio.musicSource.isPlaying);
        Assert.Equal(0.3f, Audio.musicSource.volume);
        Assert.Equal(0.6f, Audio.sfxSource.volume);
        // Neither volume call may touch JS1, which stays at the AudioSource default of 1.
        Assert.Equal(1f, Audio.JS1.volume);
        Audio.ResumeMusic();
        Assert.True(Audio.musicSource.isPlaying);
    }

    [Fact]
    public void VolumeSlidersSetTheSources()
    {
        Open(0);
        var ui = Object.FindObjectOfType<AudioUI>();
        ui.musicslider.value = 0.25f;
        ui.sfxslider.value = 0.75f;
        Assert.Equal(0.25f, Audio.musicSource.volume);
        Assert.Equal(0.75f, Audio.sfxSource.volume);
    }

    [Fact]
    public void DragLaunchesTheBallWhileThereIsEnergy()
    {
        Open(1);
        float energy = Bars.slider2.value;
        // -120 pixels is -2 world units at orthographicSize 5 (1/60 unit per pixel). The expected
        // launch is 10 along +x, against the drag.
        Scenes.Drag(-120, 0);
        var body = Ball.GetComponent<Rigidbody2D>();
        Assert.Equal(10, body.velocity.x, 0.001);
        Assert.Equal(0, body.velocity.y, 0.001);
        Assert.True(energy - Bars.slider2.value > 0.5f);
        Assert.Equal("Salt", Audio.sfxSource.clip.name);

        body.velocity = default;
        Bars.slider2.value = 0;
        Scenes.Drag(-120, 0);
        Assert.Equal(default, body.velocity);
    }

    [Fact]
    public void MenuBallDragImpulseGrowsWithTheDragUpToMaxPower()
    {
        Open(0);
        var body = Scenes.Find("MenuBall").GetComponent<Rigidbody2D>();
        // -30 pixels is 0.5 world units and gives 5 along x; -180 pixels is 3 units and gives 15.
        Scenes.Drag(-30, 0);
        Assert.Equal(5, body.velocity.x, 0.001);
        Scenes.Drag(-180, 0);
        Assert.Equal(15, body.velocity.x, 0.001);
    }

    [Fact]
    public void EnergyAndSanityDrainAndStopAtZero()
    {
        Open(1);
        Bars.slider2.value = 5;
        Bars.slider1.value = 2;
        // Run(1) is 30 frames: slider2 goes from 5 to 4.5 and slider1 from 2 to 1, so 0.5 and 1
        // per second.
        Scenes.Run(1);
        Assert.Equal(4.5, Bars.slider2.value, 0.02);
        Assert.Equal(1, Bars.slider1.value, 0.04);

        Bars.decreaseSpeedWhenHeld = 2;
        Engine.held = true;
        Scenes.Run(1);
        Engine.held = false;
        Assert.Equal(1.5, Bars.slider2.value, 0.1); // with the Controller's own drain of 1/s
        Scenes.Run(4);
        // Four more seconds would take both below zero, but the Slider clamps at minValue 0.
        Assert.Equal(0f, Bars.slider2.value);
        Assert.Equal(0f, Bars.slider1.value);
    }

    [Fact]
    public void EachPickupInRangeRaisesSanity()
    {
        Open(1);
        Bars.decreaseSpeed2 = 0;
        Bars.slider1.value = 5;
        // y 20 is far from the pickup grid at y -5 to 5 and from the lava, so only the two pickups
        // placed 1 unit away are near.
        Ball.transform.position = new Vector3(0, 20, 0);
        var pickups = Children("Scoruri");
        pickups[0].position = new Vector3(1, 20, 0);
        pickups[1].position = new Vector3(-1, 20, 0);
        Scenes.Run(1);
        // Two pickups for one second add 0.2, so 0.1 per pickup per second; with one destroyed,
        // the next second adds 0.1.
        Assert.Equal(5.2, Bars.slider1.value, 0.01);

        Object.Destroy(pickups[1].gameObject);
        Scenes.Run(1);
        Assert.Equal(5.3, Bars.slider1.value, 0.01);
    }

    [Fact]
    public void CollectingAPickupScoresRefillsAndPulses()
    {
        Open(1);
        // PlayerPrefs outlives the test, so the score is compared with its value at the start.
        int before = PlayerPrefs.GetInt("score", 0);
        Bars.slider2.value = 5;
        var pickup = Children("Scoruri")[0].gameObject;
        pickup.transform.position = Ball.transform.position;
        // One frame is enough: the pickup at Minge's position overlaps Minge's trigger circle in
        // the next Physics pass.
        Engine.Step(F);
        Assert.Equal(before + 1, PlayerPrefs.GetInt("score", 0));
        Assert.Equal("SCORE : " + (before + 1), Object.FindObjectOfType<TextMeshProUGUI>().text);
        Assert.Equal("Score", Audio.sfxSource.clip.name);
        Assert.Equal(5.2, Bars.slider2.value, 0.02);
        Assert.True(pickup == null);

        var light = Ball.GetComponent<Light2D>();
        Scenes.Run(0.2f);
        // The light of Minge goes from 1.2 to about 1.8 after 0.2 s and back to 1.2 after 0.4 s;
        // the tolerance of 0.11 allows a few frames either way.
        Assert.Equal(1.8, light.intensity, 0.11);
        Scenes.Run(0.2f);
        Assert.Equal(1.2, light.intensity, 0.11);
    }

    [Fact]
    public void ASpikeCostsEnergyAndEndsTheRun()
    {
        Open(1);
        var spike = Children("Tepi")[0].gameObject;
        spike.transform.position = Ball.transform.position;
        float energy = Bars.slider2.value;
        Engine.Step(F);
        Assert.False(Ball.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.Equal("Spiked", Audio.sfxSource.clip.name);
        Assert.Equal(energy - 1, Bars.slider2.value, 0.02);
        Assert.True(spike == null);

        Scenes.Run(1.4f);
        var light = Ball.GetComponent<Light2D>();
        Assert.Equal(new Color(1, 0, 0, 1), light.color);
        Assert.True(light.pointLightOuterRadius > 1.5f);
        // The scene must still be 1 about 1.4 s after the hit and 2 about 0.2 s later.
        Assert.Equal(1, Engine.scene);
        Scenes.Run(0.2f);
        Assert.Equal(2, Engine.scene);
        Assert.False(Audio.musicSource.isPlaying);
    }

    [Fact]
    public void APickupPullsTheBall()
    {
        Open(1);
        // The pickup sits 0.5 units to the right of Minge, and the expected pull is 10 along +x
        // with no y part.
        Children("Scoruri")[0].position = Ball.transform.position + new Vector3(0.5f, 0, 0);
        Engine.Step(F);
        var velocity = Ball.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(10, velocity.x, 0.001);
        Assert.Equal(0, velocity.y, 0.001);
    }

    [Fact]
    public void LavaKillsThePlayer()
    {
        Open(1);
        var ball = Ball;
        Object.DontDestroyOnLoad(ball); // so that only DestroyPlayer can remove it
        // At y -7.8 Minge is 20.2 from Lava's centre, under the 20.5 sum of radii, so the next
        // frame reports the contact.
        ball.transform.position = new Vector3(0, -7.8f, 0);
        Engine.Step(F);
        Assert.Equal("Moarte", Audio.sfxSource.clip.name);
        Assert.False(ball.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.False(Camera.main.GetComponent<CameraUrmarire>().enabled);
        Assert.True(Scenes.Find("Lava").GetComponent<Collider2D>().isTrigger);

        Scenes.Run(1);
        // The intensity must fall from 1.2 to 1.0 in the first second while the scene stays 1.
        Assert.Equal(1.0, ball.GetComponent<Light2D>().intensity, 0.02);
        Assert.Equal(1, Engine.scene);
        Scenes.Run(1.1f);
        Assert.True(ball == null);
        Assert.Equal(2, Engine.scene);
        Assert.False(Audio.musicSource.isPlaying);
    }

    [Fact]
    public void CameraFollowsTheBallUntilItMeetsTheLava()
    {
        Open(1);
        var camera = Camera.main;
        // The camera is expected to settle 1 unit above Minge, at (1, -2), keeping its z of -10.
        Ball.transform.position = new Vector3(1, -3, 0);
        Scenes.Run(3);
        Assert.Equal(1, camera.transform.position.x, 0.05);
        Assert.Equal(-2, camera.transform.position.y, 0.05);
        Assert.Equal(-10, camera.transform.position.z, 0.05);

        Ball.transform.position = new Vector3(1, -7, 0);
        // Following Minge toward y -7 would bring the camera's radius-4 circle within 24 of Lava's
        // centre once the camera is below y -4. The test expects the follow speed to drop to 0 and
        // the camera to stay above -4.5.
        Scenes.Run(2);
        Assert.Equal(0f, camera.GetComponent<CameraUrmarire>().FollowSpeed);
        Assert.True(camera.transform.position.y > -4.5f);
    }

    [Fact]
    public void EmptyEnergyShowsTheJumpScareOnce()
    {
        Open(1);
        // 0.01 is less than one frame's drain of about 0.017 at 0.5 per second, so slider2 reaches
        // 0 in the next frame.
        Bars.slider2.value = 0.01f;
        Engine.Step(F);
        Assert.Equal(0f, Bars.slider2.value);
        // With the time scale at 0, Time.deltaTime is 0, so only waits on real time, such as
        // WaitForSecondsRealtime, still advance.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Audio.musicSource.isPlaying);
        Assert.Equal(1f, Audio.sfxSource.volume);
        Assert.Equal("JS", Audio.JS1.clip.name);
        Assert.True(Audio.JS1.isPlaying);
        Assert.True(Scenes.Find("Jumpscare").activeSelf);

        Audio.sfxSource.volume = 0.3f;
        // The scene must hold through 3.8 s of frames and change before 4.1 s. Afterwards the time
        // scale is back at 1 and the sfx volume is set to 0.5, while the volume set in between is
        // left alone.
        Scenes.Run(3.8f);
        Assert.Equal(0.3f, Audio.sfxSource.volume);
        Assert.Equal(1, Engine.scene);
        Scenes.Run(0.3f);
        Assert.Equal(2, Engine.scene);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.5f, Audio.sfxSource.volume);
    }

    [Fact]
    public void PickupsFillEachCellOfTheGrid()
    {
        Open(1);
        // Column floor(x - 2) and row floor((y + 5) * 2) index a 20 x 20 grid of 1 by 0.5 cells
        // over x 2..22 and y -5..5. A pickup at (2.3, -4.9) falls in cell (0, 0).
        var cells = Children("Scoruri").Select(t => (Mathf.FloorToInt(t.position.x - 2), Mathf.FloorToInt((t.position.y + 5) * 2))).ToList();
        Assert.Equal(400, cells.Count);
        Assert.Equal(400, cells.Distinct().Count());
        Assert.All(cells, c => Assert.True(c.Item1 >= 0 && c.Item1 < 20 && c.Item2 >= 0 && c.Item2 < 20));
    }

    [Fact]
    public void SpikesFillTheGridButNearThePlayer()
    {
        // Minge is moved before Start runs, so the spikes are laid out around (-12, 0) rather than
        // around its starting point.
        Open(1, false);
        Ball.transform.position = new Vector3(-12, 0, 0);
        Engine.Step(F);
        var spikes = Children("Tepi");
        Assert.Equal(400, spikes.Length);
        Assert.All(spikes, s => Assert.True(Vector2.Distance(s.position, new Vector2(-12, 0)) > 1));
    }

    [Fact]
    public void LampMovesTowardItsDistanceTarget()
    {
        Open(1);
        var lamp = Scenes.Find("Lampa").GetComponent<Light2D>();
        // The lamp starts dark, and Minge at (0, 5) is 1 unit below it. The intensity should reach
        // 0.3 after 0.3 s and stop at 0.5.
        Assert.Equal(0f, lamp.intensity);
        Ball.transform.position = new Vector3(0, 5, 0);
        Scenes.Run(0.3f);
        Assert.Equal(0.3, lamp.intensity, 0.04);
        Scenes.Run(1);
        Assert.Equal(0.5, lamp.intensity, 0.04);

        Scenes.Find("Lampa").GetComponent<Abs>().lightSource = null;
        Ball.transform.position = default;
        Scenes.Run(1);
        Assert.Equal(0.5, lamp.intensity, 0.04);
    }

    [Fact]
    public void TrailGetsDenserAsTheBallComesCloser()
    {
        Open(1);
        var trail = Scenes.Find("Urma").GetComponent<TrailRenderer>();
        // Minge starts 2 units below the trail object. At 0.05 units the count rises to 20, and
        // beyond maxDistance 3 it must fall to 0.
        Assert.Equal(8, trail.positionCount);
        Ball.transform.position = new Vector3(0, 2.05f, 0);
        Engine.Step(F);
        Assert.Equal(20, trail.positionCount);
        Ball.transform.position = new Vector3(0, -1.5f, 0);
        Scenes.Run(0.2f);
        // Every point is younger than the trail's time of 5 s, so a count of 0 means the trail was
        // cleared.
        Assert.Equal(0, trail.positionCount);

        Scenes.Find("Urma").GetComponent<LightSourceTrail>().lightSource = null;
        Ball.transform.position = new Vector3(0, 2.05f, 0);
        Engine.Step(F);
        Assert.Equal(0, trail.positionCount);
    }

    [Fact]
    public void TouchedOrbLetsTheBallThroughAndFades()
    {
        Open(1);
        var orb = Scenes.Find("Glob").GetComponent<ScoreDes>();
        // Minge 0.5 below Glob is inside the 0.75 sum of their radii, so the first frame reports
        // the touch.
        Ball.transform.position = new Vector3(0, 2.5f, 0);
        Engine.Step(F);
        Assert.False(orb.physicsCollider.enabled);
        // Glob must survive 4.8 s and be gone by 5.1 s.
        Scenes.Run(4.8f);
        Assert.True(orb != null);
        Scenes.Run(0.3f);
        Assert.True(orb == null);
    }

    [Fact]
    public void BallDebugLogsVelocityAndCollisions()
    {
        Open(1);
        // The level's first frame in Open already reported Minge overlapping the camera's radius-4
        // circle, 1 unit above it.
        Assert.Contains("Collision with Main Camera", log.ToString());
        Ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -3);
        Engine.Step(F);
        Assert.Contains("Velocity: (0.00, -3.00)", log.ToString());
    }
}

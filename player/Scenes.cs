using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code when it loads, with the field values a Unity scene would
/// hold; the scene files themselves are not written. The music is a placeholder tone per song.
/// </summary>
public static class Scenes
{
    public const string Title = "Title";
    public const string Level = "MainGame_Level_01";

    public static SimpleTitleScreen titleScreen;
    public static SimpleMainMenuButton menuButton;
    public static PolishPulse pulse;

    public static void Load(string sceneName)
    {
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
        SceneManager.LoadScene(sceneName);
    }

    static void Build(Scene scene)
    {
        if (scene.name == Title) { BuildTitle(); }
        else if (scene.name == Level) { BuildLevel(); }
    }

    static void BuildTitle()
    {
        titleScreen = new GameObject("Title Screen").AddComponent<SimpleTitleScreen>();
        titleScreen.titleImage = Picture("Title", null);
        titleScreen.waveImages = new[] { Picture("Wave 1", null, false), Picture("Wave 2", null, false), Picture("Wave 3", null, false) };
        titleScreen.tapToStart = Picture("Tap To Start", null);
        titleScreen.tapToStart.color = new Color(1, 1, 1, 0);
        menuButton = new GameObject("Menu Button", typeof(SphereCollider)).AddComponent<SimpleMainMenuButton>();
    }

    static void BuildLevel()
    {
        SongManager songs = new GameObject("Song Manager").AddComponent<SongManager>();
        songs.trackList = new[]
        {
            Song("Neutral", MusicType.Neutral, new Color(1, 1, 1, 1), 0),
            Song("Static", MusicType.Static, new Color(0.5f, 0.5f, 0.5f, 1), -1),
            Song("Rock", MusicType.Rock, new Color(1, 0, 0, 1), 220),
            Song("Pop", MusicType.Pop, new Color(1, 0, 1, 1), 262),
            Song("Jazz", MusicType.Jazz, new Color(0, 0, 1, 1), 330),
            Song("Classical", MusicType.Classical, new Color(1, 1, 0, 1), 392),
        };

        UI_Manager ui = new GameObject("UI Manager").AddComponent<UI_Manager>();
        ui.mainMenuUI = Part("Main Menu UI", null, false);
        ui.winUI = Part("Win UI", null, false);
        ui.inGameUI = Part("In Game UI", null);
        Transform panel = ui.inGameUI.transform;
        Image wave = Picture("Transmit Wave Visual", panel, false);
        wave.gameObject.AddComponent<Music_BouncePulseTest>();
        ui.uiTransmitWaveVisual = wave.gameObject;
        ui.buttonOffVisual = Part("Button Off Visual", panel);
        ui.buttonOnVisual = Part("Button On Visual", panel, false);
        ui.cycleLeftButton = Part("Cycle Left", panel, false);
        ui.cycleRightButton = Part("Cycle Right", panel, false);
        ui.musicButtonSprites = new Image[3];
        ui.musicButtonText = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            ui.musicButtonSprites[i] = Picture("Song Button " + (i + 1), panel, false);
            GameObject badge = Part("Count Badge", ui.musicButtonSprites[i].transform);
            ui.musicButtonText[i] = Part("Count", badge.transform, true, typeof(Text)).GetComponent<Text>();
        }
        ui.songTitleText = Part("Song Title", panel, true, typeof(Text)).GetComponent<Text>();
        ui.allSongsInUseText = Part("All Songs In Use", panel, false);
        ui.turnOnTowerText = Part("Turn On Tower", panel);
        Image pulseImage = Picture("Pulse", ui.turnOnTowerText.transform);
        pulseImage.rectTransform.sizeDelta = new Vector2(100, 100);
        pulse = pulseImage.gameObject.AddComponent<PolishPulse>();

        LevelManager level = new GameObject("Level Manager", typeof(AudioSource)).AddComponent<LevelManager>();
        level.levelMusicList = new[] { Music(MusicType.Rock, 2), Music(MusicType.Jazz, 1), Music(MusicType.Pop, 1), Music(MusicType.Classical, -1) };
        level.audioSource = level.GetComponent<AudioSource>();
        level.scoreUpSound = Tone("Score Up", 660, 0.3f);
        level.scoreDownSound = Tone("Score Down", 150, 0.3f);
        level.winSound = Tone("Win", 880, 1);
        level.winTransitionDelay = 3;
        level.nextLevelName = Title;
        TransmissionZone first = Tower(1, new Vector3(-25, 0, 0));
        TransmissionZone second = Tower(2, new Vector3(0, 0, 0));
        TransmissionZone third = Tower(3, new Vector3(50, 0, 0));
        level.navigationZones = new NavigationZone[] { first, second, third };
        MusicType[] none = new MusicType[0];
        level.AIAgents = new[]
        {
            Character("Rock Fan 1", new Vector3(-27, 0, 3), first, new[] { MusicType.Rock }, none),
            Character("Rock Fan 2", new Vector3(-22, 0, -4), first, new[] { MusicType.Rock }, none),
            Character("Jazz Fan", new Vector3(2, 0, 3), second, new[] { MusicType.Jazz }, new[] { MusicType.Static }),
            Character("Pop Fan", new Vector3(50, 0, -7), null, new[] { MusicType.Pop }, none),
        };
    }

    static SongManager.Song Song(string name, MusicType type, Color particleColor, float pitch)
    {
        // A pitch of 0 is silence and a negative one is noise.
        return new SongManager.Song
        {
            name = name, songEnum = type, particleColor = particleColor,
            cdArt = new Sprite { name = name }, music = pitch == 0 ? null : Tone(name, pitch, 300),
        };
    }

    static AudioClip Tone(string name, float pitch, float seconds)
    {
        const int rate = 2000;
        System.Random noise = new System.Random(1);
        float[] data = new float[(int)(seconds * rate)];
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = 0.5f * (pitch > 0 ? (float)Math.Sin(2 * Math.PI * pitch * i / rate) : (float)noise.NextDouble() * 2 - 1);
        }
        AudioClip clip = AudioClip.Create(name, data.Length, 1, rate, false);
        clip.SetData(data, 0);
        return clip;
    }

    static LevelManager.LevelMusic Music(MusicType song, int count) => new LevelManager.LevelMusic { song = song, numInventory = count };

    static TransmissionZone Tower(int number, Vector3 position)
    {
        TransmissionZone tower = Part("Tower " + number, null, true, typeof(AudioSource)).AddComponent<TransmissionZone>();
        tower.transform.position = position;
        tower.songType = MusicType.Neutral;
        tower.zoneRadius = 10;
        tower.audioForTower = tower.GetComponent<AudioSource>();
        tower.soundParticles = new ParticleSystem[4];
        for (int i = 0; i < 4; i++)
        {
            tower.soundParticles[i] = Part("Particles " + (i + 1), tower.transform, true, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        }
        GameObject trigger = Part("Zone Trigger", tower.transform, true, typeof(SphereCollider), typeof(MeshRenderer));
        trigger.transform.position = position;
        trigger.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.3f);
        trigger.AddComponent<NavigationZoneTrigger>().parentNavZone = tower;
        tower.interactionTrigger = trigger.GetComponent<SphereCollider>();
        tower.interactionTrigger.isTrigger = true;
        return tower;
    }

    static AIBrain Character(string name, Vector3 position, NavigationZone startZone, MusicType[] attract, MusicType[] flee)
    {
        AIBrain brain = Part(name, null, true, typeof(NavMeshAgent), typeof(SphereCollider)).AddComponent<AIBrain>();
        brain.transform.position = position;
        brain.agent = brain.GetComponent<NavMeshAgent>();
        brain.startZone = startZone;
        brain.attractTypes = attract;
        brain.fleeTypes = flee;
        brain.neutralVisual = Part("Neutral Visual", brain.transform, true, typeof(Animator));
        brain.neutralAnimator = brain.neutralVisual.GetComponent<Animator>();
        brain.dancingVisual = Part("Dancing Visual", brain.transform, false, typeof(Animator));
        brain.dancingAnimator = brain.dancingVisual.GetComponent<Animator>();
        return brain;
    }

    static GameObject Part(string name, Transform parent, bool active = true, params Type[] components)
    {
        GameObject part = new GameObject(name, components);
        part.transform.SetParent(parent);
        part.SetActive(active);
        return part;
    }

    static Image Picture(string name, Transform parent, bool active = true) => Part(name, parent, active, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
}

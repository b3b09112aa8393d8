/*
 * Runs the game through xUnit facts. Each test loads a scene and advances simulated time in fixed
 * frames through Engine.Frame. It then calls the game's objects directly and checks their fields
 * or the text that Program.Screen returns. Level reseeds the random generator before loading, so
 * crowd movement repeats from run to run and the distance checks stay stable. Towers and fans are
 * addressed by 1-based numbers that index the level manager's zone and agent arrays. Every test
 * starts by loading a scene, and a few load the level again partway through to start over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in engine is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the player's scenes and runs frames through the stand-in, so the game's scripts run as
/// the player joins them.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Every Run advances time in whole frames of this length, one thirtieth of a second.
    /// </summary>
    const float FrameTime = 1f / 30;

    /// <summary>
    /// Rounds the requested time to the nearest whole number of frames. Run(0.7f) runs 21 frames,
    /// and Run(0.01f), under half a frame, runs none.
    /// </summary>
    static void Run(float seconds)
    {
        for (int frame = (int)System.Math.Round(seconds / FrameTime); frame > 0; frame--) { Engine.Frame(FrameTime); }
    }

    /// <summary>
    /// Seeds the generator with a fixed value, loads the level and runs one frame so the scene's
    /// scripts start. It then returns whatever UI_Manager._UIManager holds after that frame.
    /// </summary>
    static UI_Manager Level()
    {
        UnityEngine.Random.InitState(7);
        Scenes.Load(Scenes.Level);
        Run(FrameTime);
        return UI_Manager._UIManager;
    }

    /// <summary>
    /// An index past the zone array, or a zone that is not a TransmissionZone, throws here and
    /// fails the test.
    /// </summary>
    static TransmissionZone Tower(int number) => (TransmissionZone)LevelManager.instance.navigationZones[number - 1];
    static AIBrain Fan(int number) => LevelManager.instance.AIAgents[number - 1];
    /// <summary>
    /// Tower tests read the start colour's alpha to see which tower is turned up.
    /// </summary>
    static float Alpha(ParticleSystem particles) => particles.main.startColor.color.a;

    // The player's "tower N" then "on".
    static void TurnOn(UI_Manager ui, int tower)
    {
        Tower(tower).ClickedTowerButton();
        ui.StartTransmittingStatic();
    }

    [Fact]
    public void TitleScalesInCyclesTheWavesAndFadesInThePrompt()
    {
        Scenes.Load(Scenes.Title);
        // Checks the animation at 0.7 s (title partly scaled), 2.6 s (full scale, first wave
        // only), 3.3 s (all three waves) and 4.2 s (waves restarted, prompt partly faded in).
        Run(0.7f);
        float scale = Scenes.titleScreen.titleImage.transform.localScale.x;
        Assert.InRange(scale, 0.1f, 0.9f);
        Run(1.9f);
        Assert.Contains("title scale 1.00, waves 1 - -, tap prompt alpha 0.00", Program.Screen());
        Run(0.7f);
        Assert.Contains("waves 1 2 3, tap prompt alpha 0.00", Program.Screen());
        Run(0.9f);
        Assert.Contains("waves 1 - -", Program.Screen());
        Assert.InRange(Scenes.titleScreen.tapToStart.color.a, 0.2f, 0.4f);
    }

    [Fact]
    public void TapLoadsTheLevel()
    {
        Scenes.Load(Scenes.Title);
        Run(FrameTime);
        // OnMouseDown sent by SendMessage stands for the tap, and the scene change is expected
        // without running another frame.
        Scenes.menuButton.gameObject.SendMessage("OnMouseDown");
        Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelStartHidesThePanelAndGivesTheMusicListAsThePool()
    {
        UI_Manager ui = Level();
        Assert.False(ui.inGameUI.activeSelf);
        TurnOn(ui, 1);
        // The level's music list arrives as the pool, grouped into runs of equal songs with their
        // counts.
        Assert.Contains("song buttons: [1] Rock x2 [2] Jazz x1 [3] Pop x1", Program.Screen());
    }

    [Fact]
    public void SelectingATowerRaisesItAndTurnsTheOthersDown()
    {
        UI_Manager ui = Level();
        TurnOn(ui, 2);
        TurnOn(ui, 3);
        TurnOn(ui, 1);
        // Clicking tower 1 again reselects it after all three are on. The selected tower gets
        // volume 0.8 and alpha 0.8 on its fourth particle system, while the others get 0.05 and
        // 0.2.
        Tower(1).ClickedTowerButton();
        Assert.True(ui.inGameUI.activeSelf);
        Assert.Same(Tower(1), ui.currentTower);
        Assert.Equal(new[] { 0.8f, 0.05f, 0.05f }, new[] { Tower(1).audioForTower.volume, Tower(2).audioForTower.volume, Tower(3).audioForTower.volume });
        Assert.Equal(new[] { 0.8f, 0.2f, 0.2f }, new[] { Alpha(Tower(1).soundParticles[3]), Alpha(Tower(2).soundParticles[3]), Alpha(Tower(3).soundParticles[3]) });
    }

    [Fact]
    public void TurningATowerOnPlaysStaticAndShowsTheChoices()
    {
        UI_Manager ui = Level();
        TurnOn(ui, 1);
        AudioSource audio = Tower(1).audioForTower;
        Assert.Equal(MusicType.Static, Tower(1).songType);
        Assert.Equal("Static", audio.clip.name);
        Assert.True(audio.isPlaying);
        // Particle system 1 playing and 2 not pins which of the tower's systems goes with static.
        Assert.True(Tower(1).soundParticles[1].isPlaying);
        Assert.False(Tower(1).soundParticles[2].isPlaying);
        Assert.Contains("tower 1 selected: on, song title \"Static\"", Program.Screen());
    }

    [Fact]
    public void SongChoicesCountRunsEnlargeTheCurrentSongAndSayWhenAllAreInUse()
    {
        UI_Manager ui = Level();
        // Seven songs form four runs, but only the first three show, so Classical is off screen
        // and the arrows appear.
        ui.LoadGameMenu(new List<MusicType> { MusicType.Rock, MusicType.Rock, MusicType.Jazz, MusicType.Pop, MusicType.Pop, MusicType.Pop, MusicType.Classical });
        TurnOn(ui, 1);
        Assert.Contains("song buttons: [1] Rock x2 [2] Jazz x1 [3] Pop x3\narrows shown", Program.Screen());
        // Button 3 takes one Pop, leaving x2, and enlarges it as the tower's current song.
        ui.ClickedASongButton(3);
        Assert.Contains("[3] Pop x2 (enlarged)", Program.Screen());

        ui.LoadGameMenu(new List<MusicType> { MusicType.Rock });
        // With a single Rock in the pool, taking it leaves no buttons, hides the arrows and shows
        // the all-in-use notice.
        TurnOn(ui, 2);
        ui.ClickedASongButton(1);
        Assert.Contains("song buttons:\narrows hidden, all songs in use shown", Program.Screen());
    }

    [Fact]
    public void SongButtonsOfRunsNoLongerInThePoolHide()
    {
        UI_Manager ui = Level();
        ui.LoadGameMenu(new List<MusicType> { MusicType.Rock, MusicType.Jazz, MusicType.Pop });
        TurnOn(ui, 1);
        // Taking the only Pop empties its run, so only two buttons remain.
        ui.ClickedASongButton(3);
        Assert.Contains("song buttons: [1] Rock x1 [2] Jazz x1\n", Program.Screen());
    }

    [Fact]
    public void ChoosingASongTakesOneCopyAndGivesTheOldSongBackBesideItsRun()
    {
        UI_Manager ui = Level();
        TurnOn(ui, 1);
        ui.CycleSongListRight();
        // After one right cycle the pool reads Classical, Rock, Rock, Jazz, Pop. Button 2 takes a
        // Rock, and the tower's first particle system should turn red at alpha 0.8.
        ui.ClickedASongButton(2);
        Assert.Contains("song buttons: [1] Classical [2] Rock x1 (enlarged) [3] Jazz x1", Program.Screen());
        Assert.Equal("Rock", Tower(1).audioForTower.clip.name);
        Color color = Tower(1).soundParticles[0].main.startColor.color;
        Assert.Equal((1f, 0f, 0f, 0.8f), (color.r, color.g, color.b, color.a));

        // Switching to Jazz puts the Rock back beside the remaining Rock rather than at the end,
        // giving Classical, Rock, Rock, Pop.
        ui.ClickedASongButton(3);
        Assert.Contains("song buttons: [1] Classical [2] Rock x2 [3] Pop x1\n", Program.Screen());
        // Neither Neutral nor Static went back to the end of the pool.
        ui.CycleSongListRight();
        Assert.Contains("song buttons: [1] Pop x1 [2] Classical [3] Rock x2", Program.Screen());
    }

    [Fact]
    public void CyclingMovesEveryCopyOfTheLastOrFirstSong()
    {
        UI_Manager ui = Level();
        TurnOn(ui, 1);
        // Right moves the whole last run to the front. The two left moves then send Classical, and
        // next both Rocks, to the back, leaving Jazz, Pop, Classical, Rock, Rock.
        ui.CycleSongListRight();
        Assert.Contains("song buttons: [1] Classical [2] Rock x2 [3] Jazz x1", Program.Screen());
        ui.CycleSongListLeft();
        ui.CycleSongListLeft();
        Assert.Contains("song buttons: [1] Jazz x1 [2] Pop x1 [3] Classical", Program.Screen());
    }

    [Fact]
    public void TurningATowerOffGivesItsSongBackAndStopsItsAudio()
    {
        UI_Manager ui = Level();
        TurnOn(ui, 1);
        ui.ClickedASongButton(2);
        ui.StopTransmitting();
        Assert.Equal(MusicType.Neutral, Tower(1).songType);
        Assert.False(Tower(1).audioForTower.isPlaying);
        Assert.Contains("tower 1 selected: off, song title \"\"\nsong buttons:\narrows hidden", Program.Screen());
        TurnOn(ui, 2);
        // Jazz had no run left in the pool, so it came back at the end. One right cycle brings it
        // to the front: Jazz, Rock, Rock, Pop, Classical.
        ui.CycleSongListRight();
        Assert.Contains("song buttons: [1] Jazz x1 [2] Rock x2", Program.Screen());
    }

    [Fact]
    public void CrowdWandersDancesToALikedSongAndStopsWhenItChanges()
    {
        UI_Manager ui = Level();
        Vector3 start = Fan(1).transform.position;
        // With no music playing, fan 1 still moves away from its start within three seconds.
        Run(3);
        Assert.NotEqual(start, Fan(1).transform.position);
        TurnOn(ui, 1);
        // Button 1 is Rock. After 15 s, fans 1 and 2 are expected to dance within 6.5 units of
        // tower 1.
        ui.ClickedASongButton(1);
        Run(15);
        Assert.True(Fan(1).dancingVisual.activeSelf && Fan(2).dancingVisual.activeSelf);
        Assert.InRange(Vector3.Distance(Fan(1).transform.position, Tower(1).transform.position), 0, 6.5f);
        // Switching to Jazz should stop both fans on the next frame, with fan 1 back on its
        // neutral visual.
        ui.ClickedASongButton(2);
        Run(FrameTime);
        Assert.False(Fan(1).dancingVisual.activeSelf || Fan(2).dancingVisual.activeSelf);
        Assert.True(Fan(1).neutralVisual.activeSelf);

        // A fan whose start zone already plays its song on its first frame.
        AIBrain late = new GameObject("Late Fan", typeof(NavMeshAgent)).AddComponent<AIBrain>();
        late.agent = late.GetComponent<NavMeshAgent>();
        // Tower 1 is already playing Jazz from the click above, so the zone matches this fan's
        // only attracted type from its first frame.
        late.startZone = Tower(1);
        late.attractTypes = new[] { MusicType.Jazz };
        late.fleeTypes = new MusicType[0];
        // One object serves as both visuals, and fan 1's animator as both animators, so only the
        // fan's position is checked.
        late.neutralVisual = late.dancingVisual = new GameObject("Visual");
        late.neutralAnimator = late.dancingAnimator = Fan(1).neutralAnimator;
        Run(10);
        Assert.InRange(Vector3.Distance(late.transform.position, Tower(1).transform.position), 0, 6.5f);

        // A fan that runs to a far zone playing its song dances only once there.
        ui = Level();
        TurnOn(ui, 1);
        ui.ClickedASongButton(2);
        TurnOn(ui, 2);
        // Tower 1 plays Jazz and tower 2 static. One second in, fan 3 is not yet dancing, and by
        // 11 s it is near tower 1 and dancing.
        Run(1);
        Assert.False(Fan(3).dancingVisual.activeSelf);
        Run(10);
        Assert.True(Fan(3).dancingVisual.activeSelf);
        Assert.InRange(Vector3.Distance(Fan(3).transform.position, Tower(1).transform.position), 0, 6.5f);
    }

    [Fact]
    public void CrowdFleesToTheNearestZoneNotPlayingAFearedSong()
    {
        UI_Manager ui = Level();
        TurnOn(ui, 2);
        // Static on tower 2 sends fan 3 to tower 1 within a frame, and it arrives within 12 units
        // in 10 s.
        Run(FrameTime);
        Assert.Same(Tower(1), Fan(3).CurrentNavigationZone);
        Run(10);
        Assert.InRange(Vector3.Distance(Fan(3).transform.position, Tower(1).transform.position), 0, 12);

        ui = Level();
        TurnOn(ui, 1);
        TurnOn(ui, 2);
        Run(FrameTime);
        // With towers 1 and 2 both on static, tower 3 becomes fan 3's target.
        Assert.Same(Tower(3), Fan(3).CurrentNavigationZone);

        // With no safe zone left, it runs away from its own.
        ui = Level();
        TurnOn(ui, 1);
        TurnOn(ui, 3);
        // Fan 3 is placed at x = 8 before the last tower turns on. After 5 s it keeps tower 2 as
        // its zone but has moved past x = 12.
        Fan(3).transform.position = new Vector3(8, 0, 0);
        TurnOn(ui, 2);
        Run(5);
        Assert.Same(Tower(2), Fan(3).CurrentNavigationZone);
        Assert.True(Fan(3).transform.position.x > 12);
    }

    [Fact]
    public void ZoneTriggerGivesItsZoneToTheCharacterWithNone()
    {
        Level();
        // Fan 4 starts without a zone and should pick up tower 3 within 10 s.
        Assert.True(Fan(4).CurrentNavigationZone == null);
        Run(10);
        Assert.Same(Tower(3), Fan(4).CurrentNavigationZone);
    }

    [Fact]
    public void WholeCrowdDancingLoadsTheNextSceneAfterTheDelay()
    {
        UI_Manager ui = Level();
        TurnOn(ui, 1);
        TurnOn(ui, 3);
        TurnOn(ui, 2);
        // Tower 2 was selected last, so button 2 sets its song. Tower 1 then takes button 1 and
        // tower 3 button 2, each from the pool as it stands after the earlier choices.
        ui.ClickedASongButton(2);
        Tower(1).ClickedTowerButton();
        ui.ClickedASongButton(1);
        Tower(3).ClickedTowerButton();
        ui.ClickedASongButton(2);
        // Steps one frame at a time until every fan dances, capped at 900 frames (30 s), so the
        // delay counts from that frame. The level is still loaded after 2.9 s, and the title is
        // loaded by 3.2 s.
        for (int frame = 0; frame < 900 && !System.Array.TrueForAll(LevelManager.instance.AIAgents, fan => fan.dancingVisual.activeSelf); frame++)
        {
            Run(FrameTime);
        }
        Run(2.9f);
        Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
        Run(0.3f);
        Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WaveVisualFollowsTheSelectedTowersLoudness()
    {
        UI_Manager ui = Level();
        TurnOn(ui, 1);
        ui.ClickedASongButton(1);
        Run(FrameTime);
        // Rock on the selected tower gives these values after one frame. Stopping the audio
        // returns the visual to scale 1.00 and alpha 0.50 on the next frame.
        Assert.Contains("wave visual scale 1.21, alpha 0.92", Program.Screen());
        Tower(1).audioForTower.Stop();
        Run(FrameTime);
        Assert.Contains("wave visual scale 1.00, alpha 0.50", Program.Screen());
    }

    [Fact]
    public void PulseGrowsFadesAndStartsAgain()
    {
        Level();
        Tower(1).ClickedTowerButton();
        Image image = Scenes.pulse.GetComponent<Image>();
        // Half a second after selection, the square pulse is about 118 wide and mostly faded. 0.3
        // s later it is back at 75 to 80 and nearly opaque, so it has started again.
        Run(FrameTime + 0.5f);
        Assert.InRange(image.rectTransform.sizeDelta.x, 117, 119);
        Assert.Equal(image.rectTransform.sizeDelta.x, image.rectTransform.sizeDelta.y);
        Assert.InRange(image.color.a, 0.1f, 0.2f);
        Run(0.3f);
        Assert.InRange(image.rectTransform.sizeDelta.x, 75, 80);
        Assert.InRange(image.color.a, 0.9f, 1);
    }

    [Fact]
    public void MainMenuShowsItsPanelAndHidesTheTowerPanel()
    {
        UI_Manager ui = Level();
        Tower(1).ClickedTowerButton();
        // Opening the main menu while a tower is selected should swap the panels.
        ui.LoadMainMenu();
        Assert.True(ui.mainMenuUI.activeSelf);
        Assert.False(ui.inGameUI.activeSelf);
    }

    [Fact]
    public void SongListGivesTwentyFiveCopiesForMinusOneAndNoneForOtherNegatives()
    {
        Level();
        // Replaces the list after the level has loaded. -1 expands to 25 Rocks, -2 gives no Jazz
        // and 2 gives two Pops, 27 in all.
        LevelManager.instance.levelMusicList = new[]
        {
            new LevelManager.LevelMusic { song = MusicType.Rock, numInventory = -1 },
            new LevelManager.LevelMusic { song = MusicType.Jazz, numInventory = -2 },
            new LevelManager.LevelMusic { song = MusicType.Pop, numInventory = 2 },
        };
        List<MusicType> songs = LevelManager.instance.songListToPassToUI();
        Assert.Equal(27, songs.Count);
        Assert.Equal(25, songs.FindAll(song => song == MusicType.Rock).Count);
        Assert.DoesNotContain(MusicType.Jazz, songs);
    }

    [Fact]
    public void OneOtherTowerWithAClipGetsATenth()
    {
        UI_Manager ui = Level();
        TurnOn(ui, 1);
        // Tower 1 is the only other tower with a clip, so it drops to 0.1, against the 0.05 each
        // gets when three towers play.
        Tower(2).ClickedTowerButton();
        Assert.Equal(0.1f, Tower(1).audioForTower.volume);
    }
}

using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the title, takes typed commands as the player's clicks, runs frames of
/// 1/30 s and prints what the screen shows.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 30;

    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Load(Scenes.Title);
        Engine.Frame(FrameTime);
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) { continue; }
            if (!Click(words)) { Console.WriteLine("not on screen: " + line.Trim()); continue; }
            // The screen shows a click once the next frame has run.
            if (words[0] != "wait") { Engine.Frame(FrameTime); }
            Console.Write(Screen());
        }
    }

    // Runs the command when what it clicks is on screen; false changes nothing.
    static bool Click(string[] words)
    {
        bool inLevel = SceneManager.GetActiveScene().name == Scenes.Level;
        UI_Manager ui = UI_Manager._UIManager;
        int number = 0;
        bool numbered = words.Length > 1 && int.TryParse(words[1], out number) && number >= 1 && number <= 3;
        switch (words[0])
        {
            case "wait" when words.Length > 1 && float.TryParse(words[1], out float seconds):
                for (int frame = (int)Math.Round(seconds / FrameTime); frame > 0; frame--) { Engine.Frame(FrameTime); }
                return true;
            case "tap" when SceneManager.GetActiveScene().name == Scenes.Title:
                Scenes.menuButton.gameObject.SendMessage("OnMouseDown");
                return true;
            case "tower" when inLevel && numbered:
                Tower(number).ClickedTowerButton();
                return true;
            case "on" when inLevel && Shows(ui.buttonOffVisual):
                ui.StartTransmittingStatic();
                return true;
            case "off" when inLevel && Shows(ui.buttonOnVisual):
                ui.StopTransmitting();
                return true;
            case "song" when inLevel && numbered && Shows(ui.musicButtonSprites[number - 1].gameObject):
                ui.ClickedASongButton(number);
                return true;
            case "left" when inLevel && Shows(ui.cycleLeftButton):
                ui.CycleSongListLeft();
                return true;
            case "right" when inLevel && Shows(ui.cycleRightButton):
                ui.CycleSongListRight();
                return true;
            case "menu" when inLevel:
                ui.LoadMainMenu();
                return true;
        }
        return false;
    }

    static TransmissionZone Tower(int number) => (TransmissionZone)LevelManager.instance.navigationZones[number - 1];
    static bool Shows(GameObject part) => part.activeInHierarchy;
    static string Shown(GameObject part) => Shows(part) ? "shown" : "hidden";
    static string Paint(Color color) => $"({color.r:0.##}, {color.g:0.##}, {color.b:0.##}, {color.a:0.##})";

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        string scene = SceneManager.GetActiveScene().name;
        screen.AppendLine("== scene " + scene);
        if (scene == Scenes.Title)
        {
            SimpleTitleScreen title = Scenes.titleScreen;
            screen.Append($"title scale {title.titleImage.transform.localScale.x:0.00}, waves");
            for (int i = 0; i < 3; i++) { screen.Append(Shows(title.waveImages[i].gameObject) ? " " + (i + 1) : " -"); }
            screen.AppendLine($", tap prompt alpha {title.tapToStart.color.a:0.00}");
            return screen.ToString();
        }
        if (scene != Scenes.Level) { return screen.ToString(); }

        UI_Manager ui = UI_Manager._UIManager;
        NavigationZone[] towers = LevelManager.instance.navigationZones;
        screen.AppendLine($"main menu {Shown(ui.mainMenuUI)}, tower panel {Shown(ui.inGameUI)}");
        if (Shows(ui.inGameUI))
        {
            screen.AppendLine($"tower {Array.IndexOf(towers, ui.currentTower) + 1} selected: {(Shows(ui.buttonOnVisual) ? "on" : "off")}, song title \"{ui.songTitleText.text}\"");
            screen.Append("song buttons:");
            for (int i = 0; i < 3; i++)
            {
                Image button = ui.musicButtonSprites[i];
                if (!Shows(button.gameObject)) { continue; }
                screen.Append($" [{i + 1}] {button.sprite.name}");
                if (Shows(ui.musicButtonText[i].gameObject)) { screen.Append(" x" + ui.musicButtonText[i].text); }
                if (button.rectTransform.localScale.x > 1) { screen.Append(" (enlarged)"); }
            }
            screen.AppendLine();
            screen.AppendLine($"arrows {Shown(ui.cycleLeftButton)}, all songs in use {Shown(ui.allSongsInUseText)}, turn on tower {Shown(ui.turnOnTowerText)}");
            Image wave = ui.uiTransmitWaveVisual.GetComponent<Image>();
            if (Shows(wave.gameObject)) { screen.AppendLine($"wave visual scale {wave.rectTransform.localScale.x:0.00}, alpha {wave.color.a:0.00}"); }
            Image pulse = Scenes.pulse.GetComponent<Image>();
            if (Shows(pulse.gameObject)) { screen.AppendLine($"turn on tower pulse width {pulse.rectTransform.sizeDelta.x:0}, alpha {pulse.color.a:0.00}"); }
        }
        for (int i = 0; i < towers.Length; i++)
        {
            TransmissionZone tower = (TransmissionZone)towers[i];
            AudioSource audio = tower.audioForTower;
            screen.AppendLine($"tower {i + 1}: {tower.songType}, volume {audio.volume:0.00}, {(audio.isPlaying ? "playing" : "silent")}, particles {Paint(tower.soundParticles[0].main.startColor.color)}");
        }
        foreach (AIBrain brain in LevelManager.instance.AIAgents)
        {
            Vector3 at = brain.transform.position;
            int zone = Array.IndexOf(towers, brain.CurrentNavigationZone) + 1;
            screen.AppendLine($"{brain.gameObject.name} at ({at.x:0.0}, {at.z:0.0}), zone {(zone > 0 ? zone.ToString() : "none")}{(brain.dancingVisual.activeSelf ? ", dancing" : "")}");
        }
        return screen.ToString();
    }
}

/*
 * Drives the tower-music panel: a scene singleton keeps a pool of song entries for the level, lets
 * the player pick the song a clicked tower plays, and keeps the pool in step by taking an entry
 * out when a tower starts a song and putting one back when it stops. LoadGameMenu fills the pool,
 * ClickedATower picks the tower that every later call acts on, and the button handlers route
 * through ChangeSong, which swaps the tower's clip and particle color and then redraws through
 * ShowSongOptions. The order of the pool decides what the three song buttons show, and the cycle
 * handlers rotate it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_Manager : MonoBehaviour
{
    public GameObject mainMenuUI;
    public GameObject winUI;
    public GameObject inGameUI;
    public GameObject uiTransmitWaveVisual;
    public GameObject buttonOffVisual;
    public GameObject buttonOnVisual;
    public GameObject cycleLeftButton;
    public GameObject cycleRightButton;
    public Image[] musicButtonSprites;
    public Text[] musicButtonText;
    public Text songTitleText;
    public GameObject allSongsInUseText;
    public GameObject turnOnTowerText;

    /// <summary>
    /// Set by the first instance's Awake; any later instance leaves it pointing at the first.
    /// </summary>
    public static UI_Manager _UIManager;

    /// <summary>
    /// Pool of song entries not yet on a tower, one per allowed song, so a type listed twice in
    /// songsAllowed gives two entries. Order matters because ShowSongOptions reads it from the
    /// front.
    /// </summary>
    List<SongManager.Song> levelSongList;

    [HideInInspector]
    public TransmissionZone currentTower;

    bool gameMenuTween = false;

    /// <summary>
    /// Song behind each of the three buttons, index 0 for button 1; filled by ShowSongOptions and
    /// read by ClickedASongButton.
    /// </summary>
    SongManager.Song[] currentSongButtons;
    /// <summary>
    /// Scale of the first button at Start, used as the normal size for all three so the enlarged
    /// highlight can be undone.
    /// </summary>
    Vector2 buttonScale;

    Music_BouncePulseTest transmitter;

    public void Awake()
    {
        if(_UIManager == null)
        {
            _UIManager = this;
        }
    }

    // Start is called before the first frame update
    public void Start()
    {
        currentSongButtons = new SongManager.Song[3];
        buttonScale = musicButtonSprites[0].rectTransform.localScale;
        transmitter = uiTransmitWaveVisual.GetComponent<Music_BouncePulseTest>();
    }

    // Update is called once per frame
    public void Update()
    {
        
    }

    public void LoadMainMenu()
    {
        mainMenuUI.SetActive(true);
        inGameUI.SetActive(false);
    }

    public void LoadGameMenu(List<MusicType> songsAllowed)
    {
        // Hides the panel until a tower is clicked; building a new list here drops any pool left
        // over from an earlier level.
        inGameUI.SetActive(false);
        levelSongList = new List<SongManager.Song>();
        foreach(MusicType song in songsAllowed)
        {
            levelSongList.Add(SongManager._SongManager.returnSong(song));
        }
    }

    public void ClickedATower(TransmissionZone clickedTower)
    {
        currentTower = clickedTower;
        // Points the on-screen wave at this tower's AudioSource, so it follows whatever that tower
        // plays.
        transmitter.audioToBounceTo = currentTower.audioForTower;
        if(!inGameUI.activeSelf)
            inGameUI.SetActive(true);
        turnOnTowerText.SetActive(false);
        // Neutral means the tower is off, so the off button and the hint show with no song
        // choices.
        if(clickedTower.songType != MusicType.Neutral)
        {
            uiTransmitWaveVisual.SetActive(true);
            buttonOffVisual.SetActive(false);
            buttonOnVisual.SetActive(true);
            songTitleText.text = SongManager._SongManager.returnSong(clickedTower.songType).name;
            ShowSongOptions();
        }
        else
        {
            uiTransmitWaveVisual.SetActive(false);
            buttonOffVisual.SetActive(true);
            buttonOnVisual.SetActive(false);
            turnOnTowerText.SetActive(true);
            songTitleText.text = string.Empty;
            foreach (Image song in musicButtonSprites)
            {
                song.gameObject.SetActive(false);
            }
            cycleLeftButton.SetActive(false);
            cycleRightButton.SetActive(false);
        }
    }

    public void ClickedASongButton(int buttonNum)
    {
        SongManager.Song newSong = null;
        // Buttons are numbered from 1; any number other than 1 or 2 maps to the third slot.
        if(buttonNum == 1)
        {
            newSong = currentSongButtons[0];
        }
        else if (buttonNum == 2)
        {
            newSong = currentSongButtons[1];
        }
        else
        {
            newSong = currentSongButtons[2];
        }

        // ChangeSong must see the tower's old type to put that song back in the pool, so the new
        // type is written only after it.
        ChangeSong(currentTower.songType, newSong.songEnum);
        currentTower.songType = newSong.songEnum;
        songTitleText.text = newSong.name;
        ShowSongOptions();
    }

    public void StartTransmittingStatic()
    {
        // ChangeSong is told the tower was Neutral, so whatever it held is not put back into the
        // pool.
        SongManager.Song staticSong = SongManager._SongManager.returnSong(MusicType.Static);
        //Set Current tower to stat
        currentTower.songType = staticSong.songEnum;
        songTitleText.text = SongManager._SongManager.returnSong(MusicType.Static).name;

        ChangeSong(MusicType.Neutral, MusicType.Static);
        buttonOnVisual.SetActive(true);
        buttonOffVisual.SetActive(false);
        uiTransmitWaveVisual.SetActive(true);
        turnOnTowerText.SetActive(false);
        ShowSongOptions();
    }

    public void StopTransmitting()
    {
        SongManager.Song neutralSong = SongManager._SongManager.returnSong(MusicType.Neutral);
        

        //Update song text
        songTitleText.text = string.Empty;

        // Runs before the type is reset, because ChangeSong returns the tower's current song to
        // the pool; with Neutral already set nothing would go back.
        ChangeSong(currentTower.songType, MusicType.Neutral);
        currentTower.songType = neutralSong.songEnum;

        // These run after ChangeSong, whose ShowSongOptions call may have shown buttons, so they
        // are hidden again here.
        buttonOffVisual.SetActive(true);
        buttonOnVisual.SetActive(false);
        uiTransmitWaveVisual.SetActive(false);
        cycleLeftButton.SetActive(false);
        cycleRightButton.SetActive(false);
        allSongsInUseText.SetActive(false);


        foreach (Image song in musicButtonSprites)
        {
            song.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the buttons by walking the pool in order and grouping consecutive equal entries into
    /// runs: the first three runs fill the buttons, each run's length becomes its count badge, and
    /// a fourth run turns on the cycle buttons. For [A, A, B, C, C, D] the buttons show A with 2, B
    /// with 1 and C with 2, and D enables cycling. Entries are compared with ==, and an equal entry
    /// that is not adjacent starts a new run.
    /// </summary>
    public void ShowSongOptions()
    {
        allSongsInUseText.SetActive(false);
        // An empty pool means every song is already on a tower.
        if (levelSongList.Count == 0)
        {
            foreach (Image song in musicButtonSprites)
            {
                song.gameObject.SetActive(false);
            }
            allSongsInUseText.SetActive(true);
            cycleLeftButton.SetActive(false);
            cycleRightButton.SetActive(false);
            return;
        }
        // Rebuilt on each call; slots with no song found stay null and their buttons hidden.
        currentSongButtons = new SongManager.Song[3];
        // Buttons 2 and 3 stay hidden unless the scan below finds a second or third run.
        musicButtonSprites[1].gameObject.SetActive(false);
        musicButtonSprites[2].gameObject.SetActive(false);
        SongManager.Song song1 = levelSongList[0];
        currentSongButtons[0] = song1;
        // Starts at 0 because the loop begins at index 0 and counts song1 itself, so a lone first
        // entry gives 1.
        int duplicatesOfFirstSong = 0;

        //Set song 1
        musicButtonSprites[0].sprite = song1.cdArt;
        musicButtonSprites[0].gameObject.SetActive(true);

        //Song 2
        SongManager.Song song2 = null;
        int duplicatesOfSecondSong = 0;

        //Song 3
        SongManager.Song song3 = null;
        int duplicatesOfThirdSong = 0;

        //Check for additional duplicates
        int duplicateChecker = 1;
        // duplicateChecker is the run being filled: 1 to 3 for the buttons, 4 once a fourth run
        // starts, which ends the scan.
        for(int i = 0; i < levelSongList.Count; i++)
        {
            if(duplicateChecker == 1)
            {
                //Current song is the same as the last song, move on
                if(levelSongList[i] == song1)
                {
                    duplicatesOfFirstSong++;
                }
                else if(levelSongList[i] != song1)
                {
                    //Set duplicate checker to 2 since there's an additional song
                    duplicateChecker = 2;

                    //Set to a new song
                    song2 = levelSongList[i];
                    currentSongButtons[1] = song2;
                    //Set button to that
                    musicButtonSprites[1].sprite = song2.cdArt;
                    musicButtonSprites[1].gameObject.SetActive(true);
                    //Add to the duplicate for second song counter
                    duplicatesOfSecondSong++;
                }
            }
            else if (duplicateChecker == 2)
            {
                //Current song is the same as the last song, move on
                if (levelSongList[i] == song2)
                {
                    duplicatesOfSecondSong++;
                }
                else if (levelSongList[i] != song2)
                {
                    //Set duplicate checker to 3 since there's an additional song
                    duplicateChecker = 3;

                    //Set to a new song
                    song3 = levelSongList[i];
                    currentSongButtons[2] = song3;
                    //Set button to that
                    musicButtonSprites[2].sprite = song3.cdArt;
                    musicButtonSprites[2].gameObject.SetActive(true);
                    //Add to the duplicate for third song counter
                    duplicatesOfThirdSong++;
                }
            }
            else if (duplicateChecker == 3)
            {
                //Current song is the same as the last song, move on
                if (levelSongList[i] == song3)
                {
                    duplicatesOfThirdSong++;
                }
                else if (levelSongList[i] != song3)
                {
                    //Set duplicate checker to 4 since there's an additional song
                    duplicateChecker = 4;

                    cycleLeftButton.SetActive(true);
                    cycleRightButton.SetActive(true);
                    //Break out of loop, all 3 songs have been found
                    break;
                }
            }
        }
        // Fewer than four runs fit on the buttons, so cycling is hidden.
        if (duplicateChecker <= 3)
        {
            cycleLeftButton.SetActive(false);
            cycleRightButton.SetActive(false);
        }
        //Set duplicates
        if (duplicatesOfFirstSong > 0 && duplicatesOfFirstSong < 10)
        {
            // Badges show counts from 1 to 9; a count of 0 (no such run) or 10 and above hides the
            // badge, which is the parent object of the text.
            musicButtonText[0].text = duplicatesOfFirstSong.ToString();
            musicButtonText[0].transform.parent.gameObject.SetActive(true);
        }
        else
        {
            musicButtonText[0].transform.parent.gameObject.SetActive(false);
        }
        if (duplicatesOfSecondSong > 0 && duplicatesOfSecondSong < 10)
        {
            musicButtonText[1].text = duplicatesOfSecondSong.ToString();
            musicButtonText[1].transform.parent.gameObject.SetActive(true);
        }
        else
        {
            musicButtonText[1].transform.parent.gameObject.SetActive(false);
        }
        if (duplicatesOfThirdSong > 0 && duplicatesOfThirdSong < 10)
        {
            musicButtonText[2].text = duplicatesOfThirdSong.ToString();
            musicButtonText[2].transform.parent.gameObject.SetActive(true);
        }
        else
        {
            musicButtonText[2].transform.parent.gameObject.SetActive(false);
        }

        //Set the size of buttons back to normal
        musicButtonSprites[0].rectTransform.localScale = buttonScale;
        // All three are reset first so only one button stays enlarged after the tower's song
        // changes.
        musicButtonSprites[1].rectTransform.localScale = buttonScale;
        musicButtonSprites[2].rectTransform.localScale = buttonScale;

        //Set the current song button size larger than the rest.
        if (currentTower.songType == song1.songEnum)
        {
            // The button whose song the tower plays grows by 1.2, e.g. a scale of (1, 1) becomes
            // (1.2, 1.2); if that song is on no button, none grows.
            musicButtonSprites[0].rectTransform.localScale = new Vector2(buttonScale.x * 1.2f, buttonScale.y * 1.2f);
        }
        else if (song2 != null && currentTower.songType == song2.songEnum)
        {
            musicButtonSprites[1].rectTransform.localScale = new Vector2(buttonScale.x * 1.2f, buttonScale.y * 1.2f);
        }
        else if (song3 != null && currentTower.songType == song3.songEnum)
        {
            musicButtonSprites[2].rectTransform.localScale = new Vector2(buttonScale.x * 1.2f, buttonScale.y * 1.2f);
        }
    }

    /// <summary>
    /// Moves every entry with the last entry's type to the front, so that group becomes the first
    /// button. For [A, B, C, A] both A entries come out and are inserted at 0, giving [A, A, B, C].
    /// Throws on an empty pool because the index Count - 1 is -1.
    /// </summary>
    public void CycleSongListRight()
    {
        SongManager.Song lastSong = levelSongList[levelSongList.Count - 1];
        List<SongManager.Song> lastSongList = new List<SongManager.Song>();
        // Walking backwards keeps removals from shifting entries not yet checked.
        for(int i = levelSongList.Count - 1; i >= 0; i--)
        {
            if(levelSongList[i].songEnum == lastSong.songEnum)
            {
                //Save to list, remove at end
                lastSongList.Add(levelSongList[i]);
                levelSongList.Remove(levelSongList[i]);
            }
        }
        for(int i = 0; i < lastSongList.Count; i++)
        {
            levelSongList.Insert(0, lastSongList[i]);
        }



        ShowSongOptions();
    }

    /// <summary>
    /// Moves every entry with the first entry's type to the end, e.g. [A, B, A, C] becomes [B, C,
    /// A, A]; throws on an empty pool.
    /// </summary>
    public void CycleSongListLeft()
    {
        SongManager.Song firstSong = levelSongList[0];
        List<SongManager.Song> firstSongList = new List<SongManager.Song>();
        for (int i = levelSongList.Count - 1; i >= 0; i--)
        {
            if (levelSongList[i].songEnum == firstSong.songEnum)
            {
                //Save to list, remove at end
                firstSongList.Add(levelSongList[i]);
                levelSongList.Remove(levelSongList[i]);
            }
        }
        for (int i = 0; i < firstSongList.Count; i++)
        {
            levelSongList.Add(firstSongList[i]);
        }



        ShowSongOptions();
    }

    /// <summary>
    /// Needs currentTower set. Static and Neutral never go back into the pool; any other outgoing
    /// song gets a new entry from SongManager, placed just before the first entry of its type so
    /// its run stays together, or appended if none is left. Example: pool [B, C], tower on A
    /// switching to B: A is appended to give [B, C, A], then one B is removed to leave [C, A].
    /// </summary>
    public void ChangeSong(MusicType currentSong, MusicType songToSwitchTo)
    {
        if(currentSong != MusicType.Static && currentSong != MusicType.Neutral)
        {
            bool alreadyshowing = false;
            for (int i = 0; i < levelSongList.Count; i++)
            {
                if(levelSongList[i].songEnum == currentSong)
                {
                    levelSongList.Insert(i, SongManager._SongManager.returnSong(currentSong));
                    alreadyshowing = true;
                    break;
                }
            }
            if(alreadyshowing == false)
            {
                levelSongList.Add(SongManager._SongManager.returnSong(currentSong));
            }
        }

        //Remove the next song in queue
        if(songToSwitchTo != MusicType.Neutral)
        {
            // Removes only the first entry of the target type, one per tower; if none is there the
            // pool is unchanged and the song still plays.
            for (int i = 0; i < levelSongList.Count; i++)
            {
                if (levelSongList[i].songEnum == songToSwitchTo)
                {
                    levelSongList.Remove(levelSongList[i]);
                    break;
                }
            }
            currentTower.audioForTower.clip = SongManager._SongManager.returnSong(songToSwitchTo).music;
            if (!currentTower.audioForTower.isPlaying)
            {
                currentTower.audioForTower.Play();
            }
        }
        else
        {
            // Neutral turns the tower off, so playback stops and the clip is cleared.
            currentTower.audioForTower.Stop();
            currentTower.audioForTower.clip = null;
            if (!currentTower.audioForTower.isPlaying)
            {
                currentTower.audioForTower.Play();
            }
        }

        //Change the particle color
        currentTower.ChangeParticleColor(songToSwitchTo);

        // Redraws from the updated pool; ClickedASongButton redraws again after it sets the
        // tower's new type, which the highlight reads.
        ShowSongOptions();
    }



}

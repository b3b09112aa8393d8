/*
 * Holds the level's zones, agents and music stock, and exposes itself through the static instance
 * for the other components. AIBrain dancing changes move the score up and down. Once the score
 * reaches the number of agents, a single win transition plays a sound, waits, and loads the next
 * scene. Towers call it to lower every tower's volume and particle brightness before raising their
 * own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public NavigationZone[] navigationZones;
    public AIBrain[] AIAgents;

    public LevelMusic[] levelMusicList;

    public AudioSource audioSource;
    public AudioClip scoreUpSound;
    public AudioClip scoreDownSound;
    public AudioClip winSound;

    public string nextLevelName;

    /// <summary>
    /// Set in Start only when empty, so the first LevelManager to start keeps the role.
    /// </summary>
    public static LevelManager instance;

    public float winTransitionDelay = 3f;

    /// <summary>
    /// Counts agents currently dancing; changed only through IncreaseScoreByOne and
    /// DecreaseScoreByOne.
    /// </summary>
    private int score = 0;
    private bool winTransitionStarted;

    [System.Serializable]
    public class LevelMusic
    {
        public MusicType song;
        public int numInventory;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (instance==null)
        {
            instance = this;
        }

        // Needs instance already set by other scripts before they call back; the UI receives the
        // expanded song list built below.
        UI_Manager._UIManager.LoadGameMenu(songListToPassToUI());
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is set at the start of the coroutine, so the win transition starts only once
        // even though this test stays true on later frames.
        if (score >= AIAgents.Length && !winTransitionStarted)
        {
            StartCoroutine(DoWinTransition());
        }
    }

    public void IncreaseScoreByOne()
    {
        audioSource.PlayOneShot(scoreUpSound);
        score ++;
    }
    public void DecreaseScoreByOne()
    {
        audioSource.PlayOneShot(scoreDownSound);
        score--;
    }

    IEnumerator DoWinTransition()
    {
        winTransitionStarted = true;
        bool minSceneTransitionDelayPassed = false;

        while (!minSceneTransitionDelayPassed)
        {
            audioSource.PlayOneShot(winSound);
            // The loop body runs once: the win sound plays, the delay passes, then the flag ends
            // the loop.
            yield return new WaitForSeconds(winTransitionDelay);
            minSceneTransitionDelayPassed = true;
            yield return null;
        }

        // Waits for the asynchronous load to finish, one frame at a time.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(nextLevelName);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    public List<MusicType> songListToPassToUI()
    {
        List<MusicType> allSongList = new List<MusicType>();

        // Each entry adds numInventory copies of its song, and -1 adds 25 copies. Any other
        // negative value adds none. Example: {A,2} and {B,-1} give 2 A followed by 25 B, 27 in
        // all.
        for (int i = 0; i < levelMusicList.Length; i ++)
        {
            int listQuantity = levelMusicList[i].numInventory;

            if (listQuantity >= 0)
            {
                for (int k = listQuantity; k > 0; k -= 1)
                {
                    allSongList.Add(levelMusicList[i].song);
                }
            }

            else if (listQuantity == -1)
            {
                for (int k = 25; k > 0; k -= 1)
                {
                    allSongList.Add(levelMusicList[i].song);
                }
            }
        }
        return allSongList;
    }

    /// <summary>
    /// Every tower with a clip shares 0.1 volume, dividing by one less than their count since the
    /// clicked tower is set louder afterward, and by at least one. Example: 3 clips give 0.05 each;
    /// exactly one clip gets 0.1.
    /// </summary>
    public void SetAllVolumeLow()
    {
        int count = 0;
        foreach (TransmissionZone navigationZone in navigationZones)
        {
            if (navigationZone.audioForTower.clip != null) { count++; }
        }
        // Lowering the count by one leaves room for the clicked tower, which ClickedTowerButton
        // sets to 0.8 afterward.
        count = count - 1;
        float vol = 0.1f / Mathf.Max(count, 1);
        foreach (TransmissionZone navigationZone in navigationZones)
        {
            if (navigationZone.audioForTower.clip != null)
            {
                navigationZone.audioForTower.volume = vol;
            }
        }
    }

    /// <summary>
    /// Dims every zone's particles, including the clicked tower, which then calls HighParticles on
    /// itself.
    /// </summary>
    public void TurnDownAllParticles()
    {
        foreach (TransmissionZone navigationZone in navigationZones)
        {
            navigationZone.LowParticles();
        }
    }
}

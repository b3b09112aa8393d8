/*
 * Runs the title screen animation as a three-state timer machine. After a 0.5 second blank, the
 * title scales up from zero, then holds for a second. After that, three wave images light up in
 * sequence on a repeating 1.6 second cycle. At the end of the first full cycle, the "tap to start"
 * image begins fading in, and it keeps fading in while the waves keep cycling.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleTitleScreen : MonoBehaviour
{
    public Image[] waveImages;
    public Image titleImage;
    public Image tapToStart;

    /// <summary>
    /// Public, so the state set in the inspector decides where the sequence starts.
    /// </summary>
    public titleStates state;
    private float timer = 0;

    private bool fadeInstructions;

    public enum titleStates {blank, title, cycleWaves}

    public void Start()
    {
        // Starts the title at zero size so the title state can grow it.
        titleImage.transform.localScale = Vector3.zero;    
    }

    void Update()
    {
        switch (state)
        {
            case titleStates.blank:
                timer += Time.deltaTime;
                if (timer > .5f)
                {
                    timer = 0;
                    state = titleStates.title;
                }
                break;
            case titleStates.title:
            
                float scale = titleImage.gameObject.transform.localScale.x;
                // Grows at 2.5 per second, so reaching full size from zero takes 0.4 seconds.
                scale += (Time.deltaTime * 2.5f);
                if (scale >= 1) 
                {
                    scale = 1; 
                    // The timer only runs once the title is at full size, so the one second hold
                    // starts after the growth ends.
                    timer += Time.deltaTime; 
                    if (timer > 1) 
                    { 
                        state = titleStates.cycleWaves; 
                        timer = 0; 
                    }
                }

                titleImage.gameObject.transform.localScale = new Vector3(scale, scale, scale);
                break;

            case titleStates.cycleWaves:

                timer += Time.deltaTime;
                // Checked from the longest time down. 0 to 0.4 s shows no wave, 0.4 to 0.8 s shows
                // one, 0.8 to 1.2 s shows two, and after 1.2 s shows three. At 1.6 s the cycle
                // restarts.
                if (timer > 1.2f) 
                {
                    waveImages[0].gameObject.SetActive(true);
                    waveImages[1].gameObject.SetActive(true);
                    waveImages[2].gameObject.SetActive(true);
                    if (timer >= 1.6f)
                    {
                        timer = 0;
                        // Once set, this stays true, so the fade continues through every later
                        // cycle.
                        fadeInstructions = true;
                    }
                }
                else if (timer > .8f) 
                {
                    waveImages[0].gameObject.SetActive(true);
                    waveImages[1].gameObject.SetActive(true);
                    waveImages[2].gameObject.SetActive(false);
                }
                else if (timer > .4f) 
                {
                    waveImages[0].gameObject.SetActive(true);
                    waveImages[1].gameObject.SetActive(false);
                    waveImages[2].gameObject.SetActive(false);
                }
                else 
                {
                    waveImages[0].gameObject.SetActive(false);
                    waveImages[1].gameObject.SetActive(false);
                    waveImages[2].gameObject.SetActive(false);
                }

                break;
        }

        if (fadeInstructions)
        {
            float alpha = tapToStart.color.a;
            Color fadeColor = tapToStart.color;
            // Adds 0.5 alpha per second, capped at 1, so a fully transparent image becomes opaque
            // in two seconds.
            alpha += Time.deltaTime / 2;
            if (alpha >= 1) { alpha = 1; }
            fadeColor.a = alpha;
            tapToStart.color = fadeColor;

        }
    }
}

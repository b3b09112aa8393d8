/*
 * Loops a UI Image through a growing, fading ring pulse. Its size scales between 0.75 and 1.25 of
 * its starting width, and it fades out as it grows.
 */
using UnityEngine;
using UnityEngine.UI;

public class PolishPulse : MonoBehaviour
{
    Image img; 
    float defSize;
    float currentSize = 1f;

    public void Start()
    {
        img = GetComponent<Image>();
        defSize = img.rectTransform.sizeDelta.x;

    }

    void Update()
    {
        // The size grows by one third per second, so a full 0.75 to 1.25 cycle takes 1.5 seconds.
        currentSize += (Time.deltaTime / 3);
        if (currentSize >= 1.25f)
        {
            currentSize = .75f;
        }

        img.rectTransform.sizeDelta = new Vector2(currentSize * defSize, currentSize * defSize);
        Color imgColor = img.color;
        // Alpha runs from 1 at size 0.75 to 0 at 1.25. The starting size of 1 gives 0.5.
        imgColor.a = 1 - ((currentSize - .75f) / .5f);
        img.color = imgColor;
    }
}

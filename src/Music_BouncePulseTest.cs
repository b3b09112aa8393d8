/*
 * Pulses a UI Image with the loudness of an AudioSource. Each frame it takes the RMS of the latest
 * 512 output samples and grows and brightens the image by it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Music_BouncePulseTest : MonoBehaviour
{
	private float rmsValue;
	private float dbValue;
	public AudioSource audioToBounceTo;
	public Image myUIObject;

	private float[] samples;
	private int qSamples = 512;
	private float refValue = 0.1f;
	private float volume = 3.0f;

	void Start()
	{
		// Replaces any assigned image with the Image on this object.
		myUIObject = GetComponent<Image>();
		samples = new float[qSamples];
	}

	public void GetVolume()
	{
		audioToBounceTo.GetOutputData(samples, 0);
		float sum = 0;
		for (int i = 0; i < qSamples; i++)
		{
			sum += samples[i] * samples[i];
		}

		rmsValue = Mathf.Sqrt(sum / qSamples);
		// Converts RMS to decibels relative to refValue, clamped at -160 so silence does not
		// produce negative infinity.
		dbValue = 20 * Mathf.Log10(rmsValue / refValue);
		if (dbValue < -160) dbValue = -160;
	}

	void Update()
	{
		GetVolume();

		Vector3 scale = myUIObject.rectTransform.localScale;

		// Scale is 1 + 0.75 × RMS. Example: an RMS of 0.2 gives 1.15, and the alpha below becomes
		// 0.5 + 1.5 × 0.2 = 0.8.
		scale.x = (volume * rmsValue / 4) + 1;
		scale.y = (volume * rmsValue / 4) + 1;

		myUIObject.rectTransform.localScale = scale;

		Color color = myUIObject.color;
		color.a = ((volume * rmsValue / 2) + 0.5f);
		myUIObject.color = color;
	}
}

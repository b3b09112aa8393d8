/*
 * Holds the track list and lets other scripts look up a song's clip, art and particle color by its
 * MusicType through the static _SongManager.
 */
using UnityEngine;
using System;

public class SongManager : MonoBehaviour 
{
	[Serializable]
	public class Song
	{
		public string name;
		public MusicType songEnum;
		public AudioClip music;
		public Sprite cdArt;
        public Color particleColor;

        public override string ToString()
        {
            return name;
        }
    }

	public Song[] trackList;

	public static SongManager _SongManager;

	public void Awake()
	{
		// The first SongManager to wake keeps the static reference.
		if (_SongManager == null) { _SongManager = this; }
	}

	public Song returnSong(MusicType enumName)
	{
		Song tempTrack = null;
		for (int i = 0; i < trackList.Length; i ++)
		{
			// Returns the first track with a matching enum, or null when none matches.
			if (enumName == trackList[i].songEnum) { tempTrack = trackList[i]; break; }
		}
		return tempTrack;
	}
}

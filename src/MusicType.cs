/// <summary>
/// Neutral is a switched-off tower, Static a tower's noise before a song is chosen, None stops a
/// tower's particles; the rest are the songs.
/// </summary>
public enum MusicType { Neutral, Static, None, Rock, Pop, Jazz, Classical }

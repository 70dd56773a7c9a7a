/// <summary>
/// Music tracks by name: none or EvilWays.
/// </summary>
public enum MusicNames { None, EvilWays }

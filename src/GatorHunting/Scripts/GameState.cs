/// <summary>
/// Game phases: loading, countdowns, racing, hunting, bait choice, finished, or none.
/// </summary>
public enum GameState { loading, Countdown, race_countDown, race_racing, race_over, Hunting, Finished, ChoosingBait, nothing }

/// <summary>
/// Gator kinds, with none first and lastGatorType at the end.
/// </summary>
public enum gatorTypes { none, small, normal, sneaky, fast, giant, thrasher, aggressive, lastGatorType }

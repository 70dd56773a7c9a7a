/// <summary>
/// Bait kinds with fixed values: none is 0, chicken_basic is 1.
/// </summary>
public enum baitTypes { none = 0, chicken_basic = 1 }

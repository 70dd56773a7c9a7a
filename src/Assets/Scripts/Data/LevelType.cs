/// <summary>
/// The three kinds of level: gator hunting, racing and the tutorial.
/// </summary>
public enum LevelType { GatorHunting, Racing, Tutorial }

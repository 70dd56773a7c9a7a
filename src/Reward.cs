/// <summary>
/// Serializable record pairing a name and ToolID with a float chance.
/// </summary>
[System.Serializable]
public class Reward{
  public string name = string.Empty;
  public string ToolID = string.Empty;
  public float chance = 0.0f;
}

/// <summary>
/// Vertical alignment: none or bottom.
/// </summary>
public enum AlignVertical { None, Bottom }

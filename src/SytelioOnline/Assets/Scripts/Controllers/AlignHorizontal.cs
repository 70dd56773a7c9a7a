/// <summary>
/// Horizontal alignment: none or right.
/// </summary>
public enum AlignHorizontal { None, Right }

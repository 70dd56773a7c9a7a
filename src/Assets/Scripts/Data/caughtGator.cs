/// <summary>
/// A caught gator's weight, length and type, as plain fields.
/// </summary>
public class caughtGator
{
	public int weight;
	public float length;
	public string type;
}

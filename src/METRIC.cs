/// <summary>
/// Global slot for the Metrics object KONTAGENT sends through; while it is null, KONTAGENT keeps
/// its events queued.
/// </summary>
public static class METRIC {
	public static Metrics m;
}

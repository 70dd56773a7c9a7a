/// <summary>
/// Pickup kinds given to a boat: cash, xp, repair and four others.
/// </summary>
public enum pickupTypes { cash, xp, repair, bigshot, noreload, autoCrit, speedup }

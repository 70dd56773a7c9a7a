/// <summary>
/// AI states: racing, moving to a trap or a gator, shooting it or collecting it.
/// </summary>
public enum aiStates { racing, moveToTrap, moveToGator, shootGator, collectGator }

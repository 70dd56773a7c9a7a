/// <summary>
/// Trap states: free, four icon states, and a player or AI trap or gator.
/// </summary>
public enum trapStatesEnum { free, icon_yellow, icon_green, icon_green_selected, icon_red, myTrap, aiTrap, myGator, aiGator }

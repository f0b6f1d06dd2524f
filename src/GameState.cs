/// <summary>
/// Game lifecycle states, from setup and spin-up through ending and reset.
/// </summary>
public enum GameState
{
	setup,
	spinUp,
	running,
	stopping,
	end,
	endAnimation,
	reset
}

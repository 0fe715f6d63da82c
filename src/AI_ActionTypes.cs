/// <summary>
/// Each name is the AI_Controller method that SendMessage calls for that action type.
/// </summary>
public enum AI_ActionTypes {
	Idle, Move, Seek, Patrol, Follow, Attack, RunAway, Heal, Die
}

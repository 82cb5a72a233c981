/// <summary>
/// Four game phases, from the menu through inner-circle fanning and readiness to shoot, to in-game.
/// </summary>
public enum GameState
{
    MENU,
    INNER_CIRCLE_FANNING,
    READY_FOR_SHOOT,
    INGAME,
}

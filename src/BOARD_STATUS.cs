/// <summary>
/// BoardGame's turn state. READY is the opening of the player's own turn, before any move, when
/// skills and support items may be used; it is the same state as YOUR_TURN, so the turn frame shows
/// it and the cells can be dragged.
/// </summary>
public enum BOARD_STATUS
{
    WAIT_TURN,
    YOUR_TURN,
    OTHER_TURN,
    READY = YOUR_TURN,
}

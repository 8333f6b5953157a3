/// <summary>
/// BoardGame's turn state. READY is the opening of a match ("khai cuộc"), set only as the match
/// starts for the side that plays first: skills and support items may be used, cells can't be
/// dragged (CellBoard takes YOUR_TURN), and the turn frame has no trigger for it.
/// </summary>
public enum BOARD_STATUS
{
    WAIT_TURN,
    YOUR_TURN,
    OTHER_TURN,
    READY,
}

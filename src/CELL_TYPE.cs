/// <summary>
/// The kinds of board cells, numbered as the server sends them ("t" of the board and of refills).
/// BoardGame.cellPrefabs and CircularExplosion.starPrefab are indexed by these values. DAMAGE and
/// BLOOD_ATTACK hit the opponent, MAU heals, MA gives mana, GOLD and EXP score for the side that
/// clears them.
/// </summary>
public enum CELL_TYPE
{
    DAMAGE = 0,
    BLOOD_ATTACK = 1,
    MAU = 2,
    MA = 3,
    GOLD = 4,
    EXP = 5,
}

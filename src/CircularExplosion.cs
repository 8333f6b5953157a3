/*
 * Spawns pooled effects for cleared board cells: a chain-explosion marker showing the cascade
 * count, and a burst of stars flying from the cell toward a HUD target. The target depends on the
 * side passed in and the cell type: MP and HP sliders for MA and MAU cells, and the avatar
 * otherwise.
 */
using UnityEngine;

public class CircularExplosion : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; BoardGame reaches the effects through this field.
    /// </summary>
    public static CircularExplosion instance;
    public int numberOfStar = 10; //số ngôi sao sẽ hiện lên sau khi no
    public int radius = 200;
    [SerializeField]
    GameObject[] starPrefab;
    public float speed = 300;
    [SerializeField]
    GameObject objCircularExplosion;
    public Transform tfCanvas;
    [Header("PLAYER")]
    public RectTransform avatarPlayer;
    [SerializeField]
    RectTransform sliderHP_Player;
    [SerializeField]
    RectTransform sliderMP_Player;
    [Header("ENEMY")]
    public RectTransform avatarEnemy;
    [SerializeField]
    RectTransform sliderHP_Enemy;
    [SerializeField]
    RectTransform sliderMP_Enemy;

    private void Awake()
    {
        instance = this;
    }

    public void CreateCircularExplosion(Vector2 pos,int soLanNo)
    {
        
        StarCircluarExplosion starCircluarExplosion= PoolManager.instance.CreateObj("StarCircluarExplosion", objCircularExplosion, tfCanvas).GetComponent<StarCircluarExplosion>();
        starCircluarExplosion.Show();
        starCircluarExplosion.SetX(soLanNo); //để hiện thị số nổ liên hoàn
        starCircluarExplosion.transform.localPosition = pos;
    }
    public void CreateRandomStars(Vector3 posStart, bool IsPlayer, CELL_TYPE cellType)
    {
        // DAMAGE and BLOOD_ATTACK cells get no stars; BoardGame plays an attack animation for them
        // instead.
        if (cellType== CELL_TYPE.DAMAGE || cellType == CELL_TYPE.BLOOD_ATTACK)
        {
            return;
        }
        // Integer Random.Range excludes its maximum, so 10 to 24 stars appear.
        var numberOfStar = Random.Range(10, 25);
        for (int i = 0; i < numberOfStar; ++i)
        {
            // The prefab and its pool key come from starPrefab at the cell type's numeric value,
            // so every star-producing type needs an entry.
            StarExplosin star = PoolManager.instance.CreateObj(starPrefab[(int)cellType].name, starPrefab[(int)cellType], tfCanvas).GetComponent<StarExplosin>();

            star.SetPosition(posStart + RandomPos(10), GetPosTargetRandomStar(IsPlayer, cellType), speed);
            star.StarMove();
        }
    }
    /// <summary>
    /// Gives whole-number offsets, with x in [-x, x) and y in [0, 20), so y only ever shifts
    /// upward.
    /// </summary>
    Vector3 RandomPos(int x)
    {
        return new Vector2(Random.Range(-x, x), Random.Range(0, 20));
    }
    /// <summary>
    /// MA cells head for the MP slider and MAU cells for the HP slider, spread by up to 100 units;
    /// other types aim at the avatar with a spread of 50.
    /// </summary>
    Vector2 GetPosTargetRandomStar(bool IsPlayer, CELL_TYPE tagCell)
    {
        Vector3 pos;
        if (IsPlayer)
        {
            switch (tagCell)
            {
                case CELL_TYPE.MA:
                    pos = sliderMP_Player.localPosition + RandomPos(100);
                    break;
                case CELL_TYPE.MAU:
                    pos = sliderHP_Player.localPosition + RandomPos(100);
                    break;
                default:
                    pos = avatarPlayer.localPosition + RandomPos(50);
                    break;
            }
            return pos;
        }

        switch (tagCell)
        {
            case CELL_TYPE.MA:
                pos = sliderMP_Enemy.localPosition + RandomPos(100);
                break;
            case CELL_TYPE.MAU:
                pos = sliderHP_Enemy.localPosition + RandomPos(100);
                break;
            default:
                pos = avatarEnemy.localPosition + RandomPos(50);
                break;
        }
        return pos;
    }
}

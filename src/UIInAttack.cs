/*
 * Drives the battle screen: the board, the HP and MP sliders, the avatars, the turn counter and
 * the per-turn countdown. OnStartMatch parses the start-match response on the main thread, then
 * builds the board, sets the bars and turn, and fills the bag. Once this instance is active it
 * starts the board; it reads opponentPlayerId, so that field must already be set.
 * AddDataHP_MP_Attack applies later per-player state, shows the HP drop, updates bars and skill
 * availability, and raises buff and freeze events. TimeDownEvent counts down on each
 * TimemerManager tick, while CountTime and StopCountTime restart or pause it.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIInAttack : PopupBasic
{
    public static UIInAttack instance;
    public BoardGame boardGame;

    [Header("PLAYER")]
    public UIAvatarPlayer avatarPlayer;
    [SerializeField] UISlider sliderHP_Player;
    [SerializeField] UISlider sliderMP_Player;

    [Header("ENEMY")]
    [SerializeField] UIAvatarPlayer avatarEnemyPlayer;
    [SerializeField] UIAvatarEnemy avatarEnemy;
    public UIAvatar uiAvatarOpponent;
    [SerializeField] UISlider sliderHP_Enemy;
    [SerializeField] UISlider sliderMP_Enemy;

    [Header("TURN")]
    [SerializeField] TextMeshProUGUI txtTurn;
    [SerializeField] TxtTimeDown txtTimeTurn;

    [Header("Bag")]
    public BagItemBuffAttack bagItems;

    [SerializeField] GameObject objShowTextDamge;

    /// <summary>
    /// When true, TimeDownEvent ignores ticks; CountTime clears the flag again.
    /// </summary>
    bool IsStopCountTime = false;
    /// <summary>
    /// Shown as turn/200. OnStartMatch resets it to 0 and CountTime increments it before display,
    /// so the first counted turn shows 1/200.
    /// </summary>
    private int turn;

    public string opponentPlayerId;
    public string playerID;
    /// <summary>
    /// Seconds left in the current turn; CountTime resets it to 9.
    /// </summary>
    private int timeCount = 9;



    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        // AddDataHP_MP_Attack looks up the local player's state under this socket id.
        playerID = SocketManager.socket.Id;
        //AvataPlayer
        CharacterModel character = CharacterManager.instance.GetCharacter();
        avatarPlayer.SetAvatar(character.Items);
        avatarPlayer.SetName(CharacterManager.character_name);
        //Avatar enemy
        avatarEnemy.SetActive(false);
        avatarEnemyPlayer.SetActive(false);
        // Paired with RemoveAction in OnDisable, so each enable registers the tick handler once.
        TimemerManager.instance.AddAction(TimeDownEvent);
        AudioManager.instance.Stop("Intro");
    }

    protected override void Start()
    {
        base.Start();
        avatarEnemy.SetEnemy(avatarPlayer.transform);
        avatarEnemyPlayer.SetEnemy(avatarPlayer.transform);
        avatarPlayer.SetEnemy(avatarEnemy.transform);
    }

    public void OnStartMatch(SocketIOClient.SocketIOResponse response)
    {
        try
        {
            Debug.Log("Match started: " + response.ToString());
            // The payload is the first element of the parsed response array, and matchInfo.players
            // is keyed by socket id.
            SimpleJSON.JSONNode responseData = SimpleJSON.JSON.Parse(response.ToString())[0];
            SimpleJSON.JSONNode players = responseData["matchInfo"]["players"];
            SimpleJSON.JSONNode player = players[SocketManager.socket.Id];
            bool inTurn = player["inTurn"];
            int health = player["health"];
            int mana = player["mana"];
            int maxHealth = player["maxHealth"];
            int maxMana = player["maxMana"];
            UnityThread.executeInUpdate(() =>
            {
                SetDataBoardGame(responseData["data"]);
                Set_HP_MP_Player(health, mana, maxHealth, maxMana);
                SetTurn(inTurn);
                // Each element of itemSupports supplies the itemId, avatar and remaningQuantity
                // keys, spelled as in the data.
                foreach (KeyValuePair<string, JSONNode> kvp in player["itemSupports"].AsArray)
                {
                    bagItems.AddItem(kvp.Value["itemId"], kvp.Value["avatar"], kvp.Value["remaningQuantity"]);
                }
            });

            Debug.Log(opponentPlayerId);

            // opponentPlayerId must be assigned before this call, because it is only read here.
            SimpleJSON.JSONNode opponent = players[opponentPlayerId];
            int healthOppent = opponent["health"];
            int manaOppent = opponent["mana"];
            int maxHealthOppent = opponent["maxHealth"];
            int maxManaOppent = opponent["maxMana"];
            this.turn = 0;
            UnityThread.executeInUpdate(() =>
            {
                Set_HP_MP_Enemy(healthOppent, manaOppent, maxHealthOppent, maxManaOppent);
                // RunGame waits until the instance exists and is active and enabled, then waits a
                // further 300 ms.
                UniTask.WaitUntil(() => instance != null && instance.isActiveAndEnabled).ContinueWith(
                () => UniTask.Delay(300).ContinueWith(() =>
                {
                    this.boardGame.RunGame();
                }));
            }
            );
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    private void TimeDownEvent()
    {
        // Ticks that arrive while stopped leave timeCount unchanged.
        if (IsStopCountTime) return;

        timeCount--;
        // Example: after CountTime sets 9, ticks display 8 down to 0. The next tick makes it -1,
        // and nothing more is displayed until CountTime runs again.
        if (timeCount < 0)
        {
            return;
        }
        txtTimeTurn.SetTime(timeCount);
    }

    public void SetTurn(bool IsYourTurn)
    {
        boardGame.IsYourTurn = IsYourTurn;
        if (IsYourTurn)
        {
            boardGame.SetTurn(BOARD_STATUS.READY);
        }
        else
        {
            boardGame.SetTurn(BOARD_STATUS.WAIT_TURN);
        }
    }

    public void Set_HP_MP_Player(int hp, int mana, int maxHp, int maxMp)
    {
        sliderHP_Player.SetValue(hp, maxHp);
        sliderMP_Player.SetValue(mana, maxMp);
    }

    public void Set_HP_MP_Enemy(int hp, int mp, int MaxHP, int MaxMp)
    {
        sliderHP_Enemy.SetValue(hp, MaxHP);
        sliderMP_Enemy.SetValue(mp, MaxMp);
    }

    public void SetAvatarEnemy(string avatar)
    {
        avatarEnemyPlayer.SetActive(false);

        avatarEnemy.SetActive(true);
        this.uiAvatarOpponent = avatarEnemy;
        this.uiAvatarOpponent.SetAvatar(avatar);
    }

    public void SetAvatarEnemy(List<ItemInfoModel> items, string nameEnemy)
    {
        avatarEnemyPlayer.SetActive(true);

        avatarEnemy.SetActive(false);
        this.uiAvatarOpponent = avatarEnemyPlayer;
        this.uiAvatarOpponent.SetAvatar(items);
        avatarEnemyPlayer.SetName(nameEnemy);
    }

    public void SetDataBoardGame(SimpleJSON.JSONNode data)
    {
        // Copies the server grid so that data[i][j] becomes row i, column j of a SO_DONG by SO_COT
        // array.
        int[,] dataCheckMatch = new int[BoardGame.SO_DONG, BoardGame.SO_COT];
        for (int i = 0; i < BoardGame.SO_DONG; i++)
        {
            for (int j = 0; j < BoardGame.SO_COT; j++)
            {
                dataCheckMatch[i, j] = data[i][j];
            }
        }

        boardGame.CreateBoard(dataCheckMatch);
    }

    public void AddDataHP_MP_Attack(SimpleJSON.JSONNode data)
    {
        SimpleJSON.JSONNode character = data[playerID];
        int hpPlayer = character["health"];
        int manaPlayer = character["mana"];

        SimpleJSON.JSONNode characterOpponent = data[opponentPlayerId];
        int hpInfoOpponent = characterOpponent["health"];
        int manaInfoOpponent = characterOpponent["mana"];
        // Damage is the slider's current value minus the new HP, so it has to be computed before
        // the sliders are updated below. On the player's turn the opponent is the side hit.
        // Example: slider 80 and new HP 65 show 15.
        if (boardGame.IsYourTurn)
        {
            ShowDamage((int)(sliderHP_Enemy.GetValue() - hpInfoOpponent), CircularExplosion.instance.avatarEnemy);
        }
        else
        {
            ShowDamage((int)(sliderHP_Player.GetValue() - hpPlayer), CircularExplosion.instance.avatarPlayer);
        }


        sliderHP_Player.SetValue(hpPlayer);
        sliderMP_Player.SetValue(manaPlayer);
        // Skill buttons are re-enabled or disabled against the new mana.
        UISkillInAttack.instance.ReCheckMana(manaPlayer);

        sliderHP_Enemy.SetValue(hpInfoOpponent);
        sliderMP_Enemy.SetValue(manaInfoOpponent);

        // When protectedRemaining is present, its health goes to removeBuff, tagged true for the
        // player and false for the opponent; freezeTurn is handled the same way through
        // AddFreezeTurn.
        if (character.HasKey("protectedRemaining"))
        {
            Debug.Log(character["protectedRemaining"]);
            Action_Game.removeBuff?.Invoke((true, character["protectedRemaining"]["health"]));
        }
        if (characterOpponent.HasKey("protectedRemaining"))
        {
            Debug.Log(characterOpponent["protectedRemaining"]);
            Action_Game.removeBuff?.Invoke((false, characterOpponent["protectedRemaining"]["health"]));
        }
        if (character.HasKey("freezeTurn"))
        {
            AddFreezeTurn(true, character["freezeTurn"]);
        }
        if (characterOpponent.HasKey("freezeTurn"))
        {
            AddFreezeTurn(false, characterOpponent["freezeTurn"]);
        }
    }

    public void ShowDamage(int dame, Transform tf)
    {
        // A zero difference shows nothing, but a negative one, meaning HP went up, is still passed
        // to SetDamage.
        if (dame == 0) return;
        ShowTextDamage textDamage = PoolManager.instance.CreateObj("ShowTextDamage", objShowTextDamge, tf).GetComponent<ShowTextDamage>();
        // The popup is placed at the target transform's origin.
        textDamage.transform.localPosition = Vector3.zero;
        textDamage.SetDamage(dame);
    }



    void AddFreezeTurn(bool IsPlayer, int freezeTurn)
    {
        Action_Game.hieuUngSkillBang?.Invoke((IsPlayer, freezeTurn));
    }

    public void PlayAniAttack(bool IsPlayer)
    {
        if (IsPlayer)
        {
            avatarPlayer.PlayAttack();
        }
        else
        {
            // Uses whichever opponent avatar the last SetAvatarEnemy call chose.
            uiAvatarOpponent.PlayAttack();
        }
    }

    public void CountTime()
    {
        turn++;
        this.txtTurn.text = string.Format("{0}/200", this.turn);
        timeCount = 9;
        txtTimeTurn.SetTime(timeCount);
        IsStopCountTime = false;
    }

    public void StopCountTime()
    {
        IsStopCountTime = true;
    }

    private void OnDisable()
    {
        TimemerManager.instance.RemoveAction(TimeDownEvent);
        // Unsubscribes start-match along with the tick handler when the screen is disabled.
        SocketManager.socket.Off("start-match");
    }
}

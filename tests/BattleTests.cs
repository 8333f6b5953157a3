/*
 * Drives the game client through matchmaking and battles while reading and changing the in-process
 * server's state, and checks that both sides agree. Player commands such as click, down, up and
 * enddrag act on client UI paths, and WaitFor returns the screen text once it contains the given
 * text. Reads and writes of server state go through Lock or an explicit lock on game.Server.State,
 * and Until polls such reads until they hold. Each test signs in its own user name, and MatchOf
 * finds that user's match through its character on side 0.
 */
using System;
using System.Linq;
using System.Threading;
using GameServer;
using SocketIOClient;
using UnityEngine;
using Xunit;

[Collection("game")]
public class BattleTests
{
    private readonly GameFixture game;

    public BattleTests(GameFixture game) => this.game = game;

    private const string Board = "UIInAttack/boardGame/tfBoardGame/cellPrefabs";


    /// <summary>
    /// Waits for the server to hold a match with the user's character on side 0 before reading it,
    /// because First throws when no such match exists yet.
    /// </summary>
    private Match MatchOf(string user)
    {
        var c = game.CharacterOf(user);
        Until(() => game.Server.State.Matches.Any(m => m.Sides[0].Character == c));
        lock (game.Server.State)
            return game.Server.State.Matches.First(m => m.Sides[0].Character == c);
    }

    /// <summary>
    /// Polls every 50 ms for up to 20 seconds, making each check under the state lock, then asserts
    /// one last check, so a condition that never holds fails the test instead of hanging it.
    /// </summary>
    private void Until(Func<bool> done)
    {
        var end = DateTime.UtcNow.AddSeconds(20);
        while (!Lock(done) && DateTime.UtcNow < end)
            Thread.Sleep(50);
        Assert.True(Lock(done));
    }

    /// <summary>
    /// Runs the read under the lock on game.Server.State and returns its result; a write is passed
    /// as a lambda returning any value.
    /// </summary>
    private T Lock<T>(Func<T> read)
    {
        lock (game.Server.State)
            return read();
    }

    /// <summary>A new character's main screen, then a search, a bot, Join (with the first support item picked when `pick`): the battle's opening.</summary>
    private Player InBattle(string user, Action<Character> setup = null, bool pick = false)
    {
        // Setup, when given, changes the server's character under the lock before the search
        // starts, so the battle opens with those values, as SkillsAndSupportItems checks with 500
        // HP.
        var player = game.MainScreen(user);
        if (setup != null)
            Lock(() => { setup(game.CharacterOf(user)); return 0; });
        player.Run("click UIMain.ClickTimTran");
        if (pick)
        {
            // Picking waits for the stored item's count to appear; a press and release on the slot
            // then moves it into the match's chosen list.
            player.WaitFor("_objItemKhoBuffMatchInstall/txtSL");
            player.Run("down UIMatchMaking/scrollKhoItem/content/_objItemKhoBuffMatchInstall 0 0");
            player.Run("up UIMatchMaking/scrollKhoItem/content/_objItemKhoBuffMatchInstall 0 0");
        }
        // Join is clicked only once the screen lists it as a button, after a match has been
        // offered.
        player.WaitFor("UIMatchMaking/btnJoin [button]");
        player.Run("click UIMatchMaking/btnJoin");
        // The second argument lengthens the wait, since the battle opens only after the
        // matchmaking countdown.
        Assert.StartsWith("[UIInAttack]", player.WaitFor("[UIInAttack]", 30));
        return player;
    }

    /// <summary>A right-drag on the first shown cell of the type: with the board as dealt, row 0 from the left.</summary>
    private static void Drag(Player player, int type, int toX = 100)
    {
        // The cell path is indexed by cell type, so type picks the prefab of that type; toX of 100
        // drags right and -100 drags back left along the same row.
        player.Run($"down {Board}[{type}] 0 0");
        player.Run($"enddrag {Board}[{type}] {toX} 0");
    }

    /// <summary>
    /// Copies the client's 18-row by 8-column board of cell types on Unity's main thread, in the
    /// [row, column] layout of the server's Match.Board, so the two can be compared with
    /// Assert.Equal.
    /// </summary>
    private static int[,] ClientBoard()
    {
        return GameFixture.OnMainThread(() =>
        {
            var board = new int[18, 8];
            for (int r = 0; r < 18; r++)
                for (int c = 0; c < 8; c++)
                    board[r, c] = (int)BoardGame.instance.allCells[r, c].cellType;
            return board;
        });
    }

    [Fact]
    public void FindAMatchWithABotOrAPlayer()
    {
        var player = game.MainScreen("tim");
        // Two support-hp are given before the search opens, so the storage slot shows 2.
        Lock(() => Rewards.AddItem(game.CharacterOf("tim"), Catalog.FindItem("support-hp"), 2));
        player.Run("click UIMain.ClickTimTran");
        player.WaitFor("_objItemKhoBuffMatchInstall/txtSL: 2");
        // Pressing and releasing the slot moves both into the chosen list: the chosen entry shows
        // 2 and the storage slot disappears.
        player.Run("down UIMatchMaking/scrollKhoItem/content/_objItemKhoBuffMatchInstall 0 0");
        player.Run("up UIMatchMaking/scrollKhoItem/content/_objItemKhoBuffMatchInstall 0 0");
        var screen = player.Run("show");
        Assert.Contains("_playerBuffItems/_listItemBuff[0]/objSoLuong/txtSoLuong: 2", screen);
        Assert.DoesNotContain("_objItemKhoBuffMatchInstall/txtSL", screen);

        player.WaitFor("UIMatchMaking/btnJoin [button]");
        // With no other searcher, the server pairs the character with a bot.
        var botRoom = MatchOf("tim");
        Assert.Equal("bot", botRoom.Mode);
        // Skip drops the bot room and puts the character back into the search queue; Close then
        // ends the search and leaves no match for the character.
        player.Run("click UIMatchMaking/btnSkip");
        Until(() => !game.Server.State.Matches.Contains(botRoom) && game.Server.State.Searching.Any(s => s.CharacterId == game.CharacterOf("tim").character_id));
        player.Run("click UIMatchMaking/btnClose");
        Until(() => !game.Server.State.Searching.Any() && !game.Server.State.Matches.Any(m => m.Sides[0].Character == game.CharacterOf("tim")));

        // A found player cancels: the search starts again, with close and no join.
        using var quit = Opponent("bo");
        // The opponent searches first, so it is the one entry in Searching when the player's
        // search starts, and the two are paired.
        quit.EmitAsync("find-match", new { characterId = "" }).Wait();
        Until(() => game.Server.State.Searching.Count == 1);
        player.Run("click UIMain.ClickTimTran");
        player.WaitFor("UIMatchMaking/avatarPlayerEnemy/txtName: bo");
        // When the paired player cancels its join, the player's screen offers only Close, and
        // closing leaves no search and no match for the character.
        quit.EmitAsync("cancel-join-match", new { roomId = MatchOf("bo").RoomId }).Wait();
        screen = player.WaitFor("UIMatchMaking/btnClose [button]");
        Assert.Contains("UIMatchMaking/btnClose [button]", screen);
        Assert.DoesNotContain("UIMatchMaking/btnJoin", screen);
        player.Run("click UIMatchMaking/btnClose");
        Until(() => !game.Server.State.Searching.Any() && !game.Server.State.Matches.Any(m => m.Sides[0].Character == game.CharacterOf("tim")));

        // Another player searching: the two are paired; both join; at 5 the choices go and show.
        using var other = Opponent("doi");
        other.EmitAsync("find-match", new { characterId = "" }).Wait();
        Until(() => game.Server.State.Searching.Count == 1);
        player.Run("click UIMain.ClickTimTran");
        player.WaitFor("_objItemKhoBuffMatchInstall/txtSL: 2");
        player.Run("down UIMatchMaking/scrollKhoItem/content/_objItemKhoBuffMatchInstall 0 0");
        player.Run("up UIMatchMaking/scrollKhoItem/content/_objItemKhoBuffMatchInstall 0 0");
        player.WaitFor("UIMatchMaking/avatarPlayerEnemy/txtName: doi");
        Lock(() => Rewards.AddItem(game.CharacterOf("tim"), Catalog.FindItem("support-hp"), 1)); // one more since the list was read: the server's 3 shows at 5
        var room = MatchOf("doi");
        // This pairing is with a player, so the room's mode is pvp, not bot.
        Assert.Equal("pvp", room.Mode);
        player.Run("click UIMatchMaking/btnJoin");
        other.EmitAsync("join-match", new { roomId = room.RoomId }).Wait();
        // The opponent's support-mp comes from the 3 that Opponent stores for its character.
        other.EmitAsync("select-support-item", new { items = new[] { new { itemId = "support-mp" } } }).Wait();
        // Once both have joined, the player's item button turns disabled, and the opponent's 3
        // show with the timer at 5.
        screen = player.WaitFor("_playerBuffItems/_listItemBuff[0]/btnClick [button, disabled]");
        Assert.Contains("_opponentBuffItems/_listItemBuff[0]/objSoLuong/txtSoLuong: 3", screen);
        Assert.Contains("UIMatchMaking/_txtTime: 5", screen);
        Assert.Contains("_playerBuffItems/_listItemBuff[0]/objSoLuong/txtSoLuong: 3", player.WaitFor("_playerBuffItems/_listItemBuff[0]/objSoLuong/txtSoLuong: 3"));
        screen = player.WaitFor("[UIInAttack]", 30);
        Assert.Contains("UIInAttack/avatarEnemyPlayer/txtName: doi", screen);
        // Opponent fills its LOI character's HP to max_hp, which shows as 1100 against the
        // player's 1000.
        Assert.Contains("UIInAttack/sliderHP_Enemy/txtValue: 1100/1100", screen);
        Assert.Contains("UIInAttack/sliderHP_Player/txtValue: 1000/1000", screen);
        // The battle bag holds the 3 support-hp the server counted at the timer.
        Assert.Contains("UIInAttack/bagItems/listItemBuffAttack[0]/txtSoLuong: 3", player.WaitFor("listItemBuffAttack[0]/txtSoLuong"));
    }

    /// <summary>A second player as a bare Socket.IO client, its account and character made on the server.</summary>
    private SocketIO Opponent(string name)
    {
        // Creates the account, a LOI character with full HP and MP and 3 support-mp, and a session
        // straight in server state under the lock; the issued access token then authenticates the
        // socket as a bearer header.
        var session = Lock(() =>
        {
            var state = game.Server.State;
            var account = new Account { user_name = name, email = name + "@example.com" };
            var c = new Character { user_id = account.user_id, Class = "LOI" };
            (c.hp, c.mp) = (c.max_hp, c.max_mp);
            Rewards.AddItem(c, Catalog.FindItem("support-mp"), 3);
            state.Accounts[account.user_id] = account;
            state.Characters[c.character_id] = c;
            return state.Issue(account.user_id, c.character_id);
        });
        var socket = new SocketIO(game.Server.Address, new SocketIOOptions
        {
            Transport = SocketIOClient.Transport.TransportProtocol.WebSocket,
            ExtraHeaders = new() { ["Authorization"] = "Bearer " + session.AccessToken },
        });
        // ConnectAsync is waited on so the socket is connected before any EmitAsync; callers
        // dispose it through using.
        socket.ConnectAsync().Wait();
        return socket;
    }

    [Fact]
    public void PlayTheBoard()
    {
        var player = InBattle("choi");
        var m = MatchOf("choi");
        // Side 1 is the bot, and its full health is the baseline for the enemy HP text.
        int enemy = m.Sides[1].MaxHealth;
        // The cell types at row 0, columns 0 and 1 choose which prefabs Drag moves, following
        // Drag's row-0 rule.
        var (first, second) = Lock(() => (m.Board[0, 0], m.Board[0, 1]));
        player.WaitFor("[animation: you_turn]");
        // This first drag brings the counter to turn 1 but leaves the enemy at full health.
        Drag(player, first);
        var screen = player.WaitFor("txtTurn: 1/200");
        Assert.Contains($"sliderHP_Enemy/txtValue: {enemy}/{enemy}", screen);

        // Dragging the first cell back and the second cell right deals 100 to the enemy and passes
        // the turn to the other side as turn 2.
        Drag(player, first, -100);
        Drag(player, second);
        screen = player.WaitFor("avatarEnemy/objShowTextDamge");
        Assert.Contains("circularExplosion/avatarEnemy/objShowTextDamge/txtDamage: -100", screen);
        Assert.Contains($"sliderHP_Enemy/txtValue: {enemy - 100}/{enemy}", screen);
        Assert.Contains("[animation: other_turn]", player.WaitFor("txtTurn: 2/200"));

        // By turn 3 the bot has hit back for 100 (1000 to 900) and the turn is the player's again;
        // the client's board must then match the server's cell for cell.
        screen = player.WaitFor("txtTurn: 3/200");
        Assert.Contains("sliderHP_Player/txtValue: 900/1000", screen);
        Assert.Contains("[animation: you_turn]", screen);
        Assert.Equal(Lock(() => (int[,])m.Board.Clone()), ClientBoard());

        // No move is made on turn 3, so the wait for turn 4 is lengthened to 20; the bot's next
        // hit takes the player from 900 to 800 by turn 5.
        screen = player.WaitFor("txtTurn: 4/200", 20);
        Assert.Contains("[animation: other_turn]", screen);
        Assert.Contains("avatarPlayer/objShowTextDamge/txtDamage: -100", player.WaitFor("avatarPlayer/objShowTextDamge"));
        Assert.Contains("sliderHP_Player/txtValue: 800/1000", player.WaitFor("txtTurn: 5/200"));
    }

    [Fact]
    public void SkillsAndSupportItems()
    {
        // Setup lowers HP to 500 and gives two support-hp, and pick takes both into the battle.
        var player = InBattle("phep", c =>
        {
            c.hp = 500;
            Rewards.AddItem(c, Catalog.FindItem("support-hp"), 2);
        }, pick: true);
        int enemy = MatchOf("phep").Sides[1].MaxHealth;
        var screen = player.WaitFor("bagItems/listItemBuffAttack[0]/txtSoLuong: 2");
        Assert.Contains("sliderHP_Player/txtValue: 500/1000", screen);
        Assert.Contains("skills/listSkill[2]/btnClick [button]", screen);

        // Using one support-hp heals 200 (500 to 700), shows one stack on the player's effect, and
        // lowers the stored quantity on the server from 2 to 1.
        player.Run("click UIInAttack/bagItems/listItemBuffAttack[0]/btnClick");
        screen = player.WaitFor("hieuUng/tfHieuUngPlayer/objInstall/txtSoLuong: 1");
        Assert.Contains("bagItems/listItemBuffAttack[0]/txtSoLuong: 1", screen);
        Assert.Contains("sliderHP_Player/txtValue: 700/1000", screen);
        Assert.Equal(1, Lock(() => game.CharacterOf("phep").Inventory.First(b => b.item_id == "support-hp").quantity));

        // Skill 0 deals 120 and costs 30 MP (100 to 70), brings the counter to turn 1, and leaves
        // skill 2 disabled.
        player.Run("click UIInAttack/skills/listSkill[0]/btnClick");
        screen = player.WaitFor("txtTurn: 1/200");
        Assert.Contains($"sliderHP_Enemy/txtValue: {enemy - 120}/{enemy}", screen);
        Assert.Contains("sliderMP_Player/txtValue: 70/100", screen);
        Assert.Contains("skills/listSkill[2]/btnClick [button, disabled]", screen);

        // Clicking skill 0 again brings up the refusal notice.
        player.Run("click UIInAttack/skills/listSkill[0]/btnClick");
        Assert.Contains("UIInAttack/thongBao/txtContent: Không thể dùng kỹ năng", player.Run("show"));
    }

    [Fact]
    public void EndOfABattle()
    {
        var player = InBattle("ketthuc");
        var m = MatchOf("ketthuc");
        player.WaitFor("txtTurn: 1/200");
        // With the bot's health lowered to 100 under the lock, one drag is expected to win the
        // battle.
        Lock(() => m.Sides[1].Health = 100);
        Drag(player, Lock(() => m.Board[0, 0]));
        var screen = player.WaitFor("[UIThangTran]");
        var c = game.CharacterOf("ketthuc");
        Assert.Contains("UIThangTran/aniWin: Thắng", screen);
        // The gold and experience shown are side 0's totals on the server's match.
        Assert.Contains($"UIThangTran/txtVang: {m.Sides[0].Gold}", screen);
        Assert.Contains($"UIThangTran/txtExp: {m.Sides[0].Exp}", screen);
        Assert.Contains("transItemCollect/itemCollectPrefab/txtSL: 1", screen);
        // The character's gold is its starting 1000 plus the match gold, and the one support-hp
        // collected from the win becomes an inventory quantity of 1.
        Assert.Equal((1000 + m.Sides[0].Gold, m.Sides[0].Exp, 1), Lock(() => (c.gold, (int)c.experience, c.Inventory.First(b => b.item_id == "support-hp").quantity)));
        player.Run("click UIThangTran/btnClose");
        screen = player.WaitFor("[UIMain]");
        Assert.DoesNotContain("[UIInAttack]", screen);
        // The main screen's experience bar shows the new experience out of 100.
        Assert.Contains($"UIMain/sliderEXP/txtValue: {c.experience}/100", screen);

        player.Run("click UIMain.ClickTimTran");
        player.WaitFor("UIMatchMaking/btnJoin [button]");
        player.Run("click UIMatchMaking/btnJoin");
        m = MatchOf("ketthuc");
        player.WaitFor("txtTurn: 1/200", 30);
        // This time the player's own side is lowered to 100, so the battle ends in a loss after
        // the move.
        Lock(() => m.Sides[0].Health = 100);
        Drag(player, Lock(() => m.Board[0, 0]));
        screen = player.WaitFor("[UIThangTran]");
        Assert.Contains("UIThangTran/aniLose: Thua", screen);
        Assert.Contains("UIThangTran/objSubHeart: -1 mạng", screen);
        // The loss takes one life, leaving 4 resurrections on the server.
        Assert.Equal(4, Lock(() => c.resurrection_times));
        player.Run("click UIThangTran/btnClose");
        // The refill countdown reads 30:00 or just under, depending on how much time passed since
        // the loss.
        Assert.Matches(@"txtTimeAddHeart: (29:\d\d|30:00)", player.WaitFor("txtTimeAddHeart"));
        Assert.DoesNotContain("[UIInAttack]", player.Run("show"));
    }
}

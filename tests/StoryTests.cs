/*
 * Plays the story map through the client: opening narration, dialogue, rewards, walking between
 * map nodes, and story or side battles, checking server state along the way. StepZero clears the
 * first step's screens; AtStep sets a new account's story step and node on the server and restarts
 * so the client loads that position; Fight starts a map battle, finds its server-side Match and
 * forces a one-move result. Lock wraps reads and writes of server state in a lock on
 * game.Server.State. Tests that replace the hub's "move-map" handler restore StoryApi.MoveMap in
 * finally so later moves behave normally.
 */
using System;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("game")]
public class StoryTests
{
    private readonly GameFixture game;

    public StoryTests(GameFixture game) => this.game = game;


    /// <summary>From the opening narration through step 0 (played at HOA_LU): dialogue skipped, rewards and the expanded reward closed.</summary>
    private static void StepZero(Player player)
    {
        player.WaitFor("Năm 944");
        player.Run("click UICotTruyenMoDau/btnClose");
        player.WaitFor("[UIHopThoai2]");
        player.Run("click UIHopThoai2/btnSkip");
        player.WaitFor("[UIRewardStory]");
        player.Run("click UIRewardStory/btnClose");
        player.WaitFor("[UIExpand_RewardsStory]");
        player.Run("click UIExpand_RewardsStory/btnClose");
        // Step 0 ends with the next step's marker shown at KY_BO.
        player.WaitFor("KY_BO/objChamThan [!]");
    }

    [Fact]
    public void OpeningNarrationThenTheMap()
    {
        var player = game.MainScreen("story1");
        var screen = player.WaitFor("Năm 944");
        Assert.StartsWith("[UICotTruyenMoDau]", screen);
        Assert.Contains("<br>Năm 944,<br>Ngô Quyền mất", screen);
        Assert.Contains("lấy ngôi nhà Ngô", screen);
        // The narration appears progressively: the later sentence is absent from the first capture
        // and shows up only by waiting for it.
        Assert.DoesNotContain("đua nhau nổi dậy", screen);
        Assert.Contains("đua nhau nổi dậy", player.WaitFor("đua nhau nổi dậy"));

        player.Run("click UICotTruyenMoDau/btnClose");
        screen = player.WaitFor("[UIHopThoai2]");
        Assert.DoesNotContain("[UICotTruyenMoDau]", screen);
        // Closing the narration opens the first dialogue with the marker at HOA_LU.
        Assert.Contains("[marker at HOA_LU]", screen);
        Assert.Contains("tfMap/HOA_LU/objChamThan [!]", screen);
        // Splitting on "[node]" and skipping the first piece counts occurrences: exactly one node
        // is shown on the map at first.
        Assert.Single(screen.Split("[node]").Skip(1));
        Assert.Contains("[UIHopThoai2]", player.WaitFor("Trần Lãm-Trần Minh Công"));
    }

    [Fact]
    public void WalkHoldsHalfwayForTheServer()
    {
        var player = game.MainScreen("story2");
        StepZero(player);
        var screen = player.WaitFor("btnRight [way]");
        // After step 0 only the right way is shown.
        Assert.Single(screen.Split("[way]").Skip(1));
        player.Run("click NodePlayer.ClickLeft");
        // Clicking left with no left way leaves the marker at HOA_LU.
        Assert.Contains("[marker at HOA_LU]", player.Run("show"));

        var hub = game.Server.Hub;
        GameSocket mover = null;
        string from = null, to = null;
        // The handler only records the socket and endpoints and never answers, so the client has
        // to hold its marker between nodes.
        hub.On("move-map", (s, p) => (mover, from, to) = (s, p["from"].ToString(), p["to"].ToString()));
        try
        {
            player.Run("click NodePlayer.ClickRight");
            Assert.True(SpinWait.SpinUntil(() => mover != null, 10000));
            Assert.Equal(("HOA_LU", "PHAI_HOA_LU"), (from, to));
            Assert.Contains("[marker at HOA_LU -> PHAI_HOA_LU, waiting for the server]", player.WaitFor("waiting"));
            // While waiting, no way buttons are shown, so no second move can start.
            Assert.True(SpinWait.SpinUntil(() => !player.Run("show").Contains("[way]"), 10000));
            Assert.Contains("waiting for the server", player.Run("show"));
            // Sends "move-map" back to the client by hand with the same from and to, after which
            // the client finishes the walk.
            mover.Emit("move-map", new { from, to });
        }
        finally
        {
            hub.On("move-map", (s, p) => StoryApi.MoveMap(hub, s, p));
        }
        // After arriving at PHAI_HOA_LU both ways are shown and no dialogue plays.
        screen = player.WaitFor("btnLeft [way]");
        Assert.Contains("[marker at PHAI_HOA_LU]", screen);
        Assert.Contains("btnRight [way]", screen);
        Assert.DoesNotContain("[UIHopThoai2]", screen);

        // No answer at all: the disconnect popup, and closing it logs out once.
        hub.On("move-map", (s, p) => { });
        try
        {
            player.Run("click NodePlayer.ClickRight");
            // Waits with a larger limit of 30 for the disconnect notice.
            player.WaitFor("Mat ket noi", 30);
            player.Run("click UIThongBao/btnClose");
            // Closing the notice returns to character selection, and the notice does not come
            // back.
            Assert.DoesNotContain("[UIThongBao]", player.WaitFor("[UIChonNhanVat]"));
        }
        finally
        {
            hub.On("move-map", (s, p) => StoryApi.MoveMap(hub, s, p));
        }
    }

    [Fact]
    public void StepDialogueProgressAndRewards()
    {
        var player = game.MainScreen("story3");
        player.WaitFor("Năm 944");
        player.Run("click UICotTruyenMoDau/btnClose");
        player.WaitFor("txtNoiDung: Trần");
        player.Run("click UIHopThoai2/btnTiepTuc");
        // Continue moves through the lines one at a time; the second line is already on screen
        // without waiting.
        Assert.Contains("trông cậy vào tướng quân", player.Run("show"));
        player.Run("click UIHopThoai2/btnTiepTuc");
        Assert.Contains("Quân sư yên tâm, mạt", player.WaitFor("Quân sư yên tâm, mạt"));

        player.Run("click UIHopThoai2/btnSkip");
        var screen = player.WaitFor("[UIRewardStory]");
        Assert.Contains("Chúc mừng bạn nhận được, 100 vàng, 40 kinh nghiệm", screen);
        var c = game.CharacterOf("story3");
        // Skipping goes straight to the reward: the step index becomes 1, the position stays
        // HOA_LU, and gold goes from 1000 to 1100.
        Assert.Equal((1, "HOA_LU", 1100), (c.index_story, c.current_position, c.gold));
        player.Run("click UIRewardStory/btnClose");
        player.WaitFor("[UIExpand_RewardsStory]");
        player.Run("click UIExpand_RewardsStory/btnXemQC");
        Assert.Contains("5 kim cương", player.WaitFor("5 kim cương"));
        // The ad button on the expanded reward adds 5 diamonds, 50 to 55.
        Assert.Equal(55, c.diamond);
        player.Run("click UIRewardStory/btnClose");
        Assert.Contains("KY_BO/objChamThan [!]", player.WaitFor("btnRight [way]"));

        // Three right moves from HOA_LU reach KY_BO, where step 1's dialogue plays.
        foreach (var node in new[] { "PHAI_HOA_LU", "TRAI_KY_BO", "KY_BO" })
        {
            player.Run("click NodePlayer.ClickRight");
            player.WaitFor($"[marker at {node}]");
        }
        Assert.Contains("Thưa Nhạc phụ", player.WaitFor("Thưa Nhạc phụ"));
        player.Run("click UIHopThoai2/btnSkip");
        player.WaitFor("[UIRewardStory]");
        player.Run("click UIRewardStory/btnClose");
        player.WaitFor("[UIExpand_RewardsStory]");
        // Skipping the expanded reward leaves diamonds at 55 and StoryExpand at -1; gold rises by
        // 110 to 1210 and the step becomes 2.
        player.Run("click UIExpand_RewardsStory/btnSkipp");
        screen = player.WaitFor("HOA_LU/objChamThan [!]");
        Assert.DoesNotContain("[UIExpand_RewardsStory]", screen);
        Assert.Equal((2, "KY_BO", 1100 + 110, 55, -1), (c.index_story, c.current_position, c.gold, c.diamond, c.StoryExpand));

        player = game.NewPlayer(restart: true);
        player.WaitFor("Cấp: 1");
        player.Run("click UIChonNhanVat/itemChonNhanVats[0]/btnClick");
        // After the restart the client places the marker at KY_BO from the stored position.
        player.WaitFor("[marker at KY_BO]");
        screen = player.WaitFor("btnLeft [way]");
        Assert.Contains("HOA_LU/objChamThan [!]", screen);
        // Four nodes are shown, and the narration is not replayed.
        Assert.Equal(4, screen.Split("[node]").Length - 1);
        Assert.DoesNotContain("[UICotTruyenMoDau]", screen);
    }

    private T Lock<T>(Func<T> read)
    {
        // Locking the same object as the server keeps each read or write of its state from
        // interleaving with server code.
        lock (game.Server.State)
            return read();
    }

    /// <summary>The character of a new account, placed at a step and node by the server, then picked again.</summary>
    private Player AtStep(string user, int step, string node)
    {
        game.MainScreen(user);
        // The tuple assignment is an expression, so Lock can wrap the write and return its value.
        Lock(() => (game.CharacterOf(user).index_story, game.CharacterOf(user).current_position) = (step, node));
        // The restart makes the client load the new step and node from the server.
        var player = game.NewPlayer(restart: true);
        player.WaitFor("Cấp: 1");
        player.Run("click UIChonNhanVat/itemChonNhanVats[0]/btnClick");
        player.WaitFor($"[marker at {node}]");
        return player;
    }

    /// <summary>From UIBeginAttack: map-match, the battle, and a swap after which the side `loser` has no health.</summary>
    private Match Fight(Player player, string user, int loser)
    {
        player.Run("click UIBeginAttack.ClickDanh");
        var c = game.CharacterOf(user);
        // Polls up to 10 s for a server match with this character as side 0.
        Assert.True(SpinWait.SpinUntil(() => Lock(() => game.Server.State.Matches.Any(m => m.Sides[0].Character == c)), 10000));
        var match = Lock(() => game.Server.State.Matches.First(m => m.Sides[0].Character == c));
        Assert.Equal("map", match.Mode);
        // Waits with a limit of 40 until turn 1 of 200 is shown.
        player.WaitFor("txtTurn: 1/200", 40);
        // Sets the chosen side's health to 100 so the single swap below ends the battle with that
        // side out of health.
        Lock(() => match.Sides[loser].Health = 100);
        // The cell type at board position 0,0 picks which prefab path to drag.
        var type = Lock(() => match.Board[0, 0]);
        player.Run($"down UIInAttack/boardGame/tfBoardGame/cellPrefabs[{type}] 0 0");
        // Dragging from 0,0 to 100,0 makes a horizontal swap.
        player.Run($"enddrag UIInAttack/boardGame/tfBoardGame/cellPrefabs[{type}] 100 0");
        player.WaitFor("[UIThangTran]");
        player.Run("click UIThangTran/btnClose");
        return match;
    }

    /// <summary>Whether the marker stands where its node is.</summary>
    private static bool MarkerOnItsNode()
    {
        // Reads Unity objects, so it runs on the main thread.
        return GameFixture.OnMainThread(() =>
        {
            var marker = MapFollowPlayer.instance.playerTarget;
            // Positions within 0.1 of each other count as the same place.
            return Vector2.Distance(marker.rect.position, marker.nodeThanh.rect.position) <= 0.1f;
        });
    }

    [Fact]
    public void StoryBattleWonMovesTheStoryOn()
    {
        var player = AtStep("story4", 14, "BAC_KY_BO");
        // At step 14 the node above, DANG_CHAU, is marked as a battle.
        Assert.Contains("DANG_CHAU/objChamThan [battle]", player.WaitFor("objChamThan"));
        player.Run("click NodePlayer.ClickTop");
        player.WaitFor("[UIHopThoai2]");
        player.Run("click UIHopThoai2/btnSkip");
        var screen = player.WaitFor("[UIBeginAttack]");
        Assert.Contains("Phạm Bạch Hổ", screen);
        // Side 1, the opponent, loses, so the player wins.
        Fight(player, "story4", 1);
        Assert.Contains("Chúc mừng bạn nhận được, 240 vàng", player.WaitFor("[UIRewardStory]"));
        // The win moves the story to step 15 at DANG_CHAU.
        Assert.Equal((15, "DANG_CHAU"), Lock(() => (game.CharacterOf("story4").index_story, game.CharacterOf("story4").current_position)));
        player.Run("click UIRewardStory/btnClose");
        player.WaitFor("[UIExpand_RewardsStory]");
        player.Run("click UIExpand_RewardsStory/btnClose");
        screen = player.WaitFor("[UIHopThoai2]");
        Assert.Contains("[marker at DANG_CHAU]", screen);
        // After the story battle no marker remains and the next dialogue plays.
        Assert.DoesNotContain("objChamThan", screen);
    }

    [Fact]
    public void StoryBattleCancelledLostOrWithoutHearts()
    {
        var player = AtStep("story5", 14, "BAC_KY_BO");
        // StoryMoves one short of RoamingBotEvery makes the next move meet a roaming fight instead
        // of the story battle.
        Lock(() => game.CharacterOf("story5").StoryMoves = StoryApi.RoamingBotEvery - 1);
        player.Run("click NodePlayer.ClickTop");
        var screen = player.WaitFor("[UIBeginAttack]");
        Assert.Contains("Sơn Tặc", screen);
        Assert.Contains("[marker at BAC_KY_BO -> DANG_CHAU]", screen);
        // Cancelling the fight takes the marker back to BAC_KY_BO.
        player.Run("click UIBeginAttack.HuyTran");
        Assert.Contains("[marker at BAC_KY_BO]", player.WaitFor("btnTop [way]"));
        // The marker must be drawn on its node, not left partway along the way.
        Assert.True(MarkerOnItsNode());

        // The next move reaches the story battle's dialogue.
        player.Run("click NodePlayer.ClickTop");
        player.WaitFor("[UIHopThoai2]");
        player.Run("click UIHopThoai2/btnSkip");
        player.WaitFor("[UIBeginAttack]");
        // With no lives left on the client, starting the fight shows a notice and no match is
        // created on the server.
        EngineLoop.Post(() => CharacterManager.instance.GetCharacter().ResurrectionTimes = 0);
        player.Run("click UIBeginAttack.ClickDanh");
        Assert.Contains("Bạn đã hết mạng", player.WaitFor("[UIThongBao]"));
        Assert.Empty(Lock(() => game.Server.State.Matches.Where(m => m.Sides[0].Character == game.CharacterOf("story5")).ToList()));
        player.Run("click UIThongBao/btnClose");
        // Lives are given back so the next fight can start.
        EngineLoop.Post(() => CharacterManager.instance.GetCharacter().ResurrectionTimes = 5);

        // Side 0, the player, loses, so the losing dialogue plays.
        Fight(player, "story5", 0);
        Assert.Contains("Chống đối ta chỉ có chết", player.WaitFor("Chống đối ta chỉ có chết"));
        player.Run("click UIHopThoai2/btnSkip");
        Assert.Contains("DANG_CHAU/objChamThan [battle]", player.WaitFor("[marker at BAC_KY_BO]"));
        // After the loss the step stays 14 and the server records 4 lives.
        Assert.Equal((14, 4), Lock(() => (game.CharacterOf("story5").index_story, game.CharacterOf("story5").resurrection_times)));
    }

    [Fact]
    public void SideBattleWonEndsWithItsDialogueAndRewards()
    {
        // At step 10 the right way from NAM_HOA_LU leads to a side mission.
        var player = AtStep("story6", 10, "NAM_HOA_LU");
        player.Run("click NodePlayer.ClickRight");
        player.WaitFor("Giúp chúng tôi với");
        player.Run("click UIHopThoai2/btnSkip");
        Assert.Contains("Yêu Quái", player.WaitFor("[UIBeginAttack]"));
        Fight(player, "story6", 1);
        player.WaitFor("Yêu quái đã bị diệt");
        player.Run("click UIHopThoai2/btnSkip");
        Assert.Contains("300 vàng, 100 kinh nghiệm", player.WaitFor("[UIRewardStory]"));
        // The side mission AI_CHAU is marked rewarded while the main step stays 10.
        Assert.Equal(("rewarded", 10), Lock(() => (StoryApi.Status(game.CharacterOf("story6"), "AI_CHAU"), game.CharacterOf("story6").index_story)));
    }

    [Fact]
    public void SideMissionsKeepTheirOwnDialogues()
    {
        // Leaving a side mission's node, on a move without a battle, keeps the mission there.
        var player = AtStep("story7", 10, "AI_CHAU");
        // The move left from AI_CHAU has no battle, so no dialogue plays at NAM_HOA_LU.
        player.Run("click NodePlayer.ClickLeft");
        player.WaitFor("[marker at NAM_HOA_LU]");
        Assert.DoesNotContain("[UIHopThoai2]", player.WaitFor("btnRight [way]"));
        player.Run("click NodePlayer.ClickRight");
        // Moving back right plays the side mission's dialogue again.
        Assert.Contains("Giúp chúng tôi với", player.WaitFor("Giúp chúng tôi với"));

        // The monk's challenge (CHUA) ends with its own closing scene.
        player = AtStep("story8", 12, "NAM_DUONG_LAM");
        // At step 12 the way left from NAM_DUONG_LAM leads to the monk's challenge.
        player.Run("click NodePlayer.ClickLeft");
        player.WaitFor("Mô phật");
        player.Run("click UIHopThoai2/btnSkip");
        Assert.Contains("La Hán Trận", player.WaitFor("[UIBeginAttack]"));
        Fight(player, "story8", 1);
        // The win ends with that mission's own closing dialogue.
        Assert.Contains("Võ công của tướng quân", player.WaitFor("Võ công của tướng quân"));
    }
}

/*
 * Drives the running game through a Player's text commands to check the settings screen opened
 * from the main screen's avatar: stat points, the sound toggle, the email entry and the check-in
 * entry. Each test logs a new account into the main screen through the shared GameFixture, opens
 * the settings with OpenSetting, then alternates Run commands with WaitFor on text the screen dump
 * must contain. Results are checked both on screen text and on server-side state read back through
 * the fixture, such as the character's stats or the account's email. Each test here logs in under
 * its own user name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class SettingTests
{
    /// <summary>
    /// Shared by every class in the "game" collection; xUnit injects the same instance, which gives
    /// access to the game and to the server state.
    /// </summary>
    private readonly GameFixture game;

    public SettingTests(GameFixture game) => this.game = game;

    private static string OpenSetting(Player player)
    {
        // Calls the main screen's avatar handler, then blocks until the stat-points label shows,
        // returning that screen text so callers can assert on the settings' first rendering.
        player.Run("click UIMain.ClickAvatar");
        return player.WaitFor("remainingPointsText: ");
    }

    [Fact]
    public void StatPointsGoOnAndComeOffOneAtATime()
    {
        var player = game.MainScreen("chiso");
        var screen = OpenSetting(player);
        // A new character starts at level 1 with 60 damage and 5 unspent points.
        Assert.Contains("classLevelText: class: hoa, lv: 1", screen);
        Assert.Contains("damageText: 60", screen);
        Assert.Contains("remainingPointsText: 5", screen);

        // The first wait expects 6, so strength starts at 5; five additions take it to 10 and
        // spend all 5 points.
        for (int i = 6; i <= 10; i++)
        {
            player.Run("click UISetting.AddStrength UISetting/btnAddStrength");
            player.WaitFor("strengthText: " + i);
        }
        // No points left: adding sends nothing (the server would refuse it with a notice).
        player.Run("click UISetting.AddAgility UISetting/btnAddAgility");
        // The first wait expects 4, so intelligence starts at 5; five minus clicks bring it to 0
        // and give back 5 points.
        for (int i = 4; i >= 0; i--)
        {
            player.Run("click UISetting.MinusIntelligence UISetting/btnMinusIntelligence");
            player.WaitFor("intelligenceText: " + i);
        }
        // A stat at 0 is not lowered.
        player.Run("click UISetting.MinusIntelligence UISetting/btnMinusIntelligence");
        // Points trace: 0 after the strength loop, 5 after the intelligence loop, 4 after this
        // add, 5 after lowering strength to 9, 6 after lowering agility from 5 to 4.
        player.Run("click UISetting.AddIntelligence UISetting/btnAddIntelligence");
        player.WaitFor("intelligenceText: 1");
        player.Run("click UISetting.MinusStrength UISetting/btnMinusStrength");
        player.WaitFor("strengthText: 9");
        player.Run("click UISetting.MinusAgility UISetting/btnMinusAgility");
        screen = player.WaitFor("agilityText: 4");
        Assert.Contains("remainingPointsText: 6", screen);
        // The refused add and the refused minus must not raise any notice on screen.
        Assert.DoesNotContain("Không đủ điểm", screen);
        Assert.DoesNotContain("nhỏ hơn 0", screen);
        // The server-side character must match the screen, so each click that changed a label
        // reached the server.
        var character = game.CharacterOf("chiso");
        Assert.Equal((9, 4, 1, 6), (character.strength, character.agility, character.intelligence, character.remaining_stat_points));
    }

    [Fact]
    public void SoundChoiceHoldsAfterARestart()
    {
        var player = game.MainScreen("amthanh");
        // Before sound is touched, every AudioSource on the AudioManager is expected at pitch 1.
        Assert.All(AudioManager.instance.GetComponents<AudioSource>(), s => Assert.Equal(1f, s.pitch));
        var screen = OpenSetting(player);
        Assert.Contains("btnSound [sprite]: soundOnSprite", screen);
        Assert.DoesNotContain("(sound off)", screen);
        player.Run("click UISetting/btnSound");
        // "show" dumps the current screen without waiting, so the toggle's effect must already be
        // visible.
        screen = player.Run("show");
        Assert.Contains("btnSound [sprite]: soundOffSprite", screen);
        Assert.Contains("(sound off)", screen);
        // The choice is stored in PlayerPrefs; reading with a default of 1 means a missing key
        // would count as on.
        Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled", 1));

        // After the restart the off state must come back from the stored preference, already
        // visible on the character selection screen.
        player = game.NewPlayer(restart: true);
        Assert.Contains("(sound off)", player.WaitFor("Cấp: 1"));
        player.Run("click UIChonNhanVat/itemChonNhanVats[0]/btnClick");
        player.WaitFor("[UIMain]");
        Assert.Contains("btnSound [sprite]: soundOffSprite", OpenSetting(player));
        // Toggling again returns the button to the on sprite and removes the sound-off mark.
        player.Run("click UISetting/btnSound");
        screen = player.Run("show");
        Assert.Contains("btnSound [sprite]: soundOnSprite", screen);
        Assert.DoesNotContain("(sound off)", screen);
    }

    [Fact]
    public void EmailEntryShowsTheUsersEmailAndAsksForVerification()
    {
        var player = game.MainScreen("thu");
        OpenSetting(player);
        player.Run("click UISetting/settingEmail/btnItem");
        // The email input opens prefilled with the account's current address.
        Assert.Contains("inputEmail [input]: thu@example.com", player.WaitFor("[UISettingEmail]"));
        // No text follows the path, leaving the field empty, which submit must refuse with a
        // notice popup.
        player.Run("type UISettingEmail/inputEmail");
        player.Run("click UISettingEmail/btnSubmit");
        Assert.StartsWith("[UIThongBao]", player.WaitFor("Email không được để trống"));
        player.Run("click UIThongBao/btnClose");

        player.Run("type UISettingEmail/inputEmail thu@mail.vn");
        player.Run("click UISettingEmail/btnSubmit");
        Assert.StartsWith("[UIThongBao]", player.WaitFor("Đã gửi yêu cầu xác thực email"));
        // The server stores the new address at submit time, before it is verified.
        var account = game.Server.State.FindAccount("thu");
        Assert.Equal("thu@mail.vn", account.email);

        // Marking the account verified on the server and reopening the entry must lock the input
        // and disable submit.
        account.verified = true;
        player.Run("click UIThongBao/btnClose");
        player.Run("click UISettingEmail/btnClose");
        player.Run("click UISetting/settingEmail/btnItem");
        // Waits on the locked marker, which appears only once the screen reflects the verified
        // state.
        var screen = player.WaitFor("[input, locked]");
        Assert.Contains("inputEmail [input, locked]: thu@mail.vn", screen);
        Assert.Contains("btnSubmit [button, disabled]", screen);
        Assert.Contains("btnSubmit/txt: Da xac thuc", screen);
    }

    [Fact]
    public void CheckInEntryOpensTheCheckIn()
    {
        var player = game.MainScreen("vaodiemdanh");
        // This account's main screen opens with the check-in popup, so it is closed before the
        // settings are opened.
        player.Run("click UIDiemDanh/btnClose");
        OpenSetting(player);
        player.Run("click UISetting/btnDiemDanh/btnItem");
        // The settings' check-in entry opens the same check-in screen again.
        Assert.StartsWith("[UIDiemDanh]", player.WaitFor("Hôm nay"));
    }
}

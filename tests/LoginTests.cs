/*
 * Tests sign-up, sign-in, the client's form checks and password reset through the login screens.
 * SignUp and SignIn also serve GameFixture.MainScreen on its way to a character. Each test starts
 * a fresh device with NewPlayer and uses its own user name.
 */
using Xunit;

[Collection("game")]
public class LoginTests
{
    private readonly GameFixture game;

    public LoginTests(GameFixture game) => this.game = game;

    /// <summary>Signs up through UITaoTaiKhoan as a player would; leaves the sign-up popup open.</summary>
    internal static void SignUp(Player player, string user, string password)
    {
        player.Run("click UILogin.CreateTaiKhoan");
        player.Run($"type UITaoTaiKhoan/inputUserName {user}");
        player.Run($"type UITaoTaiKhoan/inputPassWord {password}");
        player.Run($"type UITaoTaiKhoan/inputPassword2 {password}");
        player.Run($"type UITaoTaiKhoan/email {user}@example.com");
        player.Run("click UITaoTaiKhoan.ClickTao");
    }

    /// <summary>
    /// Returns the screen dump once the character picker shows, so callers can check that it is the
    /// top screen.
    /// </summary>
    internal static string SignIn(Player player, string user, string password)
    {
        player.Run($"type UILogin/inputUserName {user}");
        player.Run($"type UILogin/inputPassWord {password}");
        player.Run("click UILogin.ClickLogin");
        return player.WaitFor("[UIChonNhanVat]");
    }

    [Fact]
    public void SignInOpensThePickerAndTheNextStartSkipsTheForm()
    {
        var player = game.NewPlayer();
        SignUp(player, "lan", "matkhau1");
        Assert.Contains("Tạo tài khoản thành công", player.WaitFor("thành công"));
        player.Run("click UIThongBao/btnClose");

        Assert.StartsWith("[UIChonNhanVat]", SignIn(player, "lan", "matkhau1"));
        Assert.DoesNotContain("[UILogin]", player.Run("show"));

        // restart keeps the persistent data path and with it the saved sign-in, so the new start
        // reaches the picker without the form.
        player = game.NewPlayer(restart: true);
        Assert.StartsWith("[UIChonNhanVat]", player.WaitFor("[UIChonNhanVat]"));
    }

    [Fact]
    public void SignInRefusals()
    {
        var player = game.NewPlayer();
        SignUp(player, "minh", "dung123");
        player.WaitFor("thành công");
        player.Run("click UIThongBao/btnClose");

        // With no password, show right after the click still starts with UILogin, with no wait.
        // The wrong password "sai" brings a refusal popup and no picker.
        player.Run("type UILogin/inputUserName minh");
        player.Run("click UILogin.ClickLogin");
        Assert.StartsWith("[UILogin]", player.Run("show"));

        player.Run("type UILogin/inputPassWord sai");
        player.Run("click UILogin.ClickLogin");
        var screen = player.WaitFor("Sai mật khẩu");
        Assert.StartsWith("[UIThongBao]", screen);
        Assert.Contains("Sai mật khẩu", screen);
        Assert.DoesNotContain("[UIChonNhanVat]", screen);
    }

    [Fact]
    public void SignUpChecksItsFieldsBeforeSending()
    {
        var player = game.NewPlayer();
        player.Run("click UILogin.CreateTaiKhoan");
        player.Run("type UITaoTaiKhoan/inputUserName hoa");
        // Both refusals are read with show right after the click, with no wait, and the server has
        // no account hoa afterwards.
        player.Run("click UITaoTaiKhoan.ClickTao");
        Assert.Contains("Vui lòng nhập đầy đủ thông tin", player.Run("show"));
        player.Run("click UIThongBao/btnClose");

        player.Run("type UITaoTaiKhoan/inputPassWord abc");
        player.Run("type UITaoTaiKhoan/inputPassword2 abd");
        player.Run("type UITaoTaiKhoan/email hoa@example.com");
        player.Run("click UITaoTaiKhoan.ClickTao");
        Assert.Contains("Mật khẩu lặp lại không khớp với nhau", player.Run("show"));
        Assert.Null(game.Server.State.FindAccount("hoa"));

        player.Run("click UIThongBao/btnClose");
        player.Run("click UITaoTaiKhoan.ClickInfoEmail");
        Assert.StartsWith("[UIThongBao]", player.Run("show"));
    }

    [Fact]
    public void PasswordReset()
    {
        var player = game.NewPlayer();
        SignUp(player, "tuan", "pw12345");
        player.WaitFor("thành công");
        player.Run("click UIThongBao/btnClose");

        player.Run("click UILogin.QuenMatKhau");
        // Reset is refused for empty fields and for an unknown user. It is sent for tuan with the
        // email SignUp gave.
        player.Run("click UIQuenMatKhau.SendRequest");
        Assert.Contains("Vui lòng nhập đầy đủ thông tin", player.Run("show"));
        player.Run("click UIThongBao/btnClose");

        player.Run("type UIQuenMatKhau/inputUserName khongco");
        player.Run("type UIQuenMatKhau/inputEmail khongco@example.com");
        player.Run("click UIQuenMatKhau.SendRequest");
        Assert.Contains("Tài khoản không tồn tại", player.WaitFor("Tài khoản không tồn tại"));

        player.Run("click UIThongBao/btnClose");
        player.Run("type UIQuenMatKhau/inputUserName tuan");
        player.Run("type UIQuenMatKhau/inputEmail tuan@example.com");
        player.Run("click UIQuenMatKhau.SendRequest");
        Assert.Contains("Đã gửi yêu cầu lấy lại mật khẩu", player.WaitFor("Đã gửi yêu cầu"));
    }
}

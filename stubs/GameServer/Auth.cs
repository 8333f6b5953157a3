// Part of the game server's stand-in: accounts and tokens (/auth/...).
namespace GameServer;

public static class AuthApi
{
    public static void Map(WebApplication app)
    {
        app.Post("/auth/signup", r =>
        {
            var userName = r.Text("user_name", "tên đăng nhập");
            var password = r.Text("password", "mật khẩu");
            var email = r.OptText("email");
            if (r.State.FindAccount(userName) != null)
            {
                throw Api.Fail(409, "Tên đăng nhập đã tồn tại");
            }
            var account = new Account { user_name = userName, Password = password, email = string.IsNullOrEmpty(email) ? null : email };
            r.State.Accounts[account.user_id] = account;
            return new Answer(201, new { message = "Tạo tài khoản thành công", account.user_id, account.user_name, account.email });
        });

        app.Post("/auth/signin", r =>
        {
            var userName = r.Text("user_name", "tên đăng nhập");
            var password = r.Text("password", "mật khẩu");
            var account = r.State.FindAccount(userName) ?? throw Api.Fail(404, "Tài khoản không tồn tại");
            if (account.Password != password)
            {
                throw Api.Fail(401, "Sai mật khẩu");
            }
            return Tokens(r.State.Issue(account.user_id));
        });

        app.Post("/auth/refreshToken", r =>
        {
            var token = r.Text("refreshToken");
            if (!r.State.RefreshTokens.TryGetValue(token, out var old) || !r.State.Accounts.ContainsKey(old.AccountId))
            {
                throw Api.Fail(401, "Phiên đăng nhập đã hết hạn, vui lòng đăng nhập lại");
            }
            return Tokens(r.State.Issue(old.AccountId, old.CharacterId));
        });

        app.Post("/auth/request-password-reset", r =>
        {
            var userName = r.Text("user_name", "tên đăng nhập");
            var email = r.Text("email");
            var account = r.State.FindAccount(userName) ?? throw Api.Fail(404, "Tài khoản không tồn tại");
            if (!string.Equals(account.email, email, StringComparison.OrdinalIgnoreCase))
            {
                throw Api.Fail(400, "Email không khớp với tài khoản");
            }
            account.PasswordResetAskedAt = Api.Now();
            return new { message = "Đã gửi yêu cầu lấy lại mật khẩu" };
        });

        app.Post("/auth/select-character", r =>
        {
            var id = r.Text("character_id");
            var account = r.Account;
            if (!r.State.Characters.TryGetValue(id, out var character) || character.user_id != account.user_id)
            {
                throw Api.Fail(404, "Không tìm thấy nhân vật");
            }
            return Tokens(r.State.Issue(account.user_id, character.character_id));
        });
    }

    private static object Tokens(Session s) => new { accessToken = s.AccessToken, refreshToken = s.RefreshToken };
}

// Part of the game server's stand-in: what the settings screen changes: stat points
// (/character/addStatsPoint, /character/minusStatsPoint) and the email to verify
// (/auth/request-verify-user; nothing is mailed from here).
namespace GameServer;

public static class SettingsApi
{
    public static void Map(WebApplication app)
    {
        app.Post("/character/addStatsPoint", r => ChangeStats(r, 1));
        app.Post("/character/minusStatsPoint", r => ChangeStats(r, -1));

        app.Post("/auth/request-verify-user", r =>
        {
            var account = r.Account;
            var email = r.Text("email").Trim();
            if (account.verified)
            {
                throw Api.Fail(400, "Email đã được xác thực");
            }
            if (!System.Net.Mail.MailAddress.TryCreate(email, out _))
            {
                throw Api.Fail(400, "Email không hợp lệ");
            }
            if (r.State.Accounts.Values.Any(a => a != account && string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase)))
            {
                throw Api.Fail(409, "Email đã được dùng cho tài khoản khác");
            }
            account.email = email;
            return new { message = "Đã gửi email xác thực" };
        });
    }

    /// <summary>Moves points between the unspent pool and the stats (sign 1 spends, -1 takes back).</summary>
    private static object ChangeStats(Req r, int sign)
    {
        var c = r.Character;
        int strength = r.Int("strength"), agility = r.Int("agility"), intelligence = r.Int("intelligence");
        if (strength < 0 || agility < 0 || intelligence < 0)
        {
            throw Api.Fail(400, "Số điểm không hợp lệ");
        }
        if (sign > 0 && strength + agility + intelligence > c.remaining_stat_points)
        {
            throw Api.Fail(400, "Không đủ điểm tiềm năng");
        }
        if (sign < 0 && (strength > c.strength || agility > c.agility || intelligence > c.intelligence))
        {
            throw Api.Fail(400, "Chỉ số không thể nhỏ hơn 0");
        }
        c.strength += sign * strength;
        c.agility += sign * agility;
        c.intelligence += sign * intelligence;
        c.remaining_stat_points -= sign * (strength + agility + intelligence);
        return new { message = "Cập nhật chỉ số thành công", character = c };
    }
}

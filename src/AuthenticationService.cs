/// <summary>
/// Holds the access token in memory and keeps both tokens encrypted in PlayerPrefs, so a later start
/// can sign in again from the refresh token.
/// </summary>
public static class AuthenticationService
{
    private const string AccessTokenKey = "AccessToken";
    private const string RefreshTokenKey = "RefreshToken";

    private static string accessToken;

    public static void SetAccessToken(string token)
    {
        accessToken = token;
        Save(AccessTokenKey, token);
    }

    public static void SetRefreshToken(string token)
    {
        Save(RefreshTokenKey, token);
    }

    /// <summary>
    /// Null until a token is set in this run; LoadAccessToken reads the saved one.
    /// </summary>
    public static string GetAccessToken()
    {
        return accessToken;
    }

    public static string LoadAccessToken()
    {
        return SecurePlayerPrefs.GetString(AccessTokenKey, "");
    }

    /// <summary>
    /// "" when none is saved.
    /// </summary>
    public static string LoadRefreshToken()
    {
        return SecurePlayerPrefs.GetString(RefreshTokenKey, "");
    }

    public static void ClearTokens()
    {
        accessToken = null;
        UnityEngine.PlayerPrefs.DeleteKey(AccessTokenKey);
        UnityEngine.PlayerPrefs.DeleteKey(RefreshTokenKey);
        UnityEngine.PlayerPrefs.Save();
    }

    private static void Save(string key, string token)
    {
        if (string.IsNullOrEmpty(token))
        {
            UnityEngine.PlayerPrefs.DeleteKey(key);
            UnityEngine.PlayerPrefs.Save();
            return;
        }
        SecurePlayerPrefs.SetString(key, token);
    }
}

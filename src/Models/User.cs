using UnityEngine;

/// <summary>
/// An account as others see it (leaderboard) and as its owner sees it (email settings).
/// </summary>
[System.Serializable]
public class User
{
    [SerializeField] private string user_name;
    public string UserName
    {
        get { return user_name; }
        set { user_name = value; }
    }
    [SerializeField] private string avatar;
    public string Avatar
    {
        get { return avatar; }
        set { avatar = value; }
    }
    [SerializeField] private string email;
    public string Email
    {
        get { return email; }
        set { email = value; }
    }
    [SerializeField] private bool is_verified;
    public bool IsVerified
    {
        get { return is_verified; }
        set { is_verified = value; }
    }
}

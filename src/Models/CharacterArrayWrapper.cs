/// <summary>
/// Answer of /character in Unity's JsonUtility wrapper form, { "characters": [...] }.
/// </summary>
[System.Serializable]
public class CharacterArrayWrapper
{
    public CharacterModel[] characters;
}

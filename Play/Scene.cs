using UnityEngine;

/// <summary>
/// Builds the scene objects that the game's scene file would hold (the engine stand-in has no scene
/// files): each comes from its layout "Scene/<Name>", under the canvas tagged CanvasMain where it is
/// part of the UI. Then it opens UILogin through PopupManager, as the game's start does.
/// </summary>
public static class Scene
{
    private static readonly string[] Managers =
    {
        "UnityThread", "AudioManager", "SpriteManager", "SocketManager", "PoolManager", "TimemerManager",
        "ScripTableManager", "SkillManager", "CameraFollowPlayer",
    };

    private static readonly string[] CanvasParts = { "PopupManager", "Spinner" };

    public static void Build()
    {
        foreach (var name in Managers)
            Create(name, null);

        var canvas = new GameObject("CanvasMain");
        canvas.tag = "CanvasMain";
        foreach (var name in CanvasParts)
            Create(name, canvas.transform);

        PopupManager.instance.CreateObj("UILogin", "Prefabs/UI/Login/");
    }

    private static GameObject Create(string name, Transform parent)
    {
        var obj = Object.Instantiate(Resources.Load<GameObject>("Scene/" + name), parent);
        obj.name = name;
        return obj;
    }
}

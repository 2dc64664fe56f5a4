// The scene registry: build index 1 Title, 2 Game, 3 local_Game, as in the Unity build settings.
using UnityEngine;

static partial class Scenes
{
    public static void Register()
    {
        Layers();
        Host.RegisterScene("Title", 1, Title);
        Host.RegisterScene("Game", 2, Game);
        Host.RegisterScene("local_Game", 3, LocalGame);
    }

    static void Layers()
    {
        Host.DefineLayer(8, "Pad");
        Host.DefineLayer(9, "Racket");
    }

    static void Game() { GameScene(); }
    static void LocalGame() { LocalGameScene(); }

    static partial void GameScene();
    static partial void LocalGameScene();

    /// <summary>The main camera every scene has.</summary>
    static GameObject MainCamera(Transform parent = null)
    {
        var cam = Kit.Obj("Main Camera", parent, "MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        return cam;
    }
}

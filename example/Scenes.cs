// Scenes: registers the builder of every scene the example lays out.
using UnityEngine;

public static class Scenes
{
    public static void RegisterAll()
    {
        // Main calls this before EngineHost.Boot, so every builder is known first. These five
        // paths map straight to a builder, while the Register calls below also add their scene's
        // commands, such as interact, help and answer.
        EngineHost.RegisterScene("Assets/Scenes/Splash.unity", SplashScene.Build);
        EngineHost.RegisterScene("Assets/Scenes/TOC.unity", TocScene.Build);
        EngineHost.RegisterScene("Assets/Scenes/Profile.unity", ProfileScene.Build);
        EngineHost.RegisterScene("Assets/Scenes/Main.unity", MainScene.Build);
        EngineHost.RegisterScene("Assets/Scenes/Loading.unity", LoadingScene.Build);
        WorldScene.Register();
        QuizScene.Register();
        ARScene.Register();
        DressingRoomScene.Register();
    }
}

// Scenes: registers the builder of every scene the example lays out.
public static class Scenes
{
    public static void RegisterAll()
    {
        SplashScene.Register();
        TocScene.Register();
        ProfileScene.Register();
        MainScene.Register();
        LoadingScene.Register();
        WorldScene.Register();
        QuizScene.Register();
        ARScene.Register();
        DressingRoomScene.Register();
    }
}

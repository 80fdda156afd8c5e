namespace SydaNex.Camera
{
    /// <summary>
    /// The default camera of the current scene
    /// </summary>
    public static class ShortcutDefaultCamera
    {
        public static DefaultCamera Camera { get; private set; }

        public static void Change(DefaultCamera camera)
        {
            Camera = camera;
        }
    }
}

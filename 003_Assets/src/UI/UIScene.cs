namespace SydaNex.UI
{
    /// <summary>
    /// The UI scenes named in the UIDescriptor
    /// </summary>
    public enum UIScene
    {
        INTRO_SPLASH,
        LOADING,
        MAIN,
        PROFILE,
        TOC
    }
}

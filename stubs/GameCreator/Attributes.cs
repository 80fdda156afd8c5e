// Stand-in for GameCreator's editor attributes, icons and ColorTheme: plain markers on the nodes.
using System;

namespace GameCreator.Runtime.Common
{
    [AttributeUsage(AttributeTargets.All)]
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CategoryAttribute : Attribute
    {
        public CategoryAttribute(string category)
        {
            Category = category;
        }

        public string Category { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ImageAttribute : Attribute
    {
        public ImageAttribute(Type icon, ColorTheme.Type color, Type overlay = null)
        {
            Icon = icon;
            Color = color;
            Overlay = overlay;
        }

        public Type Icon { get; }
        public ColorTheme.Type Color { get; }
        public Type Overlay { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class VersionAttribute : Attribute
    {
        public VersionAttribute(int major, int minor, int patch)
        {
            Version = new Version(major, minor, patch);
        }

        public Version Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class KeywordsAttribute : Attribute
    {
        public KeywordsAttribute(params string[] keywords)
        {
            Keywords = keywords;
        }

        public string[] Keywords { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ParameterAttribute : Attribute
    {
        public ParameterAttribute(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; }
        public string Description { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ExampleAttribute : Attribute
    {
        public ExampleAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    public static class ColorTheme
    {
        public enum Type
        {
            TextNormal,
            TextLight,
            TextLighter,
            Red,
            Yellow,
            Blue,
            Purple
        }
    }

    public class IconAimTarget { }
    public class IconBoltOutline { }
    public class IconBust { }
    public class IconCameraShot { }
    public class IconCharacterGesture { }
    public class IconCharacterInteract { }
    public class IconCharacterWalk { }
    public class IconCubeSolid { }
    public class IconDialogue { }
    public class IconEye { }
    public class IconMeleeSkill { }
    public class IconTimer { }
    public class IconUnity { }
    public class OverlayArrowLeft { }
    public class OverlayArrowRight { }
}

namespace GameCreator.Runtime.Environment
{
    // The project imports this namespace and uses nothing from it.
    internal static class EnvironmentNamespace
    {
    }
}

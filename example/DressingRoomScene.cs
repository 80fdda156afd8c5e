// DressingRoomScene: the ToonTeens dressing room: TTDressingRoom with its camera and camera positions, the boy and girl characters,
// the part panels and the buttons wired to its public methods (as the scene's persistent onClick calls); `outfit` shows the character and how it is turned.
using System;
using System.Globalization;
using System.Linq;
using ToonTeens;
using UnityEngine;
using UnityEngine.UI;

public static class DressingRoomScene
{
    public const string Path = "Assets/Scenes/DressingRoom.unity";

    // Camera shots: hair, head, chest, legs, feet, whole body (TTDressingRoom's campositions and LookAt heights).
    static readonly (string name, Vector3 position)[] Shots =
    {
        ("CamHair", new Vector3(0f, 1.35f, 1.1f)),
        ("CamHead", new Vector3(0f, 1.25f, 1.2f)),
        ("CamChest", new Vector3(0f, 0.9f, 1.6f)),
        ("CamLegs", new Vector3(0f, 0.45f, 1.6f)),
        ("CamFeet", new Vector3(0f, 0.15f, 1.2f)),
        ("CamBody", new Vector3(0f, 0.9f, 3.2f)),
    };

    /// <summary>
    /// Hands Build to EngineHost under Path, then adds the "outfit" command. The command's lambda
    /// ignores its arguments and only calls Outfit.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(Path, Build);
        Commands.Add("outfit", a => Outfit(), "outfit: the dressing room's character, its parts and colours, the camera and how the character is turned");
    }

    static void Build()
    {
        GameObject cameraObject = Layout.Object("Main Camera");
        cameraObject.tag = "MainCamera";
        Camera camera = Layout.Add<Camera>(cameraObject);

        // CameraPositions gets one child for each Shots entry, in the same order. Index 0 is
        // CamHair and index 5 is CamBody, and the toolbar's CamPos indices depend on that order.
        GameObject positions = Layout.Object("CameraPositions");
        Transform[] shots = Shots.Select(s =>
        {
            Transform shot = Layout.Object(s.name, positions.transform).transform;
            shot.position = s.position;
            // Euler(0, 180, 0) turns each shot to face along negative z. Every shot sits at a
            // positive z, so each one looks back toward the z = 0 plane.
            shot.rotation = Quaternion.Euler(0f, 180f, 0f);
            return shot;
        }).ToArray();

        // The character prefabs (assets: under an inactive holder, only instantiated).
        Transform prefabs = Layout.Object("CharacterPrefabs").transform;
        // Range(1, 4) yields 1, 2, 3, 4, which gives Boy1..Boy4 (and Girl1..Girl4 below), so
        // boys[0] is Boy1. The maker type given to Character decides whether Outfit later reports
        // "boy" or "girl".
        GameObject[] boys = Enumerable.Range(1, 4).Select(i => Character<TTBoyPrefabMaker>("Boy" + i, prefabs)).ToArray();
        GameObject[] girls = Enumerable.Range(1, 4).Select(i => Character<TTGirlPrefabMaker>("Girl" + i, prefabs)).ToArray();

        // The room: its first child is the look-at target, its second the character on show (an instance of the first boy).
        GameObject roomObject = Layout.Object("DressingRoom");
        // The target is created before the character so that it is the room's first child and the
        // character its second.
        Layout.Object("Target", roomObject.transform);
        // Instantiate names its copy with a "(Clone)" suffix. Renaming it back to the prefab's
        // name makes Outfit report "Boy1".
        GameObject first = UnityEngine.Object.Instantiate(boys[0], roomObject.transform);
        first.name = boys[0].name;

        Transform canvas = Menus.Canvas();
        Transform bar = Layout.Object("Toolbar", canvas).transform;
        // Both arrays follow the order top, head, chest, legs, feet. The indices used below and in
        // the room's references rely on that order.
        GameObject[] boyPanels = { Panel("Top", canvas), Panel("Head", canvas), Panel("Chest", canvas), Panel("Legs", canvas), Panel("Feet", canvas) };
        GameObject[] girlPanels = { Panel("TopGirl", canvas), Panel("HeadGirl", canvas), Panel("ChestGirl", canvas), Panel("LegsGirl", canvas), Panel("FeetGirl", canvas) };
        // The girl's leg buttons go on this child of the LegsGirl panel, not on the panel itself.
        // The same object is also handed to the room as GirlLegs.
        GameObject girlLegs = Layout.Object("GirlLegs", girlPanels[3].transform);
        GameObject boyHood = Layout.Object("BoyHood", canvas);
        GameObject girlHood = Layout.Object("GirlHood", canvas);
        // Both hood holders start hidden, and each holds only its hood up/down button.
        boyHood.SetActive(false);
        girlHood.SetActive(false);

        // The pairs give the room its references by member name. campositions receives the shot
        // transforms in Shots order, so CamPos(n) matches Shots[n].
        TTDressingRoom room = Layout.Add<TTDressingRoom>(roomObject,
            ("Mcam", camera), ("Boys", boys), ("Girls", girls),
            ("Top", boyPanels[0]), ("Head", boyPanels[1]), ("Chest", boyPanels[2]), ("Legs", boyPanels[3]), ("Feet", boyPanels[4]),
            ("TopGirl", girlPanels[0]), ("HeadGirl", girlPanels[1]), ("ChestGirl", girlPanels[2]), ("LegsGirl", girlPanels[3]), ("FeetGirl", girlPanels[4]),
            ("GirlLegs", girlLegs), ("BoyHood", boyHood), ("GirlHood", girlHood),
            ("DRBoyAnimations", Controller("DRBoyAnimations")), ("DRGirlAnimations", Controller("DRGirlAnimations")),
            ("campositions", shots));

        // The toolbar: gender, character, panels (with their camera shot), randomize, nude, embarrassment, zoom lock.
        Click(bar, "ChangeGender", "Boy / girl", room.ChangeGender);
        Click(bar, "PrevCharacter", "Previous character", () => room.NextCharacter(-1));
        Click(bar, "NextCharacter", "Next character", () => room.NextCharacter(1));
        string[] parts = { "Hair", "Head", "Chest", "Legs", "Feet" };
        for (int i = 0; i < parts.Length; i++)
        {
            // A C# for loop shares one variable across all its iterations. Without this copy every
            // lambda would read i after the loop ends (5), and each button would call
            // ActivePanel(5) and CamPos(5).
            int index = i;
            Click(bar, "Show" + parts[i], parts[i], () =>
            {
                // The part's panel index and its shot index are the same: Hair→0→CamHair,
                // Head→1→CamHead, and so on through Feet→4→CamFeet.
                room.ActivePanel(index);
                room.CamPos(index);
            });
        }
        // 5 is the last shot, CamBody. This button moves only the camera and leaves the active
        // panel unchanged.
        Click(bar, "WholeBody", "Whole body", () => room.CamPos(5));
        Click(bar, "Randomize", "Randomize", room.Randomize);
        Click(bar, "Nude", "Nude", room.Nude);
        Click(bar, "Embarrassed", "Embarrassed", room.Embarrasment);
        Click(bar, "LockZoom", "Lock zoom", room.LockZoomONOFF);
        Click(bar, "Hood", "Hood on / off", room.Hoodonoff);

        // Boy panels.
        PartButtons(boyPanels[0], "Hair", "Hair", 4, room.SetHair);
        // Hair, hat, skin, eye and glasses colours use separate Next and Prev methods on the room.
        Colours(boyPanels[0], "HairColor", "hair colour", room.NextHairColor, room.PrevHairColor);
        Colours(boyPanels[0], "HatColor", "hat colour", room.NextHatColor, room.PrevHatColor);
        Colours(boyPanels[1], "SkinColor", "skin colour", room.NextSkinColor, room.PrevSkinColor);
        Colours(boyPanels[1], "EyesColor", "eye colour", room.NextEyesColor, room.PrevEyesColor);
        Colours(boyPanels[1], "Glasses", "glasses", room.NextGlasses, room.PrevGlasses);
        Click(boyPanels[1].transform, "GlassesOnOff", "Glasses on / off", room.GlassesONOFF);
        PartButtons(boyPanels[2], "Chest", "Chest", 4, room.SetChest);
        // Chest, jacket, legs and feet colours use one room method for both buttons: argument 0
        // for the Next button and 1 for the Previous button.
        Colours(boyPanels[2], "ChestColor", "chest colour", () => room.NextChestColor(0), () => room.NextChestColor(1));
        Colours(boyPanels[2], "JacketColor", "jacket colour", () => room.NextJacketColor(0), () => room.NextJacketColor(1));
        Click(boyPanels[2].transform, "JacketOnOff", "Jacket on / off", room.JacketONOFF);
        PartButtons(boyPanels[3], "Legs", "Legs", 4, room.SetLegs);
        Colours(boyPanels[3], "LegsColor", "legs colour", () => room.NextLegsColor(0), () => room.NextLegsColor(1));
        PartButtons(boyPanels[4], "Feet", "Feet", 4, room.SetFeet);
        Colours(boyPanels[4], "FeetColor", "feet colour", () => room.NextFeetColor(0), () => room.NextFeetColor(1));
        Click(boyHood.transform, "HoodUpDown", "Hood up / down", room.Hoodupdpwn);

        // Girl panels.
        PartButtons(girlPanels[0], "GirlHair", "Hair", 4, room.SetHairGirl);
        Colours(girlPanels[0], "GirlHairColor", "hair colour", room.NextHairColorGirl, room.PrevHairColorGirl);
        Colours(girlPanels[0], "GirlHatColor", "hat colour", room.NextHatColorGirl, room.PrevHatColorGirl);
        Colours(girlPanels[1], "GirlSkinColor", "skin colour", room.NextSkinColorGirl, room.PrevSkinColorGirl);
        Colours(girlPanels[1], "GirlEyesColor", "eye colour", room.NextEyesColorGirl, room.PrevEyesColorGirl);
        Colours(girlPanels[1], "GirlGlasses", "glasses", room.NextGlassesGirl, room.PrevGlassesGirl);
        Click(girlPanels[1].transform, "GirlGlassesOnOff", "Glasses on / off", room.GlassesONOFFGirl);
        // The girl's chest row gets eight buttons, GirlChest1..GirlChest8, calling SetChestGirl(0)
        // through SetChestGirl(7). Every other part row gets four.
        PartButtons(girlPanels[2], "GirlChest", "Chest", 8, room.SetChestGirl);
        Colours(girlPanels[2], "GirlChestColor", "chest colour", () => room.NextChestColorGirl(0), () => room.NextChestColorGirl(1));
        Colours(girlPanels[2], "GirlJacketColor", "jacket colour", () => room.NextJacketColorGirl(0), () => room.NextJacketColorGirl(1));
        Click(girlPanels[2].transform, "GirlJacketOnOff", "Jacket on / off", room.JacketONOFF);
        PartButtons(girlLegs, "GirlLegs", "Legs", 4, room.SetLegsGirl);
        Colours(girlLegs, "GirlLegsColor", "legs colour", () => room.NextLegsColorGirl(0), () => room.NextLegsColorGirl(1));
        PartButtons(girlPanels[4], "GirlFeet", "Feet", 4, room.SetFeetGirl);
        Colours(girlPanels[4], "GirlFeetColor", "feet colour", () => room.NextFeetColorGirl(0), () => room.NextFeetColorGirl(1));
        Click(girlHood.transform, "GirlHoodUpDown", "Hood up / down", room.Hoodupdpwn);

        // Activation comes only after every reference and listener is in place, in this order:
        // camera, shot positions, room, UI.
        Layout.Activate(cameraObject);
        Layout.Activate(positions);
        Layout.Activate(roomObject);
        Layout.Activate(canvas.gameObject);
    }

    /// <summary>
    /// Adds Animator, the maker T and Playanimation to the new object in that order. The holder
    /// passed in decides where the character lives.
    /// </summary>
    static GameObject Character<T>(string name, Transform holder) where T : TTPrefabMaker
    {
        GameObject character = Layout.Object(name, holder);
        Layout.Add<Animator>(character);
        Layout.Add<T>(character);
        Layout.Add<Playanimation>(character);
        return character;
    }

    static RuntimeAnimatorController Controller(string name)
    {
        // A controller that carries only its name; the room receives one for boys and one for
        // girls.
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.name = name;
        return controller;
    }

    static GameObject Panel(string name, Transform canvas)
    {
        // Appends "Panel" to the name, so "Top" becomes "TopPanel".
        return Layout.Object(name + "Panel", canvas);
    }

    static void Click(Transform parent, string name, string label, Action action)
    {
        // AddListener takes a UnityAction, so the Action is wrapped in a lambda instead of being
        // passed directly.
        Layout.Button(name, parent, label).onClick.AddListener(() => action());
    }

    static void PartButtons(GameObject panel, string name, string label, int count, Action<int> set)
    {
        // With count 4 and name "Hair" this creates Hair1..Hair4, labelled "Hair 1".."Hair 4" and
        // calling set(0)..set(3). Names are 1-based while indices are 0-based. index is copied for
        // the same reason as in Build.
        for (int i = 0; i < count; i++)
        {
            int index = i;
            Click(panel.transform, name + (i + 1), label + " " + (i + 1), () => set(index));
        }
    }

    static void Colours(GameObject panel, string name, string label, Action next, Action previous)
    {
        // For example, "HairColor" gives the buttons NextHairColor and PrevHairColor, labelled
        // "Next hair colour" and "Previous hair colour".
        Click(panel.transform, "Next" + name, "Next " + label, next);
        Click(panel.transform, "Prev" + name, "Previous " + label, previous);
    }

    // What a person sees of the room: the character on show with its parts and colours, and where the camera is.
    static void Outfit()
    {
        // Uses the first TTDressingRoom found. Without one, the command fails with a
        // CommandException and prints nothing.
        TTDressingRoom room = UnityEngine.Object.FindObjectOfType<TTDressingRoom>();
        if (room == null)
        {
            throw new Commands.CommandException("no dressing room in this scene");
        }
        // GetComponentsInChildren returns components in hierarchy order, and LastOrDefault takes
        // the last maker under the room. After Build that is the single instantiated character.
        // Prefabs under CharacterPrefabs are outside the room and are never searched.
        TTPrefabMaker maker = room.GetComponentsInChildren<TTPrefabMaker>().LastOrDefault();
        if (maker == null)
        {
            throw new Commands.CommandException("no character on show");
        }
        Animator animator = maker.GetComponent<Animator>();
        // The Animator may be missing; the null-conditional reads then print "-" in place of the
        // state or the controller name.
        Console.WriteLine($"character: {maker.name} ({(maker is TTGirlPrefabMaker ? "girl" : "boy")}), animation {animator?.CurrentState ?? "-"}, controller {animator?.runtimeAnimatorController?.name ?? "-"}");
        // The hood prints "off" whenever hoodon is false, whatever hoodup holds. Only with hoodon
        // true does it print "up" or "down".
        Console.WriteLine($"parts: hair {maker.hair}, chest {maker.chest}, legs {maker.legs}, feet {maker.feet}, glasses {maker.glasses}{(maker.glassesactive ? " (on)" : " (off)")}, jacket {(maker.jacketactive ? "on" : "off")}, hood {(maker.hoodon ? (maker.hoodup ? "up" : "down") : "off")}");
        Console.WriteLine($"colours: hair {maker.haircolor}, hat {maker.hatcolor}, skin {maker.skincolor}, eyes {maker.eyescolor}, chest {maker.chestcolor}, jacket {maker.jacketcolor}, legs {maker.legscolor}, feet {maker.feetcolor}");
        Transform cam = room.Mcam.transform;
        // The invariant culture keeps a dot as the decimal separator whatever the machine's
        // locale. A position of (0, 0.9, 3.2) prints as "camera: (0.00, 0.90, 3.20)".
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "camera: ({0:F2}, {1:F2}, {2:F2})", cam.position.x, cam.position.y, cam.position.z));
        // Reads the room object's yaw, not the character's own. eulerAngles.y lies in 0–360, and
        // F0 rounds, so 359.6 prints "360°".
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "turned: {0:F0}°", room.transform.eulerAngles.y));
    }
}

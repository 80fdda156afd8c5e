// WorldScene (story): the story director with its clusters and dialogues, the sidekick's tips, the task with its props,
// the green secrets, the story statistics, effects, warp zones and hint spot of World 1, from the game's components.
using System.Collections.Generic;
using System.Linq;
using CompassNavigatorPro;
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Dialogue;
using GameCreator.Runtime.Quests;
using GameCreator.Runtime.Stats;
using GameCreator.Runtime.VisualScripting;
using SydaNex;
using SydaNex.Dialogues;
using SydaNex.Funfact;
using SydaNex.Hints;
using SydaNex.Lifecycle;
using SydaNex.Managers;
using SydaNex.POI;
using SydaNex.Props;
using SydaNex.Statistics;
using SydaNex.Tasks;
using TordeLix.Domain;
using TordeLix.Extensions;
using TordeLix.ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using Attribute = GameCreator.Runtime.Stats.Attribute;
using Callout = TordeLix.ScriptableObjects.Callouts.CalloutType;
using static SceneParts;

public static partial class WorldScene
{
    /// <summary>
    /// Builds World 1's story in one pass. The world manager and terrain come first. Next come the
    /// director with its three clusters, the villager's chat, the tips and the signpost, which are
    /// switched on together once all their children exist. Last come the tasks, green secrets,
    /// statistics and ending, in that order.
    /// </summary>
    static void Story()
    {
        GameObject world = Layout.Object("World Manager");
        // _world is the same descriptor that later supplies the fun facts and the statistics
        // descriptor.
        Layout.Add<WorldManager>(world).Initialize(_world);
        GameObject terrain = Layout.Object("Terrain");
        // One TerrainData object feeds both the Terrain and the TerrainCollider, so the ground
        // that collides is the ground that is drawn.
        TerrainData ground = new TerrainData();
        Layout.Add<Terrain>(terrain, ("terrainData", ground));
        Layout.Add<TerrainCollider>(terrain, ("terrainData", ground));
        Layout.Add<GroundHolder>(terrain);
        Layout.Activate(world);
        Layout.Activate(terrain);

        // clusters in story order; each lists its essential dialogues (autostart, quest starter, talk task)
        GameObject director = Layout.Object("Story Director");
        Remember(director, new MemoryIsCompletedStoryDirector());
        // Each Dialogue call runs before its Cluster call, so the dialogue objects first exist at
        // the scene root and are then moved under the cluster. Each dialogue's cluster argument
        // matches the cluster id (1, 2, 3). Intro, for example, gets dialogue id 201, four lines
        // keyed DIALOGUE_201_1 to DIALOGUE_201_4, and three roles (elder, player, buddy).
        Cluster(director, "Cluster Intro", 1,
            Dialogue("Intro Dialogue", 201, 1, _elder, null, DialogueType.Static, true, DialogueDirectingStyle.Alternating, false,
                (_elderActor, EmotionType.Happy), (_playerActor, EmotionType.Neutral), (_buddyActor, EmotionType.Happy), (_elderActor, EmotionType.Sad)));
        // Meadow is the quest starter, so its point of interest is QUEST. Report carries the quest
        // but neither the autostart nor the starter flag, so its point of interest is TASK, and
        // its TennisUmpire style gives it a camera shot with a look shot type.
        Cluster(director, "Cluster Meadow", 2,
            Dialogue("Meadow Dialogue", 202, 2, _farmer, _quest, DialogueType.Static, false, DialogueDirectingStyle.RandomShots, true,
                (_farmerActor, EmotionType.Angry), (_playerActor, EmotionType.Neutral), (_farmerActor, EmotionType.Happy)),
            Dialogue("Report Dialogue", 203, 2, _elder, _quest, DialogueType.Static, false, DialogueDirectingStyle.TennisUmpire, false,
                (_playerActor, EmotionType.Happy), (_elderActor, EmotionType.Surprised)));
        // Finale is an autostart cutscene, so its point of interest is QUEST, and its Flythrough
        // style gets a shot with no shot type.
        Cluster(director, "Cluster Finale", 3,
            Dialogue("Finale Dialogue", 204, 3, _elder, null, DialogueType.Cutscene, true, DialogueDirectingStyle.Flythrough, false,
                (_elderActor, EmotionType.Happy), (_buddyActor, EmotionType.Happy)));
        // Added after the clusters, so the director's object already holds all three cluster
        // objects, each turned off.
        Layout.Add<StoryDirector>(director);

        // a villager who always has something to say (not part of the story)
        GameObject chats = Layout.Object("NPC Dialogues");
        // Cluster 0, no quest and neither flag, so its point of interest is UNKNOWN, and style
        // None makes no camera shot.
        DialogueManager chat = Dialogue("Villager Chat", 205, 0, _villager, null, DialogueType.Dynamic, false, DialogueDirectingStyle.None, false,
            (_villagerActor, EmotionType.Neutral));
        // Passing true keeps the world position, so the chat stays at the villager's spot under
        // the holder.
        chat.transform.SetParent(chats.transform, true);
        // Switched on here because no cluster owns this dialogue.
        chat.gameObject.SetActive(true);

        GameObject tips = Layout.Object("Sidekick Tips");
        // The quest tip uses task id 11, the same number Dialogue passes for dialogues that carry
        // the quest. The two task tips use 111 and 112. Each tip gets its own index (0, 1, 2) and
        // one localized line from the Game table.
        Tip(tips, "Tip Meadow", SidekickTip.TipType.QUEST, 11, 0, "TIP_11_1");
        Tip(tips, "Tip Bottles", SidekickTip.TipType.TASK, 111, 1, "TIP_111_1");
        Tip(tips, "Tip Report", SidekickTip.TipType.TASK, 112, 2, "TIP_112_1");

        // walking past the signpost shows what to press to interact
        GameObject signpost = Layout.Object("Signpost");
        signpost.transform.position = new Vector3(6, 0, 6);
        Hotspot(signpost, 2f, new SpotHint().Configure(HintConstant.INTERACT, HintInputActionType.Gameplay));

        // Activated only now, after every child is in place.
        foreach (GameObject go in new[] { director, chats, tips, signpost })
        {
            Layout.Activate(go);
        }
        Tasks();
        GreenSecrets();
        Statistics();
        Ending();
    }

    /// <summary>
    /// Moves the given dialogues under a new child of the director and turns each on. It then gives
    /// the child its memory and a ClusterManager with the id and the same dialogues in the same
    /// order, and finally turns the child off. In Unity a child of an inactive object is inactive
    /// in the hierarchy, so the dialogues stay dormant until the cluster is switched on.
    /// </summary>
    static void Cluster(GameObject director, string name, long id, params DialogueManager[] essential)
    {
        GameObject go = Layout.Object(name, director.transform);
        foreach (DialogueManager dm in essential)
        {
            // Passing true keeps each dialogue at its character's position instead of the cluster
            // object's transform.
            dm.transform.SetParent(go.transform, true);
            dm.gameObject.SetActive(true);
        }
        Remember(go, new MemoryIsCompletedClusterManager());
        ClusterManager cluster = Layout.Add<ClusterManager>(go);
        cluster.ConfigureId(id);
        cluster.ImportEssentialDialogueManagers(essential);
        // the story director switches on the cluster whose turn it is
        go.SetActive(false);
    }

    // A dialogue manager: the Dialogue of NodeDRALETO lines (key DIALOGUE_<id>_<n>) spoken by the actors, the hotspot and trigger that start it,
    // its point of interest, its completion memory, and the camera of its directing style.
    static DialogueManager Dialogue(string name, long id, long cluster, GameObject character, Quest quest, DialogueType type, bool autostart,
        DialogueDirectingStyle style, bool questStarter, params (Actor actor, EmotionType emotion)[] lines)
    {
        // Maps each actor to its scene character. A line spoken by an actor not listed here makes
        // cast[actor] throw KeyNotFoundException.
        Dictionary<Actor, GameObject> cast = new Dictionary<Actor, GameObject>
        {
            [_playerActor] = _player, [_buddyActor] = _buddy, [_elderActor] = _elder, [_farmerActor] = _farmer, [_villagerActor] = _villager
        };
        // One role per distinct actor, in order of first appearance. Elder, player, buddy, elder
        // gives three roles, with elder first.
        Role[] roles = lines.Select(l => l.actor).Distinct().Select(actor =>
        {
            Role role = new Role();
            Layout.Set(role, "m_Actor", actor);
            Layout.Set(role, "m_Target", GetGameObjectInstance.Create(cast[actor]));
            return role;
        }).ToArray();
        // i counts from zero, so the line numbers in keys and ids start at 1.
        Node[] nodes = lines.Select((line, i) =>
        {
            string key = $"DIALOGUE_{id}_{i + 1}";
            NodeDRALETO node = new NodeDRALETO(id * 100 + i + 1, key, line.emotion, key);
            Layout.Set(node, "m_Actor", line.actor);
            return (Node)node;
        }).ToArray();
        Content content = new Content();
        Layout.Set(content, "m_Roles", roles);
        Layout.Set(content, "m_Nodes", nodes);
        Story story = new Story();
        Layout.Set(story, "m_Content", content);

        GameObject go = Layout.Object(name);
        // The dialogue object, and with it its hotspot, trigger and point of interest, sits at the
        // character's position.
        go.transform.position = character.transform.position;
        Layout.Add<Dialogue>(go, ("m_Story", story));
        Hotspot(go, 3f, new SpotLookSALSA());
        // On interaction the character first turns to face the player, and only then does the
        // dialogue play.
        InstructionTransformLookAtFixed look = new InstructionTransformLookAtFixed();
        Layout.Set(look, "m_Transform", GetGameObjectInstance.Create(character));
        Layout.Set(look, "m_Target", GetGameObjectPlayer.Create());
        Trigger(go, null, look, new InstructionDialoguePlay());
        Layout.Add<CompassProPOI>(go);
        // Autostart or quest starter gives QUEST; otherwise having a quest gives TASK; otherwise
        // UNKNOWN. For example, Report (quest, no flags) gets TASK, and the villager gets UNKNOWN.
        Layout.Add<POIManager>(go).Initialize(autostart || questStarter ? POIManager.POIType.QUEST : quest != null ? POIManager.POIType.TASK : POIManager.POIType.UNKNOWN);
        Remember(go, new MemoryIsCompletedDialogueManager());
        // Only these two styles get a camera shot, given the dialogue's transform and the offset
        // (0, 4, -6). TennisUmpire adds a look shot type, while Flythrough passes null.
        if (style == DialogueDirectingStyle.TennisUmpire || style == DialogueDirectingStyle.Flythrough)
        {
            Shot(style.ToString(), go.transform, new Vector3(0, 4, -6), style == DialogueDirectingStyle.TennisUmpire ? new ShotTypeLook() : null);
        }
        DialogueManager dm = Layout.Add<DialogueManager>(go);
        // Dialogues with a quest pass 11 and the others 0. The dialogue id is passed twice.
        dm.Initialize(id, cluster, name, character, quest, quest != null ? 11 : 0, type, id, autostart, style, questStarter);
        return dm;
    }

    static void Tip(GameObject tips, string name, SidekickTip.TipType type, long taskId, int gameCreatorId, string key)
    {
        GameObject go = Layout.Object(name, tips.transform);
        Layout.Add<SidekickTip>(go).Initialize(type, _quest, taskId, gameCreatorId, new[] { new LocalizedString("Game", key) });
    }

    // The prop task "collect the bottles": its task scene (shown while the task is active) spawns Bottle props from the prefab;
    // picking one up counts up the task that the spawn area gave it. Besides, a crate to smash and a birdhouse to craft.
    static void Tasks()
    {
        // Task 1 of the quest must be a PropTask. The cast throws InvalidCastException for any
        // other task type, and a null task fails at task.PrefabName.
        const int bottlesTask = 1;
        PropTask task = (PropTask)_quest.GetTask(bottlesTask);

        // The bottle template sits under _prefabs at the origin and is not activated here; the
        // spawn area receives it below. Its own instructions are the grab callout and
        // IncrementTask on the bottle's Prop.
        GameObject bottle = Consumable<Collectable>(task.PrefabName, _prefabs, Vector3.zero, PropConsumePump.Type.Collected,
            new InstructionVerbalize().With(Callout.SkillGrabed), Call(self => self.GetComponent<Prop>().IncrementTask(), GetGameObjectSelf.Create()));
        // The Prop can be added after the trigger because the callback looks it up with
        // GetComponent only when the bottle is used. The Prop takes the Trigger and Marker that
        // Consumable added.
        Layout.Add<Prop>(bottle, ("_onInteract", bottle.GetComponent<Trigger>()), ("_marker", bottle.GetComponent<Marker>()));
        Layout.Add<PropConfig>(bottle);
        Stat health = Stat("max_health");
        // The only stat on the bottle is max_health.
        Layout.Add<Traits>(bottle, ("m_Stats", new[] { health }));
        Layout.Add<GameCreator.Runtime.Variables.LocalNameVariables>(bottle);
        Layout.Add<CompassProPOI>(bottle);
        // Here the point of interest gets its type through the field, as an available TASK, rather
        // than through Initialize.
        Layout.Add<POIManager>(bottle, ("_type", POIManager.POIType.TASK), ("_poiAvailable", true));
        // The crate and birdhouse sit at the scene root and are live at once. With no extra
        // instructions, using one only notifies Destroyed or Crafted and hides it.
        Layout.Activate(Consumable<Destroyable>("Crate", null, new Vector3(-6, 0, -8), PropConsumePump.Type.Destroyed));
        Layout.Activate(Consumable<Craftable>("Birdhouse", null, new Vector3(6, 0, -8), PropConsumePump.Type.Crafted));

        GameObject manager = Layout.Object("Task Manager");
        GameObject scene = Layout.Object("Task Scene Bottles", manager.transform);
        // Turned off before its components and children are added.
        scene.SetActive(false);
        PropTaskScene taskScene = Layout.Add<PropTaskScene>(scene);
        taskScene.Initialize(task.Id, task.IdOriginal, task, bottlesTask);
        GameObject area = Layout.Object("Spawn Area Bottles", scene.transform);
        area.transform.position = new Vector3(0, 0, 24);
        // The spawn area sits inside the task scene, so it is live only when the scene is. It
        // receives the task scene, the task maximum cast to long (any fraction dropped) and the
        // bottle template.
        Layout.Add<SpawnArea>(area).Initialize(taskScene, 2, (long)task.MaxValue, bottle);
        // The manager knows only this one task scene.
        Layout.Add<TaskManager>(manager).Initialize(new[] { taskScene });
        Layout.Activate(manager);
    }

    // A thing of that kind (Collectable, Destroyable, Craftable): using it notifies that it is consumed (StatisticsStory counts it), does the rest and hides it.
    static GameObject Consumable<T>(string name, Transform parent, Vector3 position, PropConsumePump.Type type, params Instruction[] use) where T : Component
    {
        // The trigger's list is built with LINQ: the consume notify goes first, the caller's
        // instructions follow in their order, and hiding the object comes last. For the bottle
        // that gives notify, callout, increment, hide.
        GameObject go = Layout.Object(name, parent);
        go.transform.position = position;
        Layout.Add<Marker>(go);
        Layout.Add<T>(go);
        // Every consumable gets a hotspot radius of 1.5.
        Hotspot(go, 1.5f);
        Trigger(go, null, use.Prepend(new InstructionPropConsumeNotify { type = type }).Append(new InstructionGameObjectSetActive().Initialize(go, false)).ToArray());
        return go;
    }

    // Fun facts to find (green secrets), each with its point of interest and memory; the beehive's flower bed is chosen at random once.
    static void GreenSecrets()
    {
        GameObject secrets = Layout.Object("Green Secrets");
        Remember(secrets, new MemoryIsCompletedFunFactManager());
        Layout.Add<FunFactManager>(secrets);
        // Reads the world's first two fun facts by index, so the descriptor must hold at least two
        // or this throws.
        FunFact("Old Well", secrets, new Vector3(12, 0, -12), _world.FunFacts[0]);
        GameObject hive = FunFact("Beehive", secrets, new Vector3(-12, 0, 12), _world.FunFacts[1]);
        GameObject bed = Layout.Object("Flower Bed", hive.transform);
        Layout.Object("Sunflowers", bed.transform);
        Layout.Object("Lavender", bed.transform);
        // The flower bed's two children, Sunflowers and Lavender, are the candidates. The bed also
        // gets its own memory beside the activator.
        Remember(bed, new MemoryRandomChildActivator());
        Layout.Add<RandomChildActivator>(bed);
        Layout.Activate(secrets);
    }

    /// <summary>
    /// Builds one fun fact: a marked spot with a hotspot, a point of interest and a memory. Its
    /// trigger waits 0.2 to 0.5 seconds, has the FunFactProp consume it for the interacting object,
    /// then plays the callout.
    /// </summary>
    static GameObject FunFact(string name, GameObject parent, Vector3 position, FunFact fact)
    {
        GameObject go = Layout.Object(name, parent.transform);
        go.transform.position = position;
        Layout.Add<Marker>(go);
        Hotspot(go, 2f);
        Layout.Add<CompassProPOI>(go);
        Layout.Add<POIManager>(go, ("_type", POIManager.POIType.FUN_FACT), ("_poiAvailable", true));
        Remember(go, new MemoryIsCompletedFunFactProp());
        // prop starts as null and is captured by the lambda. FunFactProp needs the finished
        // trigger as _onInteract, so it is added afterwards, and the lambda reads the assigned
        // value when it runs.
        FunFactProp prop = null;
        InstructionCommonTimeWaitRandom wait = new InstructionCommonTimeWaitRandom().With(0.2f, 0.5f);
        Trigger look = Trigger(go, null, wait, Call(interactor => prop.Consume(interactor)), new InstructionVerbalize().With(Callout.SkillFunFacted));
        prop = Layout.Add<FunFactProp>(go, ("_funFact", fact), ("_onInteract", look), ("_marker", go.GetComponent<Marker>()));
        return go;
    }

    static Stat Stat(string id)
    {
        // A runtime ScriptableObject whose object name and m_ID are both the given id.
        Stat stat = ScriptableObject.CreateInstance<Stat>();
        stat.name = id;
        Layout.Set(stat, "m_ID", id);
        return stat;
    }

    // The world's progress: one stat (the maximum, from the StatisticsStoryDescriptor) and one attribute (the count) per kind.
    static void Statistics()
    {
        GameObject go = Layout.Object("Statistics Story");
        // Seven kinds, which must stay distinct or ToDictionary throws ArgumentException.
        string[] kinds = { "quest", "task", "funFacts", "smashed", "crafted", "collected", "world" };
        // For the kind quest this gives the stat story_quest_max and, below, the attribute
        // story_quest, whose maximum is that stat.
        Dictionary<string, Stat> stats = kinds.ToDictionary(k => k, k => Stat("story_" + k + "_max"));
        Dictionary<string, Attribute> attributes = kinds.ToDictionary(k => k, k =>
        {
            Attribute attribute = ScriptableObject.CreateInstance<Attribute>();
            attribute.name = "story_" + k;
            Layout.Set(attribute, "m_ID", "story_" + k);
            Layout.Set(attribute, "m_MaxValue", stats[k]);
            return attribute;
        });
        Layout.Add<Traits>(go, ("m_Stats", stats.Values.ToArray()), ("m_Attributes", attributes.Values.ToArray()));
        Remember(go, new MemoryTraits());
        StatisticsStory story = Layout.Add<StatisticsStory>(go);
        foreach (string kind in kinds)
        {
            // Field names are built from the kind, for example _questAttribute and _questStat, so
            // each kind needs matching fields on StatisticsStory.
            Layout.Set(story, "_" + kind + "Attribute", attributes[kind]);
            Layout.Set(story, "_" + kind + "Stat", stats[kind]);
        }
        // Called only after every field above is set.
        story.Initialize(_world.StatisticsStoryDescriptor);
        Layout.Activate(go);
    }

    // What the end of the story opens: fireworks for the sidekick, the warp zones to the other worlds and the way home.
    static void Ending()
    {
        // The firework template sits under _prefabs with an AudioSource. The effects manager gets
        // it and the loaded clip, with counts from 3 to 5.
        GameObject firework = Layout.Object("Firework", _prefabs);
        Layout.Add<AudioSource>(firework);
        GameObject effects = Layout.Object("Effects Manager");
        // If the asset at that path is not an AudioClip, the cast throws InvalidCastException.
        AudioClip bang = (AudioClip)StandInSerializer.LoadAsset("Audio/FXLevelCompleted", typeof(AudioClip));
        Layout.Add<EffectsManager>(effects, ("fireworks", new[] { firework }), ("soundEffects", new[] { bang }), ("minCount", 3), ("maxCount", 5));
        Layout.Activate(effects);

        // the warp zones wait for the end of the story (their logic opens then); the gate with the way home appears with them
        GameObject zones = Layout.Object("Warp Zones");
        GameObject gate = Layout.Object("Warp Gate", zones.transform);
        gate.SetActive(false);
        // The zones' trigger only turns on the gate, its inactive child.
        Layout.Add<WarpZones>(zones, ("trigger", Trigger(zones, null, new InstructionGameObjectSetActive().Initialize(gate, true))));
        // One warp zone per world descriptor, placed along x = 24 at z = 24 - 8 × Id: world 1 at z
        // 16, world 2 at z 8, world 3 at z 0.
        foreach (WorldDescriptor other in GameManager.Instance.GameDescriptor.WorldDescriptors)
        {
            GameObject zone = Layout.Object($"Warp Zone {other.Id}", zones.transform);
            zone.transform.position = new Vector3(24, 0, 24 - 8 * other.Id);
            GameObject logic = Layout.Object($"Warp {other.Id}", zone.transform);
            // The logic child stays off until its zone switches it on. The label is its child, so
            // the name shows and hides with it.
            logic.SetActive(false);
            Hotspot(logic, 2f);
            // The same late binding as for fun facts: warp is assigned after the trigger exists,
            // and the lambda reads it when the trigger fires.
            WarpZone warp = null;
            Trigger(logic, null, Call(_ => warp.Warp()));
            TextMeshProUGUI label = Layout.Text($"Warp Zone {other.Id} Name", logic.transform);
            // a world-space label that keeps its rotation
            Layout.Add<LockRotation>(label.gameObject);
            warp = Layout.Add<WarpZone>(zone, ("textComponent", label), ("logic", logic));
            warp.Initialize(other);
        }
        // Placed under the gate, so the way home stays hidden until the gate is turned on.
        GameObject home = Layout.Object("Way Home", gate.transform);
        home.transform.position = new Vector3(30, 0, 30);
        Layout.Add<Marker>(home);
        Hotspot(home, 2f);
        // No fields of the walk instruction are set here.
        InstructionCharacterNavigationMoveToNavMesh walk = new InstructionCharacterNavigationMoveToNavMesh();
        ConditionInputIsInputActionEnabled walking = new ConditionInputIsInputActionEnabled();
        Layout.Set(walking, "m_Input", Map(_input, "Gameplay"));
        // A single branch: if the terms are accepted and the Gameplay map of _input is enabled,
        // the character moves by navmesh, then the UI scene loads.
        Layout.Add<Conditions>(home, ("m_Branches", new[]
        {
            new Branch().Initialize(new ConditionList(new ConditionTOCAccepted(), walking), new InstructionList(walk, new InstructionLoadUIScene()))
        }));
        // Activated last, after all zones and the gate exist.
        Layout.Activate(zones);
    }
}

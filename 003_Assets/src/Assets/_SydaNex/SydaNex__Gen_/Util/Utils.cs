/*
 * Holds general helpers plus a dictionary wrapper that Unity can serialize by mirroring its
 * entries into two parallel lists. Most Extensions helpers read or write named fields on Game
 * Creator objects through Start()/Field. Translation lookups chain through GetLocalizedString, and
 * the key they return is what Id parses. The rest cover nullable conversions, quest journal
 * shortcuts, a camera point beside two speakers, random picks, sentence splitting and scene
 * hierarchy edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using GameCreator.Runtime.Common;
using GameCreator.Runtime.Melee;
using GameCreator.Runtime.Quests;
using GameCreator.Runtime.Stats;
using UnityEngine;
using UnityEngine.Localization;

using Task = GameCreator.Runtime.Quests.Task;

using SydaNex.Behavior;
using SydaNex.Tasks;
using TordeLix.Domain;
using TordeLix.Tasks;
using TordeLix.Util;


namespace SydaNex.Util
{
    /// <summary>
    /// Unity cannot serialize a Dictionary directly. The two lists are a snapshot paired by index,
    /// and the dictionary is the live data at runtime.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : ISerializationCallbackReceiver
    {
        public Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
        [SerializeField] private List<TKey> _keys = new List<TKey>();
        [SerializeField] private List<TValue> _values = new List<TValue>();


        public void OnBeforeSerialize()
        {
            // The lists are cleared first so keys removed from the dictionary do not survive into
            // the saved data.
            _keys.Clear();
            _values.Clear();
            foreach (var kvp in dictionary)
            {
                _keys.Add(kvp.Key);
                _values.Add(kvp.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            // The dictionary is cleared so the rebuild replaces its contents instead of merging
            // with them.
            dictionary.Clear();
            for (int i = 0; i < _keys.Count; i++)
            {
                // Indexer assignment means a duplicated key does not throw; the entry with the
                // later index wins.
                dictionary[_keys[i]] = _values[i];
            }
        }

    }

    /// <summary>
    /// extension methods
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Name of the task as editted in the Journal system
        /// </summary>
        public static PropertyGetString GetName(this Task task)
        {
            // The as cast yields null if m_Name holds some other type.
            return task.Field("m_Name") as PropertyGetString;
        }

        public static LocalizedString GetLocalizedString(this PropertyGetString propertyGetString)
        {
            // Reads the m_Property field of the getter, then that object's m_Text field. A null
            // result is treated as an unlocalized field, and a warning names its editor value.
            var obj = propertyGetString.Start().AccessField("m_Property").Field("m_Text");

            if (obj == null)
            {
                Printer.Warning("I cannot access the localized string, you sure the field " + propertyGetString.EditorValue + " was localized?");
                return null;
            }

            // A non-null object of another type also yields null, but without a warning.
            return obj as LocalizedString;
        }

        /// <summary>
        /// Only for editor string fields eg. Journal Task Name, string fields in the dialogue system
        /// </summary>
        public static string GetTranslationKey(this PropertyGetString propertyGetString)
        {
            var locString = propertyGetString.GetLocalizedString();
            if (locString == null) return null;
            // This is the table entry key string, the form that Id() below expects.
            return locString.TableEntryReference.Key;
        }

        /// <summary>
        /// Only for editor string fields eg. Journal Task Name, string fields in the dialogue system
        /// </summary>
        public static string GetTranslationValue(this PropertyGetString propertyGetString)
        {
            var locString = propertyGetString.GetLocalizedString();
            if (locString == null) return null;
            // Unity Localization resolves the entry for the current locale here.
            return locString.GetLocalizedString();
        }

        /// <summary>
        /// Calls private/internal fields on instances
        /// </summary>
        public static object Field(this object obj, string fieldName)
        {
            return obj.Start().Field(fieldName);
        }

        /// <summary>
        /// Sets private/internal fields on instances
        /// </summary>
        public static bool Field(this object obj, string fieldName, object value)
        {
            return obj.Start().Field(fieldName, value);
        }

        /// <summary>
        /// Extracts the numberic ID given a translation key of the form: "ID###STRING_STRING_STRING"
        /// </summary>
        public static long? Id(this string nameKey)
        {
            // Worked example: "ID42_HELLO" splits into "" and "42_HELLO", the text before the
            // first underscore is "42", and 42 is returned. For "ID7_IDLE" only the second slice,
            // "7_", is used. An input of just "ID" fails to parse and gives null.
            if (nameKey == null || !nameKey.StartsWith("ID")) return null;
            string[] slices = nameKey.Split("ID");
            if (slices.Length < 2) return null;

            if (!long.TryParse(slices[1].Split("_")[0], out long id)) return null;
            return id;
        }

        public static long ConvertToLong(this long? value, long def = 0)
        {
            return value ?? def;
        }

        public static bool ConvertToBool(this long? value)
        {
            // Only strictly positive values are true; null, zero and negatives are false.
            return (value ?? 0) > 0;
        }

        public static bool ConvertToBool(this int? value)
        {
            return (value ?? 0) > 0;
        }

        public static double ConvertToDouble(this double? value, double def = 0)
        {
            return value ?? def;
        }


        public static bool IsQuestActiveAndTracked(this Journal journal, Quest quest)
        {
            // Short-circuits, so a null journal reports false instead of throwing.
            return journal != null && journal.IsQuestActive(quest) && journal.IsQuestTracking(quest);
        }

        public static void ActivateAndTrackQuest(this Journal journal, Quest quest)
        {
            if (journal == null) return;
            // Wait blocks until activation finishes, so the quest is tracked only after it is
            // active.
            journal.ActivateQuest(quest).Wait();
            journal.TrackQuest(quest);
        }

        public static bool ShouldGameplayInputBeDisabled(this DialogueType dialogueType)
        {
            // Only Static and Cutscene dialogue disables gameplay input; the array is rebuilt on
            // every call.
            return new DialogueType[] { DialogueType.Static, DialogueType.Cutscene }.Contains(dialogueType);
        }


        /// <summary>
        /// Calculates the orthogonal projection camera looking at 2 Active player doing dialogue at the moment
        /// </summary>
        public static Vector3 CalculateOrthogonalProjection(this Transform[] transforms)
        {
            // Fewer than two transforms gives the origin; any beyond the first two are ignored.
            if (transforms == null || transforms.Length < 2) return Vector3.zero;


            Vector3 a = transforms[0].position;
            Vector3 b = transforms[1].position;


            Vector3 connectingVector = b - a;
            // Normalizing makes the offset exactly distanceWeight long whatever the speakers'
            // separation. Coincident positions normalize to zero, which leaves the midpoint.
            connectingVector.Normalize(); // B - A = -(A - B)


            Vector3 halfPoint = (a + b) / 2;
            // Rotates the direction 90 degrees in the XZ plane and drops its height. For a=(0,0,0)
            // and b=(4,0,0), the direction is (1,0,0), the perpendicular (0,0,1), and the result
            // (2,0,3). Swapping the two transforms puts the point on the other side.
            Vector3 perpendicularVector = new Vector3(-connectingVector.z, 0, connectingVector.x);

            float distanceWeight = 3f;


            Vector3 perpendicularOrthogonalProjection = halfPoint + perpendicularVector * distanceWeight;

            return perpendicularOrthogonalProjection;
        }

        public static T GetRandomElement<T>(this T[] array)
        {
            if (array == null || array.Length == 0)
            {
                throw new ArgumentException("Array cannot be null or empty.");
            }

            // The integer overload of Random.Range excludes the upper bound, so the index stays
            // within the array.
            int index = UnityEngine.Random.Range(0, array.Length);

            return array[index];
        }

        public static T TryParseOrReturnMe<T>(this T fallback, string text) where T : struct
        {
            T t = fallback;
            // A failed TryParse overwrites t with default, so fallback has to be restored. Parsing
            // is case-sensitive, and a non-enum T throws ArgumentException.
            if (!Enum.TryParse<T>(text, out t)) t = fallback;
            return t;
        }

        public static TaskType GetTaskType(this Quest quest, int taskID)
        {
            Task task = quest.GetTask(taskID);

            // A null or non-BaseTask task is Unknown. TalkTask is checked before PropTask, and any
            // other task type also ends as Unknown.
            if (task is not BaseTask) return TaskType.Unknown;
            if (task is TalkTask) return TaskType.Talk;

            var propTask = task as PropTask;
            if (propTask != null) return propTask.TaskType;

            return TaskType.Unknown;
        }

        public static Transform GetRandomChild(this Transform parentTransform)
        {
            if (parentTransform.childCount == 0)
            {
                return null;
            }
            int index = UnityEngine.Random.Range(0, parentTransform.childCount);

            return parentTransform.GetChild(index);
        }

        public static InstructionMeleeSkill Configure(this InstructionMeleeSkill instruction, Skill skill, GameObject target)
        {
            // Each getter is written by field name, and the same instruction comes back so calls
            // can be chained.
            PropertyGetGameObject character = GetGameObjectTarget.Create();
            PropertyGetGameObject gameObjectGetter = new PropertyGetGameObject(new GetGameObjectInstance(target));
            PropertyGetSkill skillGetter = GetSkillInstance.Create(skill);

            instruction.Field("m_Character", character);
            instruction.Field("m_Target", gameObjectGetter);
            instruction.Field("m_Skill", skillGetter);

            return instruction;
        }

        public static Transform GetClosest<T>(this Transform current, HashSet<T> targets) where T : MonoBehaviour
        {
            Transform tMin = null;
            float minDist = float.MaxValue;

            foreach (T target in targets)
            {
                Transform t = target.gameObject.transform;
                // Squared distance keeps the same ordering without a square root. An empty set
                // returns null, and on a tie the first target met in the set's iteration order
                // wins.
                float dist = (current.position - t.position).sqrMagnitude;
                if (dist < minDist)
                {
                    tMin = t;
                    minDist = dist;
                }
            }
            return tMin;
        }

        /// <summary>
        /// Cuts up a string intro multiple string at every punctuation
        /// removes empty strings
        /// </summary>
        public static List<string> SplitIntoSentences(this string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new List<string>();
            // Splits on whitespace that follows . ! or ?, but not after an ellipsis. "Hi. Wait...
            // ok! Go" becomes "Hi.", "Wait... ok!" and "Go". Whitespace-only pieces are dropped.
            return Regex.Split(text, @"(?<=[.!?]+)(?<!\.\.\.)\s+").Where(sentence => !string.IsNullOrWhiteSpace(sentence)).ToList();
        }

        /// <summary>
        /// Removes multiple spaces in a string
        /// </summary>
        public static string RemoveExtraSpaces(this string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return string.Empty;
            // Any run of whitespace, tabs and newlines included, becomes one space before
            // trimming, so "a \n\t b " gives "a b".
            return Regex.Replace(text, @"\s+", " ").Trim();
        }

        public static T GetRandomElement<T>(this List<T> list)
        {
            // Unlike the array overload, this throws InvalidOperationException rather than
            // ArgumentException.
            if (list == null || list.Count == 0)
            {
                throw new InvalidOperationException("Cannot get a random element from an empty list.");
            }

            int randomIndex = UnityEngine.Random.Range(0, list.Count);
            return list[randomIndex];
        }

        private const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        private static string GenerateRandomString(int length)
        {
            // Zero length yields an empty string; a negative length throws on allocation.
            char[] stringChars = new char[length];

            for (int i = 0; i < length; i++)
            {
                stringChars[i] = chars[UnityEngine.Random.Range(0, chars.Length)];
            }

            return new string(stringChars);
        }

        /// <summary>
        /// Sets private or internal fiels on Remember instruction
        /// </summary>
        public static Remember Memories(this Remember remember, params Memory[] memories)
        {
            // Writes the array into a field named m_Memories on the object held in Remember's own
            // m_Memories field. Calling with no arguments stores an empty array.
            remember.Start()
                    .AccessField("m_Memories")
                    .Field("m_Memories", memories);

            return remember;
        }

        public static void RemoveAllChildren(this GameObject parent)
        {
            if (parent == null)
            {
                Debug.LogWarning("Parent GameObject is null. Cannot remove children.");
                return;
            }

            // Destroy is deferred to the end of the frame, so every child is still counted and
            // reachable by index during this loop.
            for (int i = parent.transform.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(parent.transform.GetChild(i).gameObject);
            }
        }

        public static GameObject CreateOrReplaceChild(this GameObject parent, string childName)
        {
            if (parent == null)
            {
                Debug.LogError("Parent GameObject is null. Cannot create or replace child.");
                return null;
            }

            // Find with a plain name checks direct children only. Because Destroy is deferred, the
            // old and new child both exist until the frame ends.
            Transform existingChild = parent.transform.Find(childName);
            if (existingChild != null)
            {
                GameObject.Destroy(existingChild.gameObject);
            }

            GameObject newChild = new GameObject(childName);
            // The local position, rotation and scale are reset after parenting, so the child sits
            // exactly at the parent's origin.
            newChild.transform.SetParent(parent.transform);
            newChild.transform.localPosition = Vector3.zero;
            newChild.transform.localRotation = Quaternion.identity;
            newChild.transform.localScale = Vector3.one;

            return newChild;
        }

        public static void SetAsLastChild(this GameObject gameObject)
        {
            if (gameObject == null)
            {
                Debug.LogError("SetAsLastChild: The provided GameObject is null.");
                return;
            }

            Transform parent = gameObject.transform.parent;

            if (parent == null)
            {
                Debug.LogWarning("SetAsLastChild: The GameObject has no parent. It is already at the root level.");
                return;
            }

            // Moves the object to the last index among its siblings, so it is drawn or processed
            // after them.
            gameObject.transform.SetSiblingIndex(parent.childCount - 1);
        }

        public static void RemoveAllChildrenExcept(this GameObject parent, GameObject avoid)
        {
            if (parent == null)
            {
                Debug.LogError("Parent GameObject is null. Cannot remove children.");
                return;
            }

            Transform parentTransform = parent.transform;
            List<GameObject> toDestroy = new List<GameObject>();

            for (int i = 0; i < parentTransform.childCount; i++)
            {
                GameObject toReview = parentTransform.GetChild(i).gameObject;
                // Children are matched by name, not identity, so every child named like avoid is
                // kept.
                if (!toReview.name.Equals(avoid.name))
                {
                    toDestroy.Add(toReview);
                }
            }

            // Destruction runs after the scan so the loop reads a stable child list.
            toDestroy.ForEach(go => GameObject.Destroy(go));
        }
    }
}

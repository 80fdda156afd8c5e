using JBooth.MicroVerseCore;
using SydaNex.Tasks;
using UnityEngine;

namespace SydaNex.Props
{
/// <summary>
/// Spawns _count copies of the prefab as children, at random points within _radius of this
/// transform, and drops them onto whatever collider lies below.
/// </summary>
public class SpawnArea : MonoBehaviour
{
    [SerializeField] private GameObject _prefab;
    [SerializeField] private double _radius;
    [SerializeField] private long _count;
    private Terrain _terrain;
    [SerializeField] public PropTaskScene _taskScene;
    
    /// <summary>
    /// Only sets the colour of the editor sphere that shows the spawn radius.
    /// </summary>
    public Color gizmoColor = new Color(1, 0, 0, 0.3f); // Set in the inspector

    public double Radius => _radius;
    public PropTaskScene TaskScene => _taskScene;

    /// <summary>
    /// Spawning happens once, in Start, so this has an effect only if it is called before Start
    /// runs.
    /// </summary>
    public void Initialize(PropTaskScene taskScene, double radius, long count, GameObject prefab)
    {
        _taskScene = taskScene;
        _radius = radius;
        _count = count;
        _prefab = prefab;
    }
    

    // Start is called before the first frame update
    void Start()
    {
        // Any failed check aborts all spawning, and nothing retries it later.
        _terrain = Terrain.activeTerrain;
        if (_terrain == null)
        {
            Printer.Warning(gameObject, "No terrain found, will not spawn anything");
            return;
        }

        if (_prefab == null)
        {
            Printer.Warning(gameObject, "No prefab, problem!");
            return;
        }

        if (_taskScene == null)
        {
            Printer.Warning(gameObject, "No task scene, problem!");
            return;
        }

        SpawnPrefabsRaycast();
    }

    /// <summary>
    /// Each object is placed 0.5 above the collider hit below its point. If the ray hits nothing,
    /// the object keeps the starting height, i.e. local y 50.
    /// </summary>
    private void SpawnPrefabsRaycast()
    {
        for (int i = 0; i < _count; i++)
        {
            Vector3 finalLocalPosition;

            // Generate a random local position
            var randomLocalPosition = GetRandomPointInRadius();
            // Local height 50 goes through this transform's scale; under a scale of 2 the ray
            // starts 100 units above the origin.
            randomLocalPosition.y = 50f;

            // Convert local position to world space for the raycast
            var worldPosition = transform.TransformPoint(randomLocalPosition);

            // Raycast downwards from far above the object
            if (Physics.Raycast(worldPosition, Vector3.down, out var hit, worldPosition.y + 50.0f))
            {
                // Use the hit point with a small offset for the y coordinate
                float worldY = hit.point.y + 0.5f;
                worldPosition.y = worldY;
            }
            // Converted back to local space because InstantiateAtPosition assigns localPosition on
            // the child.
            finalLocalPosition = transform.InverseTransformPoint(worldPosition);

            // Spawn prefab as a child of SpawnArea at the final position
            InstantiateAtPosition(i, finalLocalPosition);
        }
    }

    private void SpawnPrefabs()
    {
        for (int i = 0; i < _count; i++)
        {
            // Generate a random local position
            var randomLocalPosition = GetRandomPointInRadius();

            // Convert local position to world space
            var worldPosition = transform.TransformPoint(randomLocalPosition);

            // Sample terrain height at world position coordinates (x, z)
            worldPosition.y = _terrain.SampleHeight(worldPosition) + _terrain.transform.position.y + 1f;

            // Convert the world position back to local space relative to SpawnArea
            var localPositionOnTerrain = transform.InverseTransformPoint(worldPosition);

            // Spawn prefab as a child of SpawnArea
            InstantiateAtPosition(i, localPositionOnTerrain);
        }
    }

    private void InstantiateAtPosition(int i, Vector3 finalLocalPosition)
    {
        // Instantiate prefab as a child of the current transform and at the calculated local position
        var spawnedObject = Instantiate(_prefab, transform);
        // Names are the prefab name plus "#" and the loop index, e.g. index 3 gives "<prefab>#3".
        spawnedObject.name = _prefab.name + "#" + i;
        spawnedObject.transform.localPosition = finalLocalPosition;

        // Get the world position of the spawned object after it's been parented
        var worldPositionAfterSpawn = spawnedObject.transform.position;

        // Print debug info to show APPROXIMATE world coordinates after spawn
        Printer.Debugg($"Spawn {spawnedObject.name}: ({worldPositionAfterSpawn.x},{worldPositionAfterSpawn.y},{worldPositionAfterSpawn.z})");

        // These checks run after instantiation. If one fails, the spawned object stays in the
        // scene unconfigured.
        var propTask = _taskScene.PropTask;
        
        var quest= propTask?.Quest;
        var taskIdGameCreator = TaskScene.IdGameCreator;
        var prop = spawnedObject.GetComponent<Prop>();

        if (prop == null)
        {
            Printer.Warning(gameObject, "Invalid prefab, cannot find its Prop script, problem!");
            return;
        }

        if (propTask is null)
        {
            Printer.Warning(gameObject, "The task is not a prop task, will not initialize");
            return;
        }
        
        prop.Initialize(quest, taskIdGameCreator, propTask);
    }

    /// <summary>
    /// Uniform point in a horizontal disc: the circle's x and y map to local x and z. A radius of 5
    /// gives points up to 5 units from the centre.
    /// </summary>
    Vector3 GetRandomPointInRadius()
    {
        var randomPoint = Random.insideUnitCircle * (float)_radius;
        return new Vector3(randomPoint.x, 0f, randomPoint.y);
    }

    /// <summary>
    /// Drawn as a sphere of the radius, although spawn points lie only in the flat disc.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = gizmoColor;
        Gizmos.DrawSphere(transform.position, (float) _radius);
    }
}
}

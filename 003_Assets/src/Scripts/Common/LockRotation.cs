using UnityEngine;

/// <summary>
/// Re-applies the world rotation captured at Start every frame, cancelling any rotation inherited
/// from a parent.
/// </summary>
public class LockRotation : MonoBehaviour
{
    private Quaternion initialRotation;

    void Start()
    {
        // Store the initial rotation of the object
        initialRotation = transform.rotation;
    }

    void Update()
    {
        // Always apply the initial rotation
        transform.rotation = initialRotation;
    }
}

/*
 * Holds a spawn parent and a prop prefab; TestSpawn, Start and Update do nothing.
 */
using GameCreator.Runtime.Common;
using SydaNex.Tasks;
using UnityEngine;

public class TestProp : MonoBehaviour
{
    public GameObject putPropsHereObject;
    public GameObject propPrefab;
    void Start()
    {
    }

    public void TestSpawn()
    {

    }

    void Update()
    {
        
    }
}

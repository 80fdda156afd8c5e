/*
 * Adds nothing to MenuButton; its Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using SydaNex.UI;

public class MenuDropdown : MenuButton
{
    void Start()
    {
    }

    void Update()
    {
        
    }
}

/*
 * Maps each Scene value to the scene name passed to Application.LoadLevel. The menu name has to
 * match the string that DOAgarApp checks in OnLevelWasLoaded.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Сцены, пока что менюшные и игровая. 
/// </summary>
public class DOAgarScene : MonoBehaviour 
{
    public enum Scene
    {
        MENU = 0,
        FFA,
    }

    static Dictionary<Scene, string> _scenes = new Dictionary<Scene, string>()
    {
        { Scene.MENU, "menu" },
        { Scene.FFA, "ffa" }
    };


    public static Dictionary<Scene, string> scenes { get { return _scenes; } }
}

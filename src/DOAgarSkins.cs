/*
 * Singleton that turns the serialized type-to-name factory into a dictionary in Awake, then uses
 * that name to look up sprites in the skins manager.
 */
using System;
using UnityEngine;

/// <summary>
/// Фабрика скинов и спрайтов. 
/// Имеет привязку инспектора к скинхолдеру. 
/// </summary>
public class DOAgarSkins : MonoBehaviour 
{
    [Serializable]
    public class DFactory : DODictionaryFactory<Type, string> { }

    public enum Type { BEGIN = 0, FLAGS = 1, SMILES = 2, END = 3, }

    private static DOAgarSkins _instance;

    [SerializeField] DFactory _typeToStringConfig;
    private System.Collections.Generic.Dictionary<Type, string> _type2str;

    [SerializeField] DOSkinsManager _manager;

    public static DOAgarSkins i { get { return _instance; } }
    
    private void Awake()
    {
        _instance = this;

        _type2str = _typeToStringConfig.Create();
        _typeToStringConfig = null;
    }

    public Sprite GetSprite(Type type, int num)
    {
        // BEGIN and END mark the bounds and are not skins. Only FLAGS and SMILES pass the check;
        // any other value returns null without calling the manager.
        if(type <= Type.BEGIN || type >= Type.END)
        {
            return null;
        }

        return _manager.GetSprite(_type2str[type], num);
    }

    public Sprite[] GetSprites(Type type)
    {
        if(type <= Type.BEGIN || type >= Type.END)
        {
            return null;
        }

        return _manager.GetSprites(_type2str[type]);
    }
}

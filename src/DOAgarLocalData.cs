/*
 * Persists user settings in PlayerPrefs, using the string key that EField maps to each one:
 * display toggles, nickname, server index, control side, top list and avatar. Until Initialize
 * runs, the fields hold their serialized values. On the first run Initialize writes those values
 * out with Save; otherwise it replaces them with Load. Each property changes only the in-memory
 * field, so a change reaches storage only when Save is called.
 */
using System.Collections.Generic;
using Gartera;
using UnityEngine;

/// <summary>
/// Локальное хранилище данных
/// Реализовано для платформ с использованием Preference
/// </summary>
public class DOAgarLocalData : MonoBehaviour 
{
    public enum EField
    {
        SNET = 0,
        SMASS = 1,
        SNAME = 2,
        NICK = 3,
        SERVER = 4,
        CONTROL = 5,
        TOP = 6,
        AVATAR_NUM = 7,
        AVATAR_TYPE = 8
    }

    /// <summary>
    /// Maps each setting to its PlayerPrefs key. Renaming a key orphans any value stored under the
    /// old name, so Load skips that setting and the field keeps its serialized value.
    /// </summary>
    private Dictionary<EField, string> _regName = new Dictionary<EField, string>()
    {
        { EField.SNET, "ShowNet" },
        { EField.SMASS, "ShowMass" },
        { EField.SNAME, "ShowName" },
        { EField.NICK, "Nickname" },
        { EField.SERVER, "Server" },
        { EField.CONTROL, "Control" },
        { EField.TOP, "ShowTop"},
        { EField.AVATAR_NUM, "AvatarNum" },
        { EField.AVATAR_TYPE, "AvatarType" }
    };
   
    public bool isFirstRun { get; private set; }

    [SerializeField] bool _showNet; 
    public bool showNet { get { return _showNet; } set { _showNet = value; } }

    [SerializeField] bool _showMass; 
    public bool showMass { get { return _showMass; } set { _showMass = value; } }

    [SerializeField] bool _showName; 
    public bool showName { get { return _showName; } set { _showName = value; } }

     [SerializeField] string _nickname;
    public string nickname { get { return _nickname; } set { _nickname = value; } }

    [SerializeField] int _server;
    public int server { get { return _server; } set { _server = value; } } 

	[SerializeField] bool _leftcontrol;
	public bool leftcontrol { get { return _leftcontrol; } set { _leftcontrol = value; } }

	[SerializeField] bool _showTop;
	public bool showTop { get { return _showTop; } set { _showTop = value; } }

    [SerializeField] int _avatarNum;
    public int avatarNum { get { return _avatarNum; } set { _avatarNum = value; } }

    [SerializeField] DOAgarSkins.Type _avatarType;
    public DOAgarSkins.Type avatarType { get { return _avatarType; } set { _avatarType = value; } }

    public void Initialize()
    {
        // The assignment inside the condition stores the result in isFirstRun. IsFirstRun writes
        // its marker key as a side effect, so calling it again returns false.
        if(isFirstRun = IsFirstRun())
        {
            _InitializeData();
             
            Save();

            return;
        }

        Load(); 
    }

    void _InitializeData()
    {
    }

    /// <summary>
    /// Booleans are stored as 1 or 0, and the avatar type as its integer value. Save does not call
    /// PlayerPrefs.Save itself.
    /// </summary>
    public void Save()
    {
        YDebug.Logmode("Save data");
        PlayerPrefs.SetInt(_regName[EField.AVATAR_NUM], _avatarNum);
        PlayerPrefs.SetInt(_regName[EField.AVATAR_TYPE], (int)_avatarType);

        PlayerPrefs.SetInt(_regName[EField.SNET], _showNet ? 1 : 0);
        PlayerPrefs.SetInt(_regName[EField.SMASS], _showMass ? 1 : 0);
        PlayerPrefs.SetInt(_regName[EField.SNAME], _showName ? 1 : 0);
        PlayerPrefs.SetInt(_regName[EField.TOP], _showTop ? 1 : 0);

        PlayerPrefs.SetString(_regName[EField.NICK], _nickname);
        PlayerPrefs.SetInt(_regName[EField.SERVER], _server);
        PlayerPrefs.SetInt(_regName[EField.CONTROL], _leftcontrol ? 1 : 0);
    }

    public void Load()
    {
        // Each key is read only if it exists, so a missing key leaves that field at its serialized
        // value rather than GetInt's default of 0.
        if(PlayerPrefs.HasKey(_regName[EField.AVATAR_NUM]))
        {
            _avatarNum = PlayerPrefs.GetInt(_regName[EField.AVATAR_NUM]);
        }

        if(PlayerPrefs.HasKey(_regName[EField.AVATAR_TYPE]))
        {
            _avatarType = (DOAgarSkins.Type)PlayerPrefs.GetInt(_regName[EField.AVATAR_TYPE]);
        }

        if(PlayerPrefs.HasKey(_regName[EField.SNET]))
        {
            // Only a stored 1 reads as true; any other integer, such as 2, reads as false.
            _showNet = PlayerPrefs.GetInt(_regName[EField.SNET]) == 1 ? true : false;
        }

        if(PlayerPrefs.HasKey(_regName[EField.SMASS]))
        {
            _showMass = PlayerPrefs.GetInt(_regName[EField.SMASS]) == 1 ? true : false;
        }

        if(PlayerPrefs.HasKey(_regName[EField.SNAME]))
        {
            _showName = PlayerPrefs.GetInt(_regName[EField.SNAME]) == 1 ? true : false;
        }

        if(PlayerPrefs.HasKey(_regName[EField.TOP]))
        {
            _showTop = PlayerPrefs.GetInt(_regName[EField.TOP]) == 1 ? true : false;
        }

        if(PlayerPrefs.HasKey(_regName[EField.NICK]))
        {

            _nickname = PlayerPrefs.GetString(_regName[EField.NICK]);
        }

        if(PlayerPrefs.HasKey(_regName[EField.SERVER]))
        {
            _server = PlayerPrefs.GetInt(_regName[EField.SERVER]);
        }

        if(PlayerPrefs.HasKey(_regName[EField.CONTROL]))
        {
            _leftcontrol = PlayerPrefs.GetInt(_regName[EField.CONTROL]) == 1 ? true : false;
        }
    }

    /// <summary>
    /// Проверка на заход с первого раза.
    /// </summary>
    /// <returns></returns>
    public bool IsFirstRun()
    {
        // The check runs before the key is set. On the very first call the key is missing and the
        // method returns true; every later call, even in the same session, returns false.
        bool hasRunBefore = PlayerPrefs.HasKey(_firstRunRegistry);
        PlayerPrefs.SetInt(_firstRunRegistry, 1);

        return !hasRunBefore;
    }
    /// <summary>
    /// This is the key of the first-run marker. Because the field is serialized, an inspector value
    /// replaces this default, and changing the key makes the next launch count as a first run
    /// again.
    /// </summary>
    [SerializeField] string _firstRunRegistry = "IsFirstRun";
}

/*
 * Application-wide coordinator, reachable through the static i property that Awake sets. Awake
 * loads the saved avatar settings into the player config and initializes Google Play. Start then
 * starts a server, goes straight into a room with the serialized server parameters, or loads the
 * menu after a short delay. StartGame and StartSingleGame both load the FFA scene and differ in
 * the single-player flag and the stored server parameters. The network object is hidden for a
 * networked game and turned back on when the menu scene loads.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Координатор всего приложения, синглетон, который инициализируется первым из сцены
/// Менятется в зависимости от платформы
/// </summary>
public class DOAgarApp : MonoBehaviour 
{
    [SerializeField] DOAgarConfig _config;
    public DOAgarGameServerParameters serverParameters { get { return _serverParameters; } }
    public DOAgarConfig config { get { return _config; } }

    [SerializeField] DOAgarLocalData _localData;
    [SerializeField] DOAgarAdmob _admob;
    [SerializeField] DOAgarGooglePlay _google;
    [SerializeField] DOAgarVersion _version;
    [SerializeField] GameObject _NETobject;

    [SerializeField] private DOAgarGameServerParameters _serverParameters;
    private bool _isSingle;

    private static DOAgarApp _instance;
    private static bool _isInitialize = false;

    public static bool isInitialize { get { return _isInitialize; } }
    public bool isSingle { get { return _isSingle; } }
    public DOAgarLocalData data { get { return _localData; } }
    public DOAgarAdmob admob { get { return _admob; } }
    public DOAgarGooglePlay google { get { return _google; } }
    public DOAgarGameServerParameters.Type type { get { return _type; } }
    public DOAgarVersion version { get { return _version; } }
    public EDOAgarAppError error { get; set; }

    public static DOAgarApp i { get { return _instance; } }


    void Awake()
    {
        error = EDOAgarAppError.NONE;
        // Awake sets the instance and isInitialize so that other objects can use i from their own
        // Start. A second instance would overwrite the first.
        _instance = this;
        _isInitialize = true;

        _InitializeLocalData();

        _google.Initialize();

        Application.targetFrameRate = 60;
    }

    IEnumerator LoadingMenu()
    {
        yield return new WaitForSeconds(0.1F);
        _Menu();
    }

    public void LoadLevel(DOAgarScene.Scene scene)
    {
        Debug.Log("Load level: " + scene);
        Application.LoadLevel(DOAgarScene.scenes[scene]);
    }

    public void StartGame(DOAgarGameServerParameters parameters)
    {
        // The object is hidden here, and only OnLevelWasLoaded turns it back on, when the scene
        // named menu loads.
        _NETobject.SetActive(false);

        _isSingle = false;
        _serverParameters = parameters;

        if(Network.isClient)
        {
            Debug.Log("Disconnect");
            Network.Disconnect();
        }

        _type = _serverParameters.type;
        _Game(parameters.type);
    }

    /// <summary>
    /// Бой с ботами
    /// </summary>
    public void StartSingleGame()
    {
        _isSingle = true;
        LoadLevel(DOAgarScene.Scene.FFA);
    }

    void _Game( DOAgarGameServerParameters.Type type )
    {
        LoadLevel(DOAgarScene.Scene.FFA);
    }

    void _Menu()
    {
        LoadLevel(DOAgarScene.Scene.MENU);
    }

    /// <summary>
    /// После загрузки меню - активируется объект связи с сервером, если вернули из боя
    /// </summary>
    /// <param name="level"></param>
    void OnLevelWasLoaded(int level)
    {
        if(Application.loadedLevelName == "menu")
        {
            _NETobject.SetActive(true);
        }
    }

    DOAgarGameServerParameters.Type _type = DOAgarGameServerParameters.Type.FFA;

    [SerializeField] bool _startServer = false;

    // Диагностические переменные параметры сборки
    [SerializeField] bool _startRoom = false;

    public bool startServer { get { return _startServer; } }
    public bool startRoom { get { return _startRoom; } }

    void Start()
    {
        // The server flag takes priority over the room flag. With neither flag set, the menu loads
        // 0.1 s later through LoadingMenu.
        if (_startServer) { DOAgarMainServer.i.StartServer(); return; }
        if (_startRoom) { StartGame(_serverParameters); return; }
        StartCoroutine(LoadingMenu()); 
    }

    void _InitializeLocalData()
    {
        _localData.Initialize();
        LoadFromData();
    }

    /// <summary>
    /// SaveToData and LoadFromData copy only the avatar number and type between the player config
    /// and the local data. Neither writes PlayerPrefs, so the data is stored only when the local
    /// data's Save is called later.
    /// </summary>
    public void SaveToData()
    {
        _localData.avatarNum    = config.playerConfig.avatarNum;
        _localData.avatarType   = config.playerConfig.avatarType;
    }

    public void LoadFromData()
    {
        config.playerConfig.avatarNum   = _localData.avatarNum;
        config.playerConfig.avatarType  = _localData.avatarType;
    }
}

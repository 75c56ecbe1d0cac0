/*
 * Picks random teams and team colours with small per-player variation from DOAgarTeamConfig.
 * isMode is true only for team games and stays false when the app isn't initialized.
 */
using UnityEngine;

public class DOAgarTeam : MonoBehaviour {
    [SerializeField] private DOAgarTeamConfig _config;

    private static DOAgarTeam _instance = null;
    public static DOAgarTeam i {
        get { return _instance;  }
    }

    public bool isMode {get; private set;}

    public DOAgarTeamConfig config {
        get { return _config; }
    }

    private void Awake() {
        _instance = this;

        if(DOAgarApp.isInitialize) {
            isMode = DOAgarApp.i.type == DOAgarGameServerParameters.Type.TEAM;
        } 
    }

    public int GetTeam() {
        // Integer Random.Range excludes the upper bound, so with 2 colours the team is 0 or 1.
        return Random.Range(0, _config.teamNumber);
    }

    /// <summary>
    /// Each channel gets its own random offset within plus or minus colorDelta; with 0.02, a
    /// channel of 0.5 becomes 0.48 to 0.52.
    /// </summary>
    public Color GetColor(int team) {
        Color _color = _config.teamsColors[team];
        _color.r += _RandomDelta();
        _color.b += _RandomDelta();
        _color.g += _RandomDelta();
        return _color;
    }

    private float _RandomDelta() {
        return Random.Range(-_config.colorDelta, config.colorDelta);
    }
}

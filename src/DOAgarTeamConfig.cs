/*
 * Inspector data for teams; the team count is the number of colours, not the number of names.
 */
using UnityEngine;

public class DOAgarTeamConfig : MonoBehaviour {

    public Color[] teamsColors;
    public string[] names;

    public float colorDelta = 0.02f;

    public int teamNumber {
        get { return teamsColors.Length; }
    }
}

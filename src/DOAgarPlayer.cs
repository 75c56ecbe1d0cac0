/*
 * Holds a player's session settings (team, color, name, HUD toggles and avatar) together with
 * current weight and score.
 */
using UnityEngine;

public class DOAgarPlayer : MonoBehaviour {

	/// <summary>
	/// Serializable lets Unity edit and save this struct through the config field.
	/// </summary>
	[System.Serializable]
	public struct PlayerConfig {
		public int team;
		public Color color;
		public string name;
		public bool isLeftController;
		public bool showMass;
		public bool showNet;
		public bool showName;
		public bool showLeaderboard;
		public bool showTop;
		public DOAgarSkins.Type avatarType;
		public int avatarNum;
	}

	public PlayerConfig config;

	public float weight;

	public float score;
}

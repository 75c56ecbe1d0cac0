using System.Collections.Generic;
using Gartera;
using UnityEngine;

/// <summary>
/// Конфиг игры. Текущие настройки серверов, игровых параметров..??
/// </summary>
public class DOAgarConfig : MonoBehaviour 
{
	/// <summary>
	/// Holds the avatar choice that DOAgarApp copies to and from local data.
	/// </summary>
	public DOAgarPlayer.PlayerConfig playerConfig;
    public List<DOAgarGameServerParameters> servers = new List<DOAgarGameServerParameters>();
    public bool useAnimation = true;
}

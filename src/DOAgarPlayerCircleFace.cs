/*
 * Shows a circle's name, weight and avatar on clients only, refreshing the texts on a timer.
 * Whether the name and weight are shown follows the local player's config.
 */
using UnityEngine;
using UnityEngine.UI;

public class DOAgarPlayerCircleFace : MonoBehaviour
{
  [SerializeField]
  private DOAgarPlayerCircle _circle;  

  [SerializeField]
  private Text _name;

  [SerializeField]
  private Text _weight;

  [SerializeField]
  private Image _avatar;

  [SerializeField]
  private GameObject _onAvatarActive;

  [SerializeField]
  private float _refreshRate = 1f;

  public void Initialize(DOAgarPlayerCircle __circle)
  {    
    //If isServer then face-object not instantiated
    // and UI does not refreshe
    if (Network.isServer) return;
    _circle = __circle;
    // Refreshes every 1/_refreshRate seconds after a 0.5 s delay.
    InvokeRepeating("UpdateUI", .5f, 1f/_refreshRate);
    if (DOAgarFFA.i.playerController.playerData.config.showMass)
      _weight.gameObject.SetActive(true);

    if (DOAgarFFA.i.playerController.playerData.config.showName)
      _name.gameObject.SetActive(true);

    UpdateAvatar(__circle.playerController);
  }

  public void UpdateAvatar(DOAgarPlayerController pc)
  {
    SetAvatar(DOAgarSkins.i.GetSprite(
      pc.playerData.config.avatarType,
      pc.playerData.config.avatarNum));
  }

  public void SetAvatar(Sprite sprite)
  {  
    // A null sprite hides the avatar image and its companion object.
    if (sprite == null)
    {
      SetAvatarActive(false);
    }else
    {
      SetAvatarActive(true);
    }
    _avatar.sprite = sprite;
  }

  private void SetAvatarActive(bool active)
  {
    _avatar.enabled = active;
    _onAvatarActive.SetActive(active);
  }

  public void UpdateUI()
  {
    _weight.text = _circle.weight.ToString("0");
    _name.text = _circle.playerController.playerData.config.name;
  }
}

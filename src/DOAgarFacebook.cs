/*
 * Opens the URL set in the inspector with Application.OpenURL; subclasses may override this.
 */
using UnityEngine;

public class DOAgarFacebook : MonoBehaviour {
    [SerializeField] protected string _url;

    public virtual void OpenFacebook() {
        Application.OpenURL(_url);
    }
}

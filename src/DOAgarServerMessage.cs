/*
 * Singleton that puts a message into a text element and shows its window; ClosMessage hides the
 * window again, and Test only forwards to ShowMessage.
 */
using UnityEngine;

public class DOAgarServerMessage : MonoBehaviour {
    [SerializeField] private UnityEngine.UI.Text _textui;
    [SerializeField] private GameObject _window;

    private static DOAgarServerMessage _instance = null;
    public static DOAgarServerMessage i {
        get { return _instance; }
    }

    private void Awake() {
        _instance = this;
    }

    public void ShowMessage(string mess) {
        _textui.text = mess;
        _window.SetActive(true);
    }

    public void ClosMessage() {
        _window.SetActive(false);
    }

    public void Test(string mess) {
        ShowMessage(mess);
    }
}

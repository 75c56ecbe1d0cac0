/*
 * On scene start, acts on the error the app has stored. For FULL_ROOM it waits frame by frame
 * until the main menu is initialized and then starts a game again; other errors are ignored.
 */
using UnityEngine;
using System.Collections;

public class DOAgarErrorHandler : MonoBehaviour {

	void Start () {
        HandleError(DOAgarApp.i.error);
	}

    public void HandleError(EDOAgarAppError error) {
        switch (error) {
            case EDOAgarAppError.FULL_ROOM:
                _FullRoom();
                break;
            default:
                break;
        }
    }

    private void _FullRoom() {
        StartCoroutine(IEWaitingForMenuInit());
    }

    private IEnumerator IEWaitingForMenuInit() {
        while (!DOAgarMainMenu.i.isInit) {
            yield return null;
        }

        DOAgarMainMenu.i.StartGame();
    }
}

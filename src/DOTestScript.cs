/*
 * During Awake or Start, whichever is configured, sends a "Test" message with a string parameter
 * to a chosen object, but only if this component is enabled.
 */
using UnityEngine;

public class DOTestScript : MonoBehaviour {
	public enum Where { AWAKE, START }
	[SerializeField] protected Where _where;
	[SerializeField] protected GameObject _gobj;
	[SerializeField] protected string _param;
	
	private void Awake() {
		if(_where == Where.AWAKE && enabled) { CallTest(); }
	}
	
	private void Start() {
		if(_where == Where.START && enabled) { CallTest(); }
	}
	
	private void CallTest() {
		try{
			_gobj.SendMessage("Test", _param);
		} catch(UnityException) {}
	}
}

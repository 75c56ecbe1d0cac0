/*
 * Base behaviour for switchable test hooks: subclasses call _Update each frame, which runs
 * _UpdateTest while test is set; setting stop runs _ClearTest once and clears both flags.
 */
using UnityEngine;

namespace Gartera{
public class Testable : MonoBehaviour{
	[SerializeField]
	protected bool test;
	[SerializeField]
	protected bool stop;

//	mono
	protected virtual void _UpdateTest(){
	}

	protected virtual void _OnGUITest(){
	}

	protected virtual void _ClearTest(){
	}

//	have calls mono
	protected void _Update(){
		if(this.test){
			this._UpdateTest();
		}

		if(stop){
			this._ClearTest();
			stop = false;
			test = false;
		}
	}

	protected void _Start(){
		this.test = false;
	}
}
}

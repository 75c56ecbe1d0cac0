/*
 * While union is on, moves this object toward target each frame by a fraction of the remaining
 * gap, easing in rather than at a constant speed.
 */
using UnityEngine;

namespace Gartera{
public class Yastringe : MonoBehaviour{
	public Transform target;
	public float speed;
	private bool _isUnion = false;

	private void Start(){
	}

	public void StartUnion(){
		this._isUnion = true;
	}

	public void StopUnion(){
		this._isUnion = false;
	}

	private void Update(){
		if(!this._isUnion){
			return;
		}

		// With speed 2 and a 0.02 s frame, delta is 0.04, so the object covers 4% of the remaining
		// offset that frame.
		float delta = this.speed * Time.deltaTime;
		this.transform.Translate(new Vector3((this.target.position.x - this.transform.position.x) * delta,
		                                     (this.target.position.y - this.transform.position.y) * delta,
		                                     (this.target.position.z - this.transform.position.z) * delta), Space.World);
	}
}
}

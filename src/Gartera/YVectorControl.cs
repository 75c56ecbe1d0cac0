/*
 * Sums fixed vectors added with AddToSum and decaying vectors; each frame every decaying vector
 * shrinks by step times deltaTime until an axis changes sign, then it is dropped.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gartera{
public class VariableVector{
	public Vector3 vector;
	public Vector3 step;
	private bool[] _limit;

	public VariableVector(Vector3 __vector, Vector3 __step){
		this.vector = __vector;
		this.step = __step;
		// Records each axis's starting sign; zero counts as not positive.
		this._limit = new bool[]{this.vector.x>0f, this.vector.y>0f, this.vector.z>0f};
	}

	public bool IsValid(){
		return this._IsAxisValid(vector.x, 0)
		&& this._IsAxisValid(vector.y, 1)
		&& this._IsAxisValid(vector.z, 2);
	}

	private bool _IsAxisValid(float val, int n){
		// An axis is valid while its current sign matches its starting sign, so x=2 with step.x=1
		// stays valid until x falls to 0 or below.
		return !((val>0f)^this._limit[n]);
	}

	public void UpdateValue(float delta){
		this.vector.x -= this.step.x * delta;
		this.vector.y -= this.step.y * delta;
		this.vector.z -= this.step.z * delta;
	}
}

public class YVectorControl : MonoBehaviour{
	private List<VariableVector> _variables = new List<VariableVector>();
	private Vector3 _vectorSum = Vector3.zero;
	private Vector3 _resultVector = Vector3.zero;

	public Vector3 result{
		get{
			// Recomputes the sum on every read and also stores it in _resultVector.
			return this._resultVector = this.GetResult();
		}
	}

	private void Update(){
		this._UpdateVariables();
	}

	private void _UpdateVariables(){
		List<int> invalidVariables = new List<int>();

		// A vector that just crossed zero is only removed on the next frame, so until then it
		// still adds its crossed value to GetResult.
		for(int i=0; i<this._variables.Count; i++){
			if(!this._variables[i].IsValid()){
				invalidVariables.Add(i);
				continue;
			}
			this._variables[i].UpdateValue(Time.deltaTime);
		}

		// Removing from the highest index down keeps the earlier stored indices pointing at the
		// right entries.
		for(int i=invalidVariables.Count-1; i>=0; i--){
			this._variables.RemoveAt(invalidVariables[i]);
		}
	}

	public void ResetSum(){
		this._vectorSum = Vector3.zero;
	}

	public void Reset(){
		this.ResetSum();
		this._variables.Clear();
	}

	public void AddVariableVector(Vector3 _vector, Vector3 _step){
		this._variables.Add(new VariableVector(_vector, _step));
	}
	
	public void AddToSum(Vector3 vector){
		this._vectorSum += vector;
	}

	public Vector3 GetResult(){
		Vector3 result = this._vectorSum;

		foreach(VariableVector variable in this._variables){
			result += variable.vector;
		}

		return result;
	}
}
}

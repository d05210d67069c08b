/*
 * Each frame turns the object about the world point _point, around _targetAxis, at _spd degrees
 * per second scaled by frame time; a zero axis becomes the object's up direction at Awake.
 */
using UnityEngine;


public class PlaneRotation : MonoBehaviour {
	
	public Vector3 _point = new Vector3(1f, 0.0f, 0.0f);
	public Vector3 _targetAxis = Vector3.zero;
	public float _spd = 15.0f;


	void Awake(){
		if(_targetAxis == Vector3.zero){
			_targetAxis = this.transform.up;
		}
	}

	void Update(){

		this.transform.RotateAround(_point, _targetAxis, _spd * Time.deltaTime);

	}
}

/*
 * Every frame, moves the object by the fixed speed vector, not scaled by frame time, in its own
 * axes when Local is true, else in world axes.
 */
using UnityEngine;

public class MoveThis : MonoBehaviour {

public float TranslationSpeedX = 0.0f;
public float TranslationSpeedZ = 0.0f;
public float TranslationSpeedY = 1.0f;

public bool Local = true;

void Update () {
	if(Local == true){
		transform.Translate(new Vector3(TranslationSpeedX, TranslationSpeedY, TranslationSpeedZ));
	}else{
		transform.Translate(new Vector3(TranslationSpeedX, TranslationSpeedY, TranslationSpeedZ), Space.World);
	}
}
}

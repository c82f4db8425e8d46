/*
 * Pressing D starts an endless bounce from the object's starting local position, and pressing S
 * stops it and resets position and motion; both keys share the motion fields with the coroutine.
 */
using UnityEngine;
using System.Collections;

public class Bouncing : MonoBehaviour {
	
	public float speed = 1;
	public float gravity = 0.2f;
	public float degree = 25;
	private Vector3 ground;
	private Vector3 pos;
	private float _gravity;
	private float v;
	
	void Start ()
	{
		ground = transform.localPosition;
		pos = transform.localPosition;
	}
	
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.D))
		{
			// With the defaults, 1 × sin 25° gives about 0.42 units of upward movement per frame.
			v = speed * Mathf.Sin(degree*Mathf.PI/180);
			// A bounce already running stops, so only one moves the object.
			StopAllCoroutines();
			StartCoroutine(coBouncing());
		} else if (Input.GetKeyDown(KeyCode.S))
		{
			StopAllCoroutines();
			transform.localPosition = ground;
			pos = transform.localPosition;
			_gravity = 0;
			v = 0;
		}
	}
	
	IEnumerator coBouncing()
	{
		while (true)
		{
			_gravity += .005f;
			v -= _gravity;
			pos.y += v;
			transform.localPosition = pos;
			yield return new WaitForEndOfFrame();
			// Reaching the ground snaps the object onto it and relaunches it at the initial speed.
			if (pos.y <= ground.y)
			{
				yield return new WaitForSeconds(0.01f);
				pos = ground;
				_gravity = 0;
				v = speed * Mathf.Sin(degree*Mathf.PI/180);
			}
		}
	}
}

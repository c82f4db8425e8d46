/*
 * Loads the scene named Loading as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EmptyScene : MonoBehaviour
{
	
	void Start ()
	{
		SceneManager.LoadScene ("Loading");
	}

}

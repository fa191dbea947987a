using UnityEngine;

/// <summary>
/// Turns this object to face "_Target" every frame.
/// </summary>
public class Menu : MonoBehaviour 
{
	private Transform target;
	private Transform tr;

	// Use this for initialization
	void Start () 
	{
		tr = transform;
		// The target is looked up once. If no "_Target" object exists, .transform throws here.
		target = GameObject.Find ("_Target").transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		tr.LookAt (target);
	}
}

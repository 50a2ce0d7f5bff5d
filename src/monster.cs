/*
 * Counts the good candy the monster touches and flags a touch by bad candy; game reads mark and
 * loose every GUI pass and resets both on each level start.
 */
using UnityEngine;

public class monster : MonoBehaviour {
	public int mark;
	public bool loose;
	
	// Use this for initialization
	void Start () {
		mark = 0;
		loose = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnCollisionEnter (Collision sphere) {
		// Counts a hit only if the sphere's centre lies within 0.86 on x and 0.40 on z of the
		// monster's centre, so glancing side contacts are ignored.
		if (sphere.transform.position.x < gameObject.transform.position.x + 0.86f && sphere.transform.position.x > gameObject.transform.position.x - 0.86f && sphere.transform.position.z < gameObject.transform.position.z + 0.40f && sphere.transform.position.z > gameObject.transform.position.z - 0.40f)
		{
		if (sphere.gameObject.tag == "Untagged")
		{
			mark++;
			Destroy(sphere.gameObject);
				Debug.Log ("you got:" + mark);
		}
		if (sphere.gameObject.tag == "Finish")
		{
			loose=true;
			Destroy(sphere.gameObject);
			Debug.Log ("you loose");
		}
		}
	}
}

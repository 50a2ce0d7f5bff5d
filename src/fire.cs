using UnityEngine;

/// <summary>
/// Destroys any object it is attached to once it falls below height 0.4, so missed candy does not
/// pile up.
/// </summary>
public class fire : MonoBehaviour {

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {
		if (transform.position.y < 0.4f)
			Destroy(gameObject);
	}
}

using UnityEngine;

public class SpaceRotation : MonoBehaviour {

    private float yaw = 0.025f;
    private float pitch = 0.05f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Fixed degrees each frame, 0.05 about x and 0.025 about y, not scaled by frame time.
        gameObject.transform.Rotate(new Vector3(pitch, yaw, 0));
	}
}

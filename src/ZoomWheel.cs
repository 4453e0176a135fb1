using UnityEngine;

/// <summary>
/// Spinning wheel that drives camera zoom from mouse or touch drag, with momentum that decays over
/// time.
/// </summary>
public class ZoomWheel : MonoBehaviour {

    private float radius;                       // Radius for the collision with the mouse pointer
    private tk2dSprite sprite;

    private bool bZooming;                      // Is the wheel being spun by the mouse pointer?
    private Vector3 v3LastPos;                  // Last position of the mouse pointer
    private float rotationStack;                // Stock the rotation of the wheel caused by user
  
    private float rotationSpeed;

	// Use this for initialization
	void Start () 
    {
        bZooming = false;
        sprite = GetComponent<tk2dSprite>();
        rotationStack = 0.0f;
        rotationSpeed = 5.0f;
	}

	// Update is called once per frame
	void Update () 
    {
        // Collision check
        radius = sprite.renderer.bounds.extents.x;
        // Get position in 3D world
       Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // We don't want the z value
        position.z = 0.0f;
        // Get position for the gameObject in 3D world
        Vector3 v3WheelPos = transform.position;
        v3WheelPos.z = 0.0f;

        // Test if the pointer position is within the sprite radius (top down view)
        bool bCollidingGameobject = (position - v3WheelPos).magnitude < radius;
        
        // Default : Supposing no input, the wheel still spin
        Vector3 v3Side = new Vector3(1.0f, -1.0f, 0.0f);
        
        // Is the mouse pressed?
        if (Input.GetMouseButton(0))
        {
            // Is the wheel already being spun? 
            // Compute distance, else we want to initialise it
            if (bZooming)
                v3Side = position - v3LastPos;
            else
            {
                // First click on the wheel
                if (bCollidingGameobject)
                {
                    bZooming = true;
                    // Camera panning is disabled while spinning so the drag is not read as a
                    // scroll as well.
                    GameManager.GetCameraManager().canMove = false;
                    // Display the gamefield
                    GameManager.GetCameraManager().state = CameraManager.State.ZOOM_GAMEFIELD;
                    
                }
            }
            // Stored on every held frame, even off the wheel, so the first spin frame measures
            // from a fresh position.
            v3LastPos = position;
        }
        
        // Mouse released or finger taken off
        if (Input.GetMouseButtonUp(0))
        {
            bZooming = false;
            GameManager.GetCameraManager().canMove = true;
            // Back to the normal camera state
            GameManager.GetCameraManager().state = CameraManager.State.NORMAL;
        }


        
        // Project v3Side on top down view
        // Between -1 (clockwise) and 1
        v3Side.z = 0.0f;
        // Drag toward down-left gives a positive value, up-right negative; e.g. a delta of
        // (-0.2,-0.1) gives 0.3.
        float rotationScalar = Vector3.Dot(new Vector3(-1.0f,-1.0f,0.0f), v3Side);
        // The user is spinning the wheel in the opposite direction :
        // Reset the rotationStack for a better game feel
        
        if (rotationStack * rotationScalar < 0.0f)
        {
            // Dropping stored momentum on reversal makes the wheel respond at once to a change of
            // direction.
            rotationStack = 0.0f;
        }

        // If the wheel has already spinned a bit, we don't want it to completly stop :
        // transform effect on the screen
        rotationStack += (rotationScalar / 1.5f);


        // Momentum below one frame's decay is zeroed so the wheel does not jitter around zero.
        if (rotationStack > -rotationSpeed * Time.deltaTime && rotationStack < rotationSpeed * Time.deltaTime)
        {
            rotationStack = 0.0f;
        }
        else
        {
            // Limitation
            if (rotationStack > 3.0f)
                rotationStack = 3.0f;
            else if (rotationStack < -3.0f)
                rotationStack = -3.0f;

            // Rotate on z axis in world coordinates
            transform.Rotate(Vector3.forward, rotationStack);

            // Decays toward zero by rotationSpeed per second; the clamp keeps rotation at most 3
            // degrees per frame.
            if (rotationStack < 0.0f)
                rotationStack += rotationSpeed * Time.deltaTime;
            else if (rotationStack > 0.0f)
                rotationStack -= rotationSpeed * Time.deltaTime;
        }
        // Zoom validation
        if (rotationScalar > 0.1 || rotationScalar < -0.1)
            GameManager.GetCameraManager().zoom(rotationScalar > 0.0f);
	}
}

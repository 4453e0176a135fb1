/*
 * Moves and zooms a 2D orthographic camera each frame through a small state machine. Update turns
 * mouse drags, targets or the flying projectile into the shared speedX and zoomSpeed values, then
 * moves and resizes the camera. It clamps the size between minZoom and a level-derived cap, and
 * ApplyConstraints then keeps the view inside the level and updates the parallax layers. Other
 * scripts steer it through Translate, MoveTo, FollowProjectile and ShowGamefield, which set
 * targets and a state for Update to ease toward. A value of -1 marks targetX, targetZoom and
 * realMaxZoom as unset.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	public float minZoom = .5f;
	public float maxZoom = 2f;
	public float zoomSpeed = 1f;
	// Exceed this value from original zoom
	public float maxZoomSpeed = 1.1f;
	public float damping = 2000f;
	public float maxSpeed = 2000f;

	private Camera camera;
	public GameObject parallaxLayerFar;
	public GameObject parallaxLayerNear;
	public GameObject backgroundContainer;

	private float scrollStartX;

	//Max zoom
	private float realMaxZoom = -1f;

	private float targetX = -1f;
	private float targetZoom = -1f;

	private float defaultOrthographicSize;
	/// <summary>
	/// World x of the object named LevelLimit. The view's right edge may not pass it, and the left
	/// edge stops at 0.
	/// </summary>
	private float levelRightLimit;
	private float speedX;

	private Rect gameField;
	public enum State
	{
		FOLLOW_PROJECTILE,
		MANUAL_SCROLL,
		ZOOM_GAMEFIELD,
		NORMAL
	}
	public State state;
	public bool canMove;

	void Start ()
	{
		camera = GetComponent<Camera> ();
		defaultOrthographicSize = camera.orthographicSize;

		levelRightLimit = GameObject.Find ("LevelLimit").transform.position.x;

		state = State.NORMAL;
	}

	/// <summary>
	/// zoomSpeed multiplies orthographicSize, and values below 1 zoom in. Zooming in first drops
	/// any outward speed to 1 and then divides by maxZoomSpeed, so repeated calls compound: two
	/// calls at 1.1 give 1/1.21, about 0.83. Targets are cleared so that convergence in Update does
	/// not override the manual zoom.
	/// </summary>
	public void zoom (bool _bZoomIn)
	{
		if (_bZoomIn) {
			if (zoomSpeed > 1f) {
				zoomSpeed = 1f;
			}
			zoomSpeed /= maxZoomSpeed;
			targetZoom = -1f;
			targetX = -1f;
		} else {
			if (zoomSpeed < 1f) {
				zoomSpeed = 1f;
			}
			zoomSpeed *= maxZoomSpeed;
			targetZoom = -1f;
			targetX = -1f;
		}
	}

	void Update ()
	{
		// Time.deltaTime is zero while paused, and returning here keeps that zero out of the
		// divisions below.
		if (Time.timeScale == 0) {
			return;
		}

		InitMaxZoom ();

		Vector3 pos = camera.transform.position;
		float size = camera.orthographicSize;

		//SCROLL MANUAL
		if ((state == State.NORMAL) || (state == State.ZOOM_GAMEFIELD)) {
			if (Input.GetMouseButtonDown (0) && canMove) {
				state = State.MANUAL_SCROLL;
				Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				scrollStartX = mouseWorldPos.x;
				targetX = -1f;
				targetZoom = -1f;
			}
		} else if (state == State.MANUAL_SCROLL && canMove) {
			if (Input.GetMouseButtonUp (0)) {
				state = State.NORMAL;
			} else {
				Vector3 mouseCurrentPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				float currentX = mouseCurrentPos.x;
				// The whole offset since the grab is applied within one frame, which moves the
				// camera back by that offset. A grab at x=300 with the cursor now over x=320 moves
				// the camera 20 left, keeping the grabbed point under the cursor, up to the
				// maxSpeed clamp.
				speedX = -(currentX - scrollStartX) / Time.deltaTime;
			}
		}

		if (state == State.ZOOM_GAMEFIELD) {
			UpdateGamefield ();
		}


		//LATE MOVE TOWARDS TARGET
		if ((state == State.NORMAL) || (state == State.ZOOM_GAMEFIELD)) {
			//camera convergence
			if (targetX != -1f && targetX != pos.x) {


				// The camera runs at full speed until it is within maxSpeed of the target. From
				// then on speedX equals the remaining gap, so each frame closes only a deltaTime
				// fraction of it, damped further below.
				speedX = Mathf.Sign (targetX - pos.x) * maxSpeed;
				if (Mathf.Abs (targetX - pos.x) < maxSpeed) {
					speedX = targetX - pos.x;
				}
			}

			//zoom convergence
			if (targetZoom != -1f) {
				if (targetZoom < camera.orthographicSize) {
					// The 1/deltaTime power cancels the deltaTime/10 exponent applied later, but
					// the clamp usually wins. For size 100 toward 50 at deltaTime 0.02 the raw
					// value is 0.5^50, which is clamped to 1/1.1.
					zoomSpeed = Mathf.Max (1 / maxZoomSpeed, Mathf.Pow (targetZoom / camera.orthographicSize, 1 / (Time.deltaTime)));
				} else if (targetZoom > camera.orthographicSize) {
					zoomSpeed = Mathf.Min (maxZoomSpeed, Mathf.Pow (targetZoom / camera.orthographicSize, 1 / (Time.deltaTime)));
				} else {
					zoomSpeed = 1f;
				}

			} else {
				if (zoomSpeed > 1f) {
					// With no target, manual zoom decays back to 1. Outward speed is multiplied by
					// 0.9^7 (about 0.48) per second, inward speed is divided by 0.9^5 (about 0.59)
					// per second, and neither crosses 1.
					zoomSpeed *= Mathf.Pow (.9f, 7 * Time.deltaTime);
					if (zoomSpeed < 1f) {
						zoomSpeed = 1f;
					}
				} else if (zoomSpeed < 1f) {
					zoomSpeed /= Mathf.Pow (.9f, 5 * Time.deltaTime);
					if (zoomSpeed > 1f) {
						zoomSpeed = 1f;
					}
				}
			}

			// Frame-rate independent damping: the speed keeps 0.8^10, about 11%, per second.
			speedX *= Mathf.Pow (.8f, 10 * Time.deltaTime);
		} else if (state == State.FOLLOW_PROJECTILE) {
			//FOLLOW PROJECTILE IN X
			LanceurManager lanceurManager = GameObject.Find ("LanceurManager").GetComponent<LanceurManager> ();
			BaseProjectile projectile = lanceurManager.CurrentProjectile;

			speedX = 0;
			//Mise en place entre le viseur et le projectile en X
			Vector3 viewPos = new Vector3 (0.25f, 0.5f, 0.0f);
			Vector3 realviewPos = camera.ViewportToWorldPoint (viewPos);
			pos.x += projectile.transform.position.x - realviewPos.x;
		}



		//MAX SPEED
		if (speedX < -maxSpeed) {
			speedX = -maxSpeed;
		}

		if (speedX > maxSpeed) {
			speedX = maxSpeed;
		}

		//MOVE X
		pos.x += speedX * Time.deltaTime;


		//MOVE CAMERA
		camera.transform.position = pos;
		// Size is multiplied by zoomSpeed^(deltaTime/10), so holding a zoomSpeed of 1.1 for ten
		// seconds scales the size by 1.1.
		camera.orthographicSize = size * Mathf.Pow (zoomSpeed, Time.deltaTime / 10f);

		//TEST ZOOM MAX
		if (camera.orthographicSize > realMaxZoom) {
			camera.orthographicSize = realMaxZoom;
			zoomSpeed = 1f;
		} else if (camera.orthographicSize < minZoom) {
			camera.orthographicSize = minZoom;
			zoomSpeed = 1f;
		}


		//ZOOM + OTHERS
		transform.localScale = new Vector3 (camera.orthographicSize / defaultOrthographicSize, camera.orthographicSize / defaultOrthographicSize, 1);

		ApplyConstraints ();
	}

	/// <summary>
	/// The body runs once, on the first unpaused Update. It scales the current size so the view
	/// width would span 0..levelRightLimit: default 384, width 1024 and limit 2048 give 768. The
	/// smaller of that value and maxZoom becomes the cap.
	/// </summary>
	void InitMaxZoom ()
	{
		if (realMaxZoom == -1f) {
			float dist = levelRightLimit;
			Vector3 viewPos = new Vector3 (0.0f, 0.0f, 0.0f);
			Vector3 realviewPos = camera.ViewportToWorldPoint (viewPos);
			Vector3 viewPos2 = new Vector3 (1.0f, 0.0f, 0.0f);
			Vector3 realviewPos2 = camera.ViewportToWorldPoint (viewPos2);
			float distRealViewPos = realviewPos2.x - realviewPos.x;
			float calculatedMaxZoom = defaultOrthographicSize * dist / distRealViewPos;
			realMaxZoom = maxZoom;
			if (calculatedMaxZoom < maxZoom) {
				realMaxZoom = calculatedMaxZoom;
			}
		}
	}

	/// <summary>
	/// Sets the target to the camera's x plus the distance.
	/// </summary>
	internal void Translate (float _distanceX)
	{
		// Leaving the drag, follow or gamefield state lets the convergence branch in Update pick
		// up the new target. targetZoom is left unchanged.
		state = State.NORMAL;

		targetX = transform.position.x + _distanceX;
	}

	internal void MoveTo (float _targetX)
	{
		state = State.NORMAL;
		targetX = _targetX;
	}

	internal void MoveTo (float _targetX, float _targetZoom)
	{
		state = State.NORMAL;
		targetX = _targetX;
		if (_targetZoom == -1f) {
			targetZoom = defaultOrthographicSize;
		} else {
			targetZoom = _targetZoom;
		}
	}

	internal void FollowProjectile ()
	{
		state = State.FOLLOW_PROJECTILE;
		speedX = 0f;
	}

	/// <summary>
	/// The right-edge check runs second, so when the view is wider than the level the right edge
	/// wins. The bottom edge is pinned to y=-52. At twice the default size the parallax layers
	/// scale to about 0.983 (far) and 0.966 (near). The background y is 50/size*384-384, which is 0
	/// at size 50.
	/// </summary>
	private void ApplyConstraints ()
	{
		Vector3 viewPos = new Vector3 (0.0f, 0.0f, 0.0f);
		Vector3 realviewPos = camera.ViewportToWorldPoint (viewPos);
		if (realviewPos.x < 0f) {
			Vector3 newPos = transform.position;
			newPos.x = newPos.x + -realviewPos.x;
			transform.position = newPos;
		}

		Vector3 viewPos2 = new Vector3 (1.0f, 0.0f, 0.0f);
		Vector3 realviewPos2 = camera.ViewportToWorldPoint (viewPos2);
		if (realviewPos2.x > levelRightLimit) {
			Vector3 newPos = transform.position;
			newPos.x = newPos.x + (levelRightLimit - realviewPos2.x);
			transform.position = newPos;
		}

		Vector3 viewPos3 = new Vector3 (0.5f, 0.0f, 0.0f);
		Vector3 realviewPos3 = camera.ViewportToWorldPoint (viewPos3);
		Vector3 pos = transform.position;
		pos.y = pos.y + (-52f - realviewPos3.y);
		transform.position = pos;

		parallaxLayerFar.transform.localScale = Vector3.one / Mathf.Pow (camera.orthographicSize / defaultOrthographicSize, .025f);
		parallaxLayerNear.transform.localScale = Vector3.one / Mathf.Pow (camera.orthographicSize / defaultOrthographicSize, .05f);

		parallaxLayerFar.transform.localPosition = new Vector3 (-camera.transform.position.x * .05f, 0, -1f);
		parallaxLayerNear.transform.localPosition = new Vector3 (-camera.transform.position.x * .1f, 0, -2f);

		backgroundContainer.transform.localPosition = new Vector3 (0, 50f / camera.orthographicSize * 384f - 384f, backgroundContainer.transform.localPosition.z);
	}

	/// <summary>
	/// ComputeCameraPoint really moves and resizes the camera, and the resulting x and size become
	/// MoveTo targets. The old pose is then restored so that Update eases toward the new one.
	/// MoveTo sets NORMAL, so the state has to be set after it.
	/// </summary>
	internal void ShowGamefield ()
	{
		if (state == State.FOLLOW_PROJECTILE) {
			Vector3 oldCameraPosition = transform.position;
			float oldCameraSize = camera.orthographicSize;
			ComputeCameraPoint (gameField = GetGamefield ());
			MoveTo (camera.transform.position.x, camera.orthographicSize);

			state = State.ZOOM_GAMEFIELD;

			transform.position = oldCameraPosition;
			camera.orthographicSize = oldCameraSize;
		}
	}

	internal void UpdateGamefield ()
	{
		// The field is refit only when actors reach beyond it on the left, right or top. It then
		// becomes the union of old and new, with y kept at 0, and the target is recomputed the
		// same way.
		Rect newGameField = GetGamefield ();
		if (newGameField.xMin < gameField.xMin || newGameField.xMax > gameField.xMax || newGameField.yMax > gameField.yMax) {
			float xMin = Mathf.Min (newGameField.xMin, gameField.xMin);
			float xMax = Mathf.Max (newGameField.xMax, gameField.xMax);
			float zoneYMax = Mathf.Max (newGameField.yMax, gameField.yMax);
			gameField = new Rect (xMin, 0, xMax - xMin, zoneYMax);

			Vector3 oldCameraPosition = transform.position;
			float oldCameraSize = camera.orthographicSize;
			ComputeCameraPoint (gameField);
			MoveTo (camera.transform.position.x, camera.orthographicSize);

			state = State.ZOOM_GAMEFIELD;

			transform.position = oldCameraPosition;
			camera.orthographicSize = oldCameraSize;
		}
	}

	private Rect GetGamefield ()
	{
		float xMin = float.MaxValue;
		float xMax = float.MinValue;
		float yMax = float.MinValue;

		Ennemy[] ennemies = GameManager.GetAliveEnnemiesArray ();
		foreach (Ennemy ennemy in ennemies) {
			Vector3 pos = ennemy.transform.position;
			if (pos.x < xMin) {
				xMin = pos.x;
			}
			if (pos.x > xMax) {
				xMax = pos.x;
			}
			if (pos.y > yMax) {
				yMax = pos.y;
			}
		}

		Zombie[] zombies = GameManager.GetAllZombiesArray ();
		foreach (Zombie zombie in zombies) {
			Vector3 pos = zombie.transform.position;
			if (pos.x < xMin) {
				xMin = pos.x;
			}
			if (pos.x > xMax) {
				xMax = pos.x;
			}
			if (pos.y > yMax) {
				yMax = pos.y;
			}
		}

		// The right side is padded from the already widened width. Positions 100..500 give xMin -4
		// and xMax 614.4, and yMax becomes yMax*1.1+128.
		xMin -= (xMax - xMin) / 10f + 64f;
		xMax += (xMax - xMin) / 10f + 64f;
		yMax *= 1.1f;
		yMax += 128f;
		return new Rect (xMin, 0, xMax - xMin, yMax);
	}

	private Vector3 ComputeCameraPoint (Rect fieldOfViewBounds)
	{
		// The method is used for its effect on position and size, and it returns a zero vector on
		// both paths. A zero-width field leaves the camera untouched.
		if (fieldOfViewBounds.width == 0) {
			return Vector3.zero;
		}
		var xMin = fieldOfViewBounds.xMin;
		var xMax = fieldOfViewBounds.xMax;
		var yMax = fieldOfViewBounds.yMax;

		var pos = transform.position;
		pos.x = (xMin + xMax) / 2;
		pos.y = (-56 + yMax) / 2;
		transform.position = pos;

		//add a ratio, not possible with two corners (if gameField.y is 0, y returned is 0 for both)
		Vector3 rightPositionVec = new Vector3 (1.0f, 0.0f, 0.0f);
		Vector3 realviewPos = camera.ViewportToWorldPoint (rightPositionVec);
		// A field of 0..1000, centred at 500 with the right edge currently at 800, gives a ratio
		// of 500/300, about 1.67.
		float ratio = (xMax - pos.x) / (realviewPos.x - pos.x);
		camera.orthographicSize = ratio * camera.orthographicSize;

		Vector3 topPositionVec = new Vector3 (0.5f, 1.0f, 0.0f);
		Vector3 bottomPositionVec = new Vector3 (0.5f, 0.0f, 0.0f);
		Vector3 realTopPos = camera.ViewportToWorldPoint (topPositionVec);
		Vector3 realBottomPos = camera.ViewportToWorldPoint (bottomPositionVec);
		if ((realTopPos.y - realBottomPos.y) < yMax + 52f) {
			ratio = (yMax + 52f) / (realTopPos.y - realBottomPos.y);
			camera.orthographicSize = ratio * camera.orthographicSize;
		}
		return Vector3.zero;
	}
}

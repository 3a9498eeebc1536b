/*
 * Turns mouse or touch swipes into grid hops for the player and handles the player's death. Update
 * reads the Fire1 press and release, sorts the swipe into left, right, back or front, and queues
 * an absolute facing angle. A new hop starts only while isMoving is false. MoveTo raycasts ahead
 * for obstacles, moving floors and the Line layer, then starts one of two MoveProcess overloads
 * that carry the player along a quadratic Bezier arc. OnComplete then clears isMoving, sets the
 * final height from the yValue queue and may move the camera. Dead plays a death effect chosen by
 * style and switches the game to WAITFORDEAD, and Init resets everything for a new run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; PlayerDead, Saw and SpeareDown reach the player through this static
	/// accessor.
	/// </summary>
	public static Player instance { get; private set; }
	/// <summary>
	/// Only one mesh is active at a time, and Init chooses it by playerIndex.
	/// </summary>
	public GameObject[] playerMeshs;
	// 이동중인가
	bool isMoving = false;
	// 이동 큐
	Queue<Vector3> queueMove = new Queue<Vector3>();
	// y값 큐
	Queue<float> yValue = new Queue<float>();
	// 재입력 가능한 시간
	public float reInputTime = 0.1f;
	float deltaTime = 10f;
	// 이동 시간
	public float time = 0.3f;
	// 대상 위치
	Vector3 targetPos;
	// 처음 Touch Position
	public Vector3 firstTouchPos = Vector3.zero;

	/// <summary>
	/// Set for each hop in MoveTo: false for backward hops (y angle 180), true otherwise, so
	/// OnComplete moves the camera only on forward and side hops.
	/// </summary>
	bool moveCamera = false;

	/// <summary>
	/// Screen size relative to a 720x1280 reference, filled in Awake so swipe thresholds scale with
	/// resolution.
	/// </summary>
	float wideDelta = 1f;
	float verticalDelta = 1f;

	float firstTouchTime;

	/// <summary>
	/// Minimum horizontal drag in reference pixels; Update multiplies it by wideDelta, so 1 becomes
	/// 1.5 px on a 1080-wide screen.
	/// </summary>
	public float wideGap = 1f;
	public float verticalGap = 2f;
	public float touchAngle = 30f;
	/// <summary>
	/// True from a press until the next move is queued; while true, Update keeps squashing the
	/// model through ScaleProcess.
	/// </summary>
	bool touchDown = false;

	/// <summary>
	/// Scale the model is squashed toward while the button is held.
	/// </summary>
	public Vector3 targetScale = new Vector3(1.2f, 0.6f, 1.2f);
	public float touchScaleSpeed = 1f;
	/// <summary>
	/// Spear that TIMEDEAD deaths drop on the player; Init hides it again.
	/// </summary>
	public SpeareDown sd;
	/// <summary>
	/// Set once by Dead and cleared by Init; while true, Update ignores all input.
	/// </summary>
	bool dead = false;
	float touchScaleTime;
	/// <summary>
	/// Moving floor picked for the current hop, or null for a grid hop; MoveProcess(Transform)
	/// parents the player to it on landing.
	/// </summary>
	Transform targetTransform;
	public GameObject body;
	/// <summary>
	/// Argument table reused for each iTween call in Dead; it is cleared before every build.
	/// </summary>
	Hashtable hash = new Hashtable();
	/// <summary>
	/// When false, Dead returns at once and the player cannot die.
	/// </summary>
	public bool canDead = true;

	// Use this for initialization
	void Awake()
	{
		instance = this;
		// Example: a 1440 x 2560 screen gives 2 for both deltas.
		wideDelta = Screen.width / 720f;
		verticalDelta = Screen.height / 1280f;
	}

	void Start()
	{

	}

	/// <summary>
	/// Resets for a new run: unparents from any moving floor it was riding, shows the body,
	/// activates the chosen mesh, places and unrotates the player, empties both queues and points
	/// the camera at it. playerIndex must be a valid index into playerMeshs.
	/// </summary>
	public void Init(int playerIndex, Vector3 startPos)
	{
		sd.Init();
		transform.parent = null;
		transform.gameObject.SetActive(true);
		dead = false;
		body.SetActive(true);
		for (int i = 0; i < playerMeshs.Length; i++)
		{
			playerMeshs[i].SetActive(false);
		}
		playerMeshs[playerIndex].SetActive(true);
		transform.position = startPos;
		body.transform.localScale = Vector3.one;
		body.transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		// Drops the last run's queued hops, held touch, squash and floor.
		isMoving = false;
		queueMove.Clear();
		yValue.Clear();
		targetTransform = null;
		InitPlayerState();

		CameraManager.instance.SetTarget(transform);
		PlayerDeadParticle.instance.Init();
	}

	/// <summary>
	/// Cancels the held-touch squash and restores full scale; every queued move calls this, so the
	/// squash stops as soon as a swipe is accepted.
	/// </summary>
	void InitPlayerState()
	{
		touchScaleTime = 0f;
		touchDown = false;
		deltaTime = 0f;
		transform.localScale = Vector3.one;
	}

	void Update()
	{
		// Input is read only in PLAYGAME, while alive and when the pointer is not over UI.
		if (GameManager.instance.state != GAMESTATE.PLAYGAME)
			return;

		if (dead)
			return;

		if (UICamera.isOverUI)
		{
			return;
		}

		deltaTime += Time.deltaTime;
		// The press records where the drag starts and begins the squash.
		if (Input.GetButtonDown("Fire1"))
		{
			firstTouchPos = Input.mousePosition;
			firstTouchTime = Time.time;
			touchDown = true;
		}

		bool touch = false;
		// On release the drag is sorted. If horizontal travel beats vertical and exceeds wideGap *
		// wideDelta, its sign picks right or left. Otherwise a drag down past 2.5% of screen
		// height goes back and any upward drag goes front. On a 1280-high screen a 20 px downward
		// drag misses the -32 px back threshold and falls through to the final FrontMove.
		if (Input.GetButtonUp("Fire1"))
		{
			Vector3 t = Input.mousePosition;

			float xGap = Mathf.Abs(t.x - firstTouchPos.x);
			float yGap = Mathf.Abs(t.y - firstTouchPos.y);

			Vector3 delta = Input.mousePosition - firstTouchPos;
			if (xGap > yGap)
			{
				if (Mathf.Abs(Input.mousePosition.x - firstTouchPos.x) > wideGap * wideDelta)
				{
					if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
					{
						float xValue = Input.mousePosition.x - firstTouchPos.x;

						if (xValue > 0)
						{
							RightMove();
							touch = true;
						}
						else if (xValue < 0)
						{
							LeftMove();
							touch = true;
						}
					}
				}
			}

			if (!touch)
			{
				// 상하 Swipe
				if (delta.y < -Screen.height * 0.025f)
				{
					BackMove();
					touch = true;
				}
				else if (delta.y > 0)
				{
					FrontMove();
					touch = true;
				}
			}

			// A release that matched nothing, such as a plain tap, still hops forward.
			if (!touch)
			{
				FrontMove();
			}
		}

		if (touchDown)
		{
			ScaleProcess();
		}

		// Only one hop runs at a time. isMoving clears in OnComplete, so swipes made mid-hop wait in
		// the queue.
		if (queueMove.Count > 0 && !isMoving)
		{
			StartCoroutine(MoveTo(queueMove.Dequeue()));
		}
	}

	/// <summary>
	/// A y angle of -90 turns the +Z forward direction to world -X.
	/// </summary>
	void LeftMove()
	{
		// 왼쪽으로
		queueMove.Enqueue(new Vector3(0f, -90f, 0f));
		InitPlayerState();
	}

	/// <summary>
	/// A y angle of 90 faces world +X.
	/// </summary>
	void RightMove()
	{
		// 오른쪽으로
		queueMove.Enqueue(new Vector3(0f, 90f, 0f));
		InitPlayerState();
	}

	/// <summary>
	/// A y angle of 180 faces world -Z, and MoveTo skips the camera move for this angle.
	/// </summary>
	void BackMove()
	{
		// 뒤로
		queueMove.Enqueue(new Vector3(0f, 180f, 0f));
		InitPlayerState();
	}

	/// <summary>
	/// A zero angle faces world +Z.
	/// </summary>
	void FrontMove()
	{
		// 앞으로
		queueMove.Enqueue(new Vector3(0f, 0f, 0f));
		InitPlayerState();
	}

	/// <summary>
	/// touchScaleTime grows by deltaTime * touchScaleSpeed, and Lerp clamps at 1, so at speed 1 the
	/// full squash is reached after one second held.
	/// </summary>
	void ScaleProcess()
	{
		touchScaleTime += Time.deltaTime * touchScaleSpeed;
		transform.localScale = Vector3.Lerp(Vector3.one, targetScale, touchScaleTime);
	}

    /// <summary>
    /// Plans one hop one unit along the new facing. A StaticObstacle within 1 unit at chest height
    /// turns it into a hop in place. Otherwise MoveFloor rays from the center and 0.4 to each side
    /// pick a floor to land on. Failing that, the Line below the target cell is checked and a
    /// height change adds 0.01 s. The coroutine itself ends after one frame, and isMoving stays
    /// true until OnComplete.
    /// </summary>
    IEnumerator MoveTo(Vector3 rotateAngle)
    {
        transform.parent = null;
        isMoving = true;
        transform.eulerAngles = rotateAngle;
        if (rotateAngle.y == 180f)
        {
            moveCamera = false;
        }
        else
        {
            moveCamera = true;
        }

        // 장애물 앞에 있는지 확인
        Ray ray = new Ray(transform.position + Vector3.up * 1f, transform.forward);

        Vector3 moveVector = transform.forward;
        float offJumpTime = 0f;
        Vector3 targetPos = transform.position + moveVector;

        // NameToLayer returns a layer index, and shifting 1 by it builds a single-layer mask.
        LayerMask checkLayer = (1 << LayerMask.NameToLayer("StaticObstacle"));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1f, checkLayer))
        {
            // 장애물을 발견!
            moveVector = Vector3.zero;
            // A blocked hop stores -0.25 as its landing height; OnComplete replaces it if a Line
            // lies below.
            yValue.Enqueue(-0.25f);
            targetPos = transform.position + moveVector;
        }
        else
        {
            // The side probes at 0.4 units catch a floor whose center the straight ray misses.
            Transform maybeFloor = FindMoveFloor(transform.position, transform.forward);
            if (maybeFloor == null)
            {
                maybeFloor = FindMoveFloor(transform.position + transform.right * 0.4f, transform.forward);
            }

            if (maybeFloor == null)
            {
                maybeFloor = FindMoveFloor(transform.position - transform.right * 0.4f, transform.forward);
            }

            if (maybeFloor)
            {
                targetTransform = maybeFloor;
            }
            else
            {
                // 지금 밑에 있는게 선인지 아닌지 확인한다
                ray = new Ray(transform.position + moveVector + Vector3.up * 3f, -transform.up);

                LayerMask lineCheckLayer = (1 << LayerMask.NameToLayer("Line"));

                // Clearing this sends the hop to the grid overload and keeps OnComplete from
                // reparenting.
                targetTransform = null;
                if (Physics.Raycast(ray, out hit, 100f, lineCheckLayer))
                {
                    if (transform.position.y != hit.point.y)
                    {
                        offJumpTime = 0.01f;
                    }
                }
            }
        }

		SoundManager.instance.PlaySFX2D(SFX.JUMP);
        if (targetTransform == null)
        {
            // Snaps the landing to the integer grid, e.g. x 2.6 becomes 3.
            targetPos.x = Mathf.Round(targetPos.x);
            targetPos.z = Mathf.Round(targetPos.z);
            StartCoroutine(MoveProcess(transform.position, targetPos, time + offJumpTime));
        }
        else
        {
            StartCoroutine(MoveProcess(transform.position, targetTransform, time + offJumpTime));
        }

        yield return null;
    }

    /// <summary>
    /// Casts 1.5 units from origin along dir against the MoveFloor layer and returns the hit
    /// transform, or null.
    /// </summary>
    Transform FindMoveFloor(Vector3 origin, Vector3 dir)
    {
        Ray ray = new Ray(origin, dir);
        RaycastHit hit;
        LayerMask floorCheckLayer = (1 << LayerMask.NameToLayer("MoveFloor"));
        if (Physics.Raycast(ray, out hit, 1.5f, floorCheckLayer))
        {
            return hit.transform;
        }
        return null;
    }

    /// <summary>
    /// Hops onto a moving floor. Each frame it reads the floor's current position with y pinned at
    /// -0.25 and raises the control point 1.1 along up at half the start-to-floor distance, so the
    /// arc tracks the floor. After landing it runs OnComplete and then parents the player to the
    /// floor so it rides along.
    /// </summary>
    IEnumerator MoveProcess(Vector3 pathStart, Transform target, float time)
    {
        // The extra 0.01 s lengthens the hop slightly.
        time += 0.01f;
        Vector3 dir = (target.position - pathStart);
        dir.Normalize();
        float deltaTime = 0f;
        Vector3 secondPos = Vector3.zero;
        Vector3 currentTargetPos = Vector3.zero;
        while (deltaTime / time < 1.0f)
        {
            currentTargetPos = target.position;
            currentTargetPos.y = -0.25f;
            deltaTime += Time.deltaTime;
            float curValue = Mathf.Clamp(deltaTime / time, 0.0f, 1.0f);
            secondPos = pathStart + dir * (target.position - pathStart).magnitude * 0.5f + transform.up * 1.1f;
            transform.position = bezier(pathStart, secondPos, currentTargetPos, curValue);
            yield return new WaitForEndOfFrame();
        }
        currentTargetPos = target.position;
        currentTargetPos.y = -0.25f;

        // At mu 1 the Bezier returns p3 exactly, so this control point does not change the
        // landing.
        secondPos = pathStart + dir * 0.5f + transform.up * 1f;
        transform.position = bezier(pathStart, secondPos, currentTargetPos, 1f);
        OnComplete();
        transform.parent = targetTransform;
    }

    /// <summary>
    /// Hops to a fixed grid point with the control point half a unit along the path and 1 unit up.
    /// Example: from (0,0,0) to (0,0,1) the control is (0,1,0.5), and at mu 0.5 the player is at
    /// (0,0.5,0.5). For a blocked hop start equals target, dir normalizes to zero, and the player
    /// bobs straight up 0.5 in place.
    /// </summary>
    IEnumerator MoveProcess(Vector3 pathStart, Vector3 targetPos, float time)
    {
        Vector3 dir = (targetPos - pathStart);
        dir.Normalize();
        float deltaTime = 0f;
        Vector3 secondPos = Vector3.zero;
        // deltaTime / time reaches 1 after about 0.3 s at the default time, and Clamp keeps the
        // curve parameter within 0 to 1.
        while (deltaTime / time < 1.0f)
        {
            deltaTime += Time.deltaTime;
            secondPos = pathStart + dir * 0.5f + transform.up * 1f;
            float curValue = Mathf.Clamp(deltaTime / time, 0.0f, 1.0f);
            transform.position = bezier(pathStart, secondPos, targetPos, curValue);
            yield return new WaitForEndOfFrame();
        }
        secondPos = pathStart + dir * 0.5f + transform.up * 1f;
        transform.position = bezier(pathStart, secondPos, targetPos, 1f);
        OnComplete();
    }

    /// <summary>
    /// Clears isMoving so the next queued hop can start, then sets the final height.
    /// </summary>
    void OnComplete()
    {
        isMoving = false;
        RaycastHit hit;
        Ray ray = new Ray(transform.position + Vector3.up * 3f, -transform.up);

        LayerMask lineCheckLayer = (1 << LayerMask.NameToLayer("Line"));

        // A downward ray from 3 units up finds the Line height, capped at 0 by Min, and replaces
        // any pending value. A Line at 0.2 gives y 0, and one at -0.5 gives -0.5.
        if (Physics.Raycast(ray, out hit, 100f, lineCheckLayer))
        {
            if (yValue.Count > 0)
            {
                yValue.Dequeue();
            }
            yValue.Enqueue(Mathf.Min(hit.point.y, 0f));
        }

        Vector3 targetPos = transform.position;
        // With no Line below and no stored height, the hop keeps the height it landed at.
        targetPos.y = yValue.Count > 0 ? yValue.Dequeue() : targetPos.y;
        transform.position = targetPos;

        // Backward hops leave the camera where it is.
        if (moveCamera)
        {
            CameraManager.instance.SetCameraPos();
        }
    }

    /// <summary>
    /// Kills the player once per run, unless canDead is false. DESTROY and BURN hide the body and
    /// show a particle at once. WATER, MAGMA and DESTROYLIKEWATER delay their particle by 0.1 s
    /// while the body sinks and shrinks. TIMEDEAD drops the spear. Every accepted death sets
    /// WAITFORDEAD.
    /// </summary>
    public void Dead(DEADSTYLE deadStyle, Transform parent)
    {
        if (!canDead)
            return;
        if (dead)
            return;

        dead = true;
        if (deadStyle == DEADSTYLE.DESTROY)
        {
			SoundManager.instance.PlaySFX2D(SFX.DEATH_NORMAL);
			PlayerDeadParticle.instance.PlayDeadParticle(transform.position);
			body.SetActive(false);
        }
        else if (deadStyle == DEADSTYLE.WATER || deadStyle == DEADSTYLE.MAGMA ||
                deadStyle == DEADSTYLE.DESTROYLIKEWATER)
        {
			SoundManager.instance.PlaySFX2D(SFX.DEATH_WATER);

            if (deadStyle == DEADSTYLE.WATER)
            {
                // Invoke calls by method name, so these strings must match the Active methods
                // below.
                Invoke("ActiveWaterParticle", 0.1f);
            }
            else if (deadStyle == DEADSTYLE.MAGMA)
            {
                Invoke("ActiveMagmaParticle", 0.1f);
            }
            else if (deadStyle == DEADSTYLE.DESTROYLIKEWATER)
            {
                Invoke("ActiveDestroyParticle", 0.1f);
            }

            // Stopping the named tweens first keeps an earlier sink or shrink from fighting the
            // new one.
            iTween.StopByName("DownTo");
            iTween.StopByName("ScaleZero");
            hash.Clear();
            hash.Add("name", "DownTo");
            // The body sinks to y -1.3 over 0.3 s while the next tween shrinks it to zero over 0.4
            // s.
            hash.Add("y", -1.3f);
            hash.Add("time", 0.3f);
            hash.Add("easetype", iTween.EaseType.linear);
            iTween.MoveTo(body, hash);

            hash.Clear();
            hash.Add("name", "ScaleZero");
            hash.Add("scale", Vector3.zero);
            hash.Add("time", 0.4f);
            hash.Add("easetype", iTween.EaseType.easeOutExpo);
            iTween.ScaleTo(body, hash);
        }
        else if (deadStyle == DEADSTYLE.TIMEDEAD)
        {
			SoundManager.instance.PlaySFX2D(SFX.TRAP_10T);
            sd.DownSpeare();
        }
        else if (deadStyle == DEADSTYLE.BURN)
        {
			SoundManager.instance.PlaySFX2D(SFX.DEATH_NORMAL);
            ActiveBurnParticle();
            body.SetActive(false);
        }

        GameManager.instance.state = GAMESTATE.WAITFORDEAD;
    }

    void ActiveWaterParticle()
    {
        PlayerDeadParticle.instance.PlayDeadParticleWater(transform.position);
    }

    void ActiveMagmaParticle()
    {
        PlayerDeadParticle.instance.PlayDeadParticleMagma(transform.position);
    }

    void ActiveDestroyParticle()
    {
        PlayerDeadParticle.instance.PlayDeadParticle(transform.position);
    }

    void ActiveBurnParticle()
    {
        PlayerDeadParticle.instance.PlayDeadParticleBurn(transform.position);
    }

    public bool IsDead()
    {
        return dead;
    }

    /// <summary>
    /// Quadratic Bezier: (1-mu)^2*p1 + 2(1-mu)mu*p2 + mu^2*p3, giving p1 at mu 0 and p3 at mu 1.
    /// </summary>
    Vector3 bezier(Vector3 p1, Vector3 p2, Vector3 p3, float mu)
    {
        float mum1, mum12, mu2;

        mu2 = mu * mu;
        mum1 = 1 - mu;
        mum12 = mum1 * mum1;

        Vector3 output;
        output.x = p1.x * mum12 + 2 * p2.x * mum1 * mu + p3.x * mu2;
        output.y = p1.y * mum12 + 2 * p2.y * mum1 * mu + p3.y * mu2;
        output.z = p1.z * mum12 + 2 * p2.z * mum1 * mu + p3.z * mu2;
        return output;
    }

    /// <summary>
    /// Turns Vector3.Angle's unsigned 0 to 180 into 0 to 360 around the Z axis. Example: fwd
    /// (0,1,0) and targetDir (1,0,0) give a cross of (0,0,-1), so AngleDir returns -1 and 90
    /// becomes 270. The 359.9999 check wraps near-full turns to about 0.
    /// </summary>
    public float ContAngle(Vector3 fwd, Vector3 targetDir)
    {
        float angle = Vector3.Angle(fwd, targetDir);

        if (AngleDir(fwd, targetDir, new Vector3(0, 0, 1)) == -1)
        {
            angle = 360 - angle;
            if (angle > 359.9999f) angle -= 360;
            return angle;
        }
        else
        {
            return angle;
        }
    }

    /// <summary>
    /// Returns the sign of (fwd x targetDir) . up, and 0 when the vectors are parallel or their
    /// cross product lies flat against up.
    /// </summary>
    public int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);

        if (dir > 0.0)
        {
            return 1;
        }
        else if (dir < 0.0)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
}

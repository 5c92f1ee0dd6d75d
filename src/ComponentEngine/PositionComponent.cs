/*
 * Moves a unit each time the caller ticks it. HandleMove takes a MoveAction or TravelAction and
 * records the start, goal, speed and animation flags. It picks straight-line or nav-mesh waypoint
 * movement and returns an estimated travel time only when a nav path was found. MoveToGoal then
 * advances one step per call through RunNav or RunStraight and returns true once the goal or path
 * end is reached. After that, FinishMoveToGoal either re-attaches the unfinished travel action or
 * clears the move and fires the finish callbacks. FixedUpdated handles the deferred idle, the
 * local player's waypoint sync and other units' distance to the local player; SetController,
 * called by Init, must have run before any movement call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ComponentEngine {
public sealed class PositionComponent : DomeComponent, DomeInterface, DomeSceneFixedUpdateEvent {
	public enum MoveMode {
		None,
		Nav,
		Straight,
	}
	public delegate void OnFinishMoveToGoalDelegate();
	/// <summary>
	/// Fired by FinishMoveToGoal only when this unit's real id equals the local player id; unlike
	/// the instance callback it is not cleared after firing.
	/// </summary>
	public static OnFinishMoveToGoalDelegate OnLoaclPlayerFinishMoveToGoal = null;

	private float fRotateSpeed = 15f;
	/// <summary>
	/// Squared distance to the local player, refreshed in FixedUpdated for every unit except a
	/// local player with a travel action; reads 500 until the first refresh.
	/// </summary>
	private float fSqrDisWithLocalPlayer = 500f;
	private Transform trans;
	private CharacterController controller;
	/// <summary>
	/// None makes MoveToGoal return false without moving; Nav and Straight select RunNav or
	/// RunStraight.
	/// </summary>
	private MoveMode moving_mode = MoveMode.None;
	/// <summary>
	/// Remaining nav-mesh corners; null means no nav path is active, which also makes SetMoveSpeed
	/// ignore calls.
	/// </summary>
	private Queue<Vector3> nav_path_points;
	private Vector3 moveDirection;
	private Vector3 targetPos;			// for character move
	private Vector3 startPos;
	private Vector3 stopDir;
	private Quaternion startQuaternion;
	private Quaternion targetQuaternion;
	private float fAnimationSpeed = 0f;

	/// <summary>
	/// Animation flag passed to PlayMove: 1 for a MoveAction, copied from the TravelAction
	/// otherwise.
	/// </summary>
	public byte bActionFlag;
	private bool isActionMove = false;
	private float fMoveSpeed = 0f;
	private bool isTravelMove = false;
	private bool needToFace = false;
	private uint iMoveFrameo;
	private int iAgileAffect;		// move action will break action, this record the char's state (attack or move)
	/// <summary>
	/// Filled by GetCombatActionState and used as the move direction when iAgileAffect is 2.
	/// </summary>
	private Vector3 agileDir;
	/// <summary>
	/// Frame after which FixedUpdated plays idle; -1 means nothing is pending.
	/// </summary>
	private int iMoveFrameEnd = -1;
	/// <summary>
	/// Kept only for local-player or AI-controlled travel, so FinishMoveToGoal can re-issue it for
	/// leftover distance and FixedUpdated can sync waypoints.
	/// </summary>
	private TravelAction moveAction;
	
	private Transform localPlayerTrans;
	public OnFinishMoveToGoalDelegate OnFinishMoveToGoal;
	public EUnitType unitType;

	/// <summary>
	/// A null unit leaves the component unbound; otherwise it binds transform and controller,
	/// copies the unit type, caches the local player transform and registers for scene callbacks.
	/// </summary>
	public void Init(DomeUnitCore unit) {
		if (unit == null) {
			return;
		}

		SetController(unit.BaseGameObject);
		this.unitType = unit.uType;
		SetLocalPlayerTrans();
		DomeComponentMeta.RegistryObject(this);
	}

	public void SetController(GameObject control) {
		trans = control.transform;
		// Searched in children and may be null; step offset and slope limit are set only when one
		// is found.
		controller = control.GetComponentInChildren<CharacterController>();
		if (controller != null) {
			controller.stepOffset = 0.8f;
			controller.slopeLimit = 90f;
		}
	}

	public void SetLocalPlayerTrans() {
		localPlayerTrans = DomeSceneCore.Instance.LocalPlayerTrans;
	}

	public Transform Transform {
		get { return trans; }
	}

	public Vector3 CurrPosition {
		get { return trans.position;}
		set { trans.position = value;}
	}

	public Vector3 Forward {
		get { return trans.forward;}
		// A zero vector has no direction, so it leaves the facing unchanged.
		set { if (value != Vector3.zero) { trans.forward = value;} }
	}
	public float SqrDisWithLocalPlayer {
		get { return fSqrDisWithLocalPlayer;}
	}

	public Queue<Vector3> NavPathPoint {
		get { return nav_path_points; }
	}

	// hit / attack's target pos
	public Vector3 ToLookFace() {
		// Point at 70% of the controller height above the unit's feet, e.g. 1.4 units up for a
		// height of 2.
		return trans.position + Vector3.up * controller.height * 0.7f;
	}

	public override void Deactivated () {
		base.Deactivated ();
		DomeComponentMeta.UnRegistryObject (this);
	}

	#region move / stop follow Nav

	/// <summary>
	/// Generage Nav Path Points
	/// </summary>
	private void WaypointToGoal(float velocity, Vector3 pos, ref float time) {
		// Stores the speed and drops any old path. On a found path it sums the horizontal lengths
		// from the current position through each corner, divides by speed and switches to Nav;
		// otherwise it falls back to Straight and leaves time as passed in. Example: segments of 3
		// and 4 at speed 2 give 3.5.
		fMoveSpeed = velocity;
		nav_path_points = null;
		Vector3[] points;

		if (FindNavPath(trans.position, pos, out points)) {
			Vector3 v = points [0] - CurrPosition;
			v.y = 0;
			time = v.magnitude / fMoveSpeed;
			for (int i = 1; i < points.Length; ++i) {
				v = points [i] - points [i - 1];
				v.y = 0;
				time += v.magnitude / fMoveSpeed;
			}

			nav_path_points = new Queue<Vector3>(points);
			moving_mode = MoveMode.Nav;
		}
		else {
			moving_mode = MoveMode.Straight;
		}
	}

	/// <summary>
	/// Move with nav points
	/// </summary>
	private bool RunNav() {
		// Returns true (finished) when there is no path or the queue has emptied. Otherwise it
		// faces the next corner and steps toward it by speed times deltaTime horizontally, with
		// gravity as the vertical part.
		if (nav_path_points == null) {
			return true;
		}
		if (nav_path_points.Count == 0) {
			fMoveSpeed = 0f;
			nav_path_points = null;
			return true;
		}

		Vector3 moveDir = nav_path_points.Peek() - trans.position;
		Vector3 target = new Vector3(moveDir.x, 0, moveDir.z);
		float cornerDist = target.magnitude;
		float distance = fMoveSpeed * Time.deltaTime;

		if (cornerDist != 0) {
			target /= cornerDist;
			trans.rotation = Quaternion.LookRotation(target);
			controller.Move(new Vector3(target.x * distance, ActionComponent.gravity.y * Time.deltaTime, target.z * distance));
			target.y = 0;
			// A non-positive dot between the travel direction and what remains to the corner means
			// the unit reached or passed it, so the next call heads for the following corner.
			if (Vector3.Dot(target, nav_path_points.Peek() - trans.position) <= 0) {
				nav_path_points.Dequeue();
			}
		}
		else {
			// Standing exactly on the corner: drop it without moving this frame.
			nav_path_points.Dequeue();
		}

		return false;
	}

	/// <summary>
	/// Move with straight. Just face to goal.
	/// </summary>
	private bool RunStraight() {
		// While the combat state is 1 the unit only turns toward targetQuaternion and never
		// reports arrival.
		if (iAgileAffect == 1) {
			trans.rotation = Quaternion.Lerp(trans.rotation, targetQuaternion, Time.deltaTime * fRotateSpeed);
			return false;
		}
		if (iAgileAffect == 2) {
			moveDirection = agileDir;
		}
		else {
			moveDirection = targetPos - trans.position;
		    moveDirection.y = 0;
		}
		// Within 0.1 units (squared 0.01) counts as arrived.
		if (moveDirection.sqrMagnitude <= 0.01f) {
			return true;
		}
		if (isTravelMove) {
			// For travel moves, a remaining direction that points against the start-to-goal vector
			// means the goal was overshot, so the move ends.
			Vector3 force = targetPos - startPos;
			force.y = moveDirection.y;
			if (Vector3.Dot(moveDirection, force) <= 0) {
				return true;
			}
		}
		
		moveDirection = moveDirection.normalized;
		
		if (moveDirection != Vector3.zero) {
			trans.forward = moveDirection;
		}
		
		// The horizontal step is speed times deltaTime; the vertical part comes from
		// ActionComponent.gravity.
		moveDirection *= fMoveSpeed * Time.deltaTime;
		moveDirection.y = ActionComponent.gravity.y * Time.deltaTime;
		controller.Move(moveDirection);

		return false;
	}
	
	/// <summary>
	/// Set the move speed. instead of accelerating.
	/// </summary>
	public void SetMoveSpeed(float fSpeed) {
		// Applies only while a nav path is active, and scales the input by 0.001: 3000 becomes 3.
		if (nav_path_points != null) {
			fMoveSpeed = fSpeed * 0.001f;
		}
	}

	/// <summary>
	/// Handle the move actions. From server. return the time cost.
	/// </summary>
	public float HandleMove(ActionBase action) {
		// Returns -1 unless a nav path was found for local or AI-controlled travel. Any other
		// action type also returns -1, but only after the mode was set to Straight and the travel
		// action cleared, and without playing an animation.
		float time = -1f;
		moving_mode = MoveMode.Straight;
		needToFace = false;
		moveAction = null;
		bool checkControl = false;
	
		if (action is MoveAction) {
			MoveAction m = (MoveAction)action;
			startPos = trans.position;
			targetPos = m.goalPos;
			fMoveSpeed = m.fSpeed;
			bActionFlag = 1;
			fAnimationSpeed = 1f;
			isTravelMove = false;
			iMoveFrameo = m.iExpectedFrameno;
			iAgileAffect = Entity.Action.GetCombatActionState(ref agileDir);
			startQuaternion = trans.rotation;
			// Goal facing, used by RunStraight when the combat state is 1.
			targetQuaternion = Quaternion.LookRotation( targetPos - trans.position );
		}
		else if (action is TravelAction) {
			TravelAction t = (TravelAction)action;
			startPos = trans.position;
			targetPos = t.goalPos;
			fMoveSpeed = t.fSpeed;
			bActionFlag = t.actionFlag;
			fAnimationSpeed = t.fAnimationSpeed;
			isTravelMove = true;
			needToFace = t.needToFace;
			stopDir = t.faceDir;
			checkControl = t.refresh_time;
			if (t.isLocalPlayer || t.isAiControl) {
				moveAction = t;
				// Only this branch can switch to Nav movement and replace the -1 time.
				WaypointToGoal(fMoveSpeed, targetPos, ref time);		// if found the path. use nav move.
			}
		}
		else {
			return time;
		}
		
		Entity.Action.PlayMove(bActionFlag, -1f, false, fAnimationSpeed, checkControl);		// set animation.
		// A new move cancels any idle still pending from an earlier finish.
		iMoveFrameEnd = -1;
		return time;
	}
	
	// controlled by background
	public void EnforceRemove() {
		// The frame number is set to its maximum and mode None stops MoveToGoal from moving.
		iMoveFrameo = uint.MaxValue;		// finished to stop
		moving_mode = MoveMode.None;
	}

	public void InterruptTravelMove() {
		// Idle is then played by FixedUpdated on a later frame; the travel action and path are
		// dropped, but moving_mode is left as it was.
		iMoveFrameEnd = DomeSceneCore.Instance.iCurrSelfFrameNumber;
		moveAction = null;
		nav_path_points = null;
	}

	/// <summary>
	/// Finishs Travel game action.
	/// </summary>
	public bool FinishMoveToGoal(bool moveFrame = false) {
		// With moveFrame the idle is deferred to FixedUpdated; without it idle plays at once.
		if (moveFrame) {
			iMoveFrameEnd = DomeSceneCore.Instance.iCurrSelfFrameNumber;
		}
		else {
			Entity.Action.PlayIdle(false, 1f);
		}
		if (needToFace) {
			this.Forward = stopDir;
		}
		if (moveAction != null) {
			if (moveAction.isLocalPlayer || moveAction.isAiControl) {
				Vector3 moveDir = moveAction.goalPos - CurrPosition;
				moveDir.y = 0;
				// Re-issues the travel only if more than 0.1 units remain and the goal lies ahead
				// of the facing. Frames are counted at 10 per second: 2.5 units at speed 1 is 2.5
				// s, giving an end frame 25 after the current one.
				if (moveDir.sqrMagnitude > 0.01f && Vector3.Dot(moveDir, trans.forward) > 0) {
					float time = moveDir.magnitude / moveAction.fSpeed;
					moveAction.refresh_time = true;
					moveAction.iBeginFrameno = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
					moveAction.iExpectedFrameno = moveAction.iBeginFrameno + (uint)Mathf.CeilToInt(time * 10f);
					// If the unit accepts it, returns false and leaves mode, path and callbacks
					// untouched so movement continues.
					if (((DomeUnitCore)Entity).AttachAction(moveAction, moveAction.iBeginFrameno, moveAction.iExpectedFrameno)) {
						return false;
					}
				}
			}
			moveAction = null;
		}
		moving_mode = MoveMode.None;
		nav_path_points = null;
		if (OnFinishMoveToGoal != null) {
			// The instance callback is one-shot.
			OnFinishMoveToGoal();
			OnFinishMoveToGoal = null;
		}
		if (OnLoaclPlayerFinishMoveToGoal != null && Entity.iRealId == DomeSceneCore.Instance.LocalPlayerId) {
			OnLoaclPlayerFinishMoveToGoal();
		}
		return true;
	}

	/// <summary>
	/// A missing transform counts as finished; mode None returns false without moving.
	/// </summary>
	public bool MoveToGoal() {
		if (null == trans) {
			return true;
		}
		switch (moving_mode) {
		case MoveMode.Nav:
			return RunNav();
		case MoveMode.Straight:
			return RunStraight();
		default:
			return false;
		}
	}

	public void FixedUpdated (DomeSceneCore scene) {
		// Idle is played one frame after the recorded end frame, and only if the action status is
		// still Free.
		if (iMoveFrameEnd != -1 && iMoveFrameEnd < scene.iCurrSelfFrameNumber) {
			if (Entity.Action.current_status == ActorStatus.Free) {
				Entity.Action.PlayIdle(false, 1f);
			}
			iMoveFrameEnd = -1;
		}
		if (Entity == DomeSceneCore.Instance.LocalPlayerUnit && moveAction != null) {		// locals sync, others not sync
			scene.SyncWaypoint((DomeUnitCore)Entity);
		}
		else {
			// Until a local player transform was cached, no distance is measured and the boss list
			// is not touched.
			if (localPlayerTrans == null) {
				return;
			}

			Vector3 dis = trans.position - localPlayerTrans.position;
			fSqrDisWithLocalPlayer = dis.sqrMagnitude;
			if (Entity is DomeUnitCore && ((DomeUnitCore)Entity).IsDead == false) {		// for boss
				// Compares squared distances, so no square root is needed; inside UI_BOSS_DIS
				// passes false, outside passes true.
				if (fSqrDisWithLocalPlayer < DomeSceneCore.UI_BOSS_DIS * DomeSceneCore.UI_BOSS_DIS) {
					scene.ModifyNearestBoss((DomeUnitCore)Entity, false);
				}
				else {
					scene.ModifyNearestBoss((DomeUnitCore)Entity, true);
				}
			}
		}
	}
	#endregion move / stop follow Nav

	/// <summary>
	/// using nav mesh
	/// </summary>
	public static bool FindNavPath(Vector3 start, Vector3 target, out Vector3[] points) {
		// Snaps both ends to terrain height and samples the nav mesh within 5 units of the start
		// and 10 of the target, falling back to the closest edge. Any infinite coordinate in
		// either sample skips CalculatePath. Area mask -1 allows every area.
		Utils.GetTerrainPos(ref start);
		NavMeshHit start_hit;
		if (NavMesh.SamplePosition(start, out start_hit, 5f, -1) == false) {
			NavMesh.FindClosestEdge(start, out start_hit, -1);
		}

		Utils.GetTerrainPos(ref target);
		NavMeshHit target_hit;
		if (NavMesh.SamplePosition(target, out target_hit, 10f, -1) == false) {
			NavMesh.FindClosestEdge(target, out target_hit, -1);
		}

		NavMeshPath path = new NavMeshPath();
		if (!float.IsInfinity(target_hit.position.x) && !float.IsInfinity(target_hit.position.y) && !float.IsInfinity(target_hit.position.z) &&
		    !float.IsInfinity(start_hit.position.x) && !float.IsInfinity(start_hit.position.y) && !float.IsInfinity(start_hit.position.z) &&
			NavMesh.CalculatePath(start_hit.position, target_hit.position, -1, path)) {
			// The corners begin at the sampled start, so WaypointToGoal's first segment from the
			// current position is usually short.
			points = path.corners;
			return true;
		}
		
		points = null;
		return false;
	}
}
}

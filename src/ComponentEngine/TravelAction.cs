using UnityEngine;

namespace ComponentEngine
{
	/// <summary>
	/// A walk to a goal, along a navigation path for the local player and AI units. When it ends
	/// short of the goal, PositionComponent attaches it again for the rest of the way.
	/// </summary>
	public class TravelAction : ActionBase
	{
		public Vector3 goalPos;
		public Vector3 faceDir;
		public float fSpeed;
		public float fAnimationSpeed = 1f;
		public byte actionFlag = 1;
		public bool isLocalPlayer;
		public bool isAiControl;
		public bool needToFace;
		public bool refresh_time;

		public TravelAction(DomeUnitCore unit)
		{
			actor = unit;
		}

		public TravelAction(DomeUnitCore unit, FrameTravelSync travel) : this(unit)
		{
			goalPos = travel.goalPos;
			faceDir = travel.faceDir;
			fSpeed = travel.fSpeed;
			fAnimationSpeed = travel.fAnimationSpeed;
			actionFlag = travel.actionFlag;
			isLocalPlayer = travel.isLocalPlayer;
			isAiControl = travel.isAiControl;
			needToFace = travel.needToFace;
		}

		public override void Start(DomeSceneCore sceneCore, uint now)
		{
			BeginMove(sceneCore);
		}

		public override void Squeeze(DomeSceneCore sceneCore, uint now, bool delayed)
		{
			StopMove(sceneCore);
			TellAi(false);
		}

		public override void Finish(DomeSceneCore sceneCore, uint now, bool delayed)
		{
			LeaveMoveManager(sceneCore);
			if (actor.Position.FinishMoveToGoal())
				TellAi(true);
		}

		private void TellAi(bool to_end)
		{
			if (isAiControl && actor.AI != null)
				actor.AI.FinishMove(to_end);
		}
	}
}

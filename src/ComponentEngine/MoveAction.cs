using UnityEngine;

namespace ComponentEngine
{
	/// <summary>
	/// One step of walking (a joystick move): a frame long, and the next step replaces it.
	/// </summary>
	public class MoveAction : ActionBase
	{
		public Vector3 goalPos;
		public float fSpeed;

		public MoveAction(DomeUnitCore unit, FrameMoveSync move)
		{
			actor = unit;
			goalPos = move.goalPos;
			fSpeed = move.fSpeed;
		}

		public override void Start(DomeSceneCore sceneCore, uint now)
		{
			BeginMove(sceneCore);
		}

		public override void Squeeze(DomeSceneCore sceneCore, uint now, bool delayed)
		{
			StopMove(sceneCore);
		}

		/// <summary>
		/// Idle follows a frame later unless another step starts first.
		/// </summary>
		public override void Finish(DomeSceneCore sceneCore, uint now, bool delayed)
		{
			LeaveMoveManager(sceneCore);
			actor.Position.FinishMoveToGoal(true);
		}
	}
}

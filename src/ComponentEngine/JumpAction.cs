using UnityEngine;

namespace ComponentEngine
{
	/// <summary>
	/// Puts the unit at the move's goal at once.
	/// </summary>
	public class JumpAction : ActionBase
	{
		private Vector3 goalPos;

		public JumpAction(DomeUnitCore unit, FrameMoveSync move)
		{
			actor = unit;
			goalPos = move.goalPos;
		}

		public override void Start(DomeSceneCore sceneCore, uint now)
		{
			actor.Position.CurrPosition = goalPos;
		}
	}
}

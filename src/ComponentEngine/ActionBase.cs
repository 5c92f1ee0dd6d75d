namespace ComponentEngine
{
	/// <summary>
	/// Something a unit does over a span of frames (DomeUnitCore.AttachAction): the fabric starts
	/// it, squeezes it when a newer action or a stopping affair comes, and finishes it; the frame and
	/// fork fields are filled as for AffairBase.
	/// </summary>
	public class ActionBase
	{
		private static readonly YarnMeta META = new YarnMeta(1, false);

		public int iRefid;
		public DomeUnitCore actor;
		public uint iBeginFrameno;
		public uint iExpectedFrameno;
		public uint iEndFrameno;
		public int expectedForkid;
		public int updatingForkid;
		public YarnMeta metainfo = META;

		public virtual void Start(DomeSceneCore sceneCore, uint now)
		{
		}

		public virtual void Squeeze(DomeSceneCore sceneCore, uint now, bool delayed)
		{
		}

		public virtual void Finish(DomeSceneCore sceneCore, uint now, bool delayed)
		{
		}

		/// <summary>
		/// A move starts on the unit's PositionComponent and is stepped by the scene's
		/// MoveManagerComponent until it arrives or its end frame comes.
		/// </summary>
		protected void BeginMove(DomeSceneCore sceneCore)
		{
			actor.Position.HandleMove(this);
			sceneCore.moveManager.AddUnit(actor, this);
		}

		protected void LeaveMoveManager(DomeSceneCore sceneCore)
		{
			ActionBase current;
			if (sceneCore.moveManager.moveActions.TryGetValue(actor.iRealId, out current) && current == this)
				sceneCore.moveManager.RemoveUnit(actor.iRealId);
		}

		/// <summary>
		/// A squeezed move stops where the unit stands.
		/// </summary>
		protected void StopMove(DomeSceneCore sceneCore)
		{
			LeaveMoveManager(sceneCore);
			actor.Position.InterruptTravelMove();
		}
	}
}

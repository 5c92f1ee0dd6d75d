namespace ComponentEngine
{
	/// <summary>
	/// A state laid on a unit's timeline for a span of frames (DomeUnitCore.AttachAffair). The
	/// fabric starts, squeezes and finishes it through DomeActionCallBack, which fills the frame and
	/// fork fields; its meta gives the state bit it sets on those frames and whether it stops the
	/// unit's running actions.
	/// </summary>
	public class AffairBase
	{
		public int iRefid;
		public DomeUnitCore actor;
		public uint iBeginFrameno;
		public uint iExpectedFrameno;
		public uint iEndFrameno;
		public int expectedForkid;
		public int updatingForkid;
		public YarnMeta metainfo;

		public AffairBase(YarnMeta meta)
		{
			metainfo = meta;
		}

		public virtual void Start(DomeSceneCore sceneCore, uint now)
		{
		}

		public virtual void Squeeze(DomeSceneCore sceneCore, uint now, bool delayed)
		{
		}

		public virtual void Finish(DomeSceneCore sceneCore, uint now, bool delayed)
		{
		}
	}
}

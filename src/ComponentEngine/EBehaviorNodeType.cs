namespace ComponentEngine
{
	/// <summary>
	/// Node kinds of a behaviour tree (BehaviorTreeManager maps the XML type names onto these).
	/// </summary>
	public enum EBehaviorNodeType
	{
		Root,
		Select,
		SelectRandom,
		SelectWeight,
		Sequence,
		SequenceRandom,
		Parallel,
		ParallelAllTrue,
		ParallelWeight,
		Decorate,
		Cooldown,
		Condition,
		Action,
	}
}

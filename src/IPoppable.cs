/// <summary>
/// Anything that Transition can pop and unpop (see BasePopper).
/// </summary>
public interface IPoppable
{
	void Pop();
	void Unpop();
	void PopStart();
	void PopEnd();
	void UnpopStart();
	void UnpopEnd();
}

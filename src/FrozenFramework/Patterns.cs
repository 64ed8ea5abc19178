namespace FrozenFramework.Patterns
{
	/// <summary>
	/// A saved state of an originator.
	/// </summary>
	public interface IMemento
	{
	}

	public interface IOriginator
	{
		void SetMemento(IMemento memento);
		IMemento CreateMemento();
	}
}

/// <summary>
/// A state of an IFSM&lt;T&gt; machine acting on a T; no machine of this version implements it.
/// </summary>
public abstract class State<T>
{
}

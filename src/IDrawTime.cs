/// <summary>
/// An empty marker interface; implementers take on no members.
/// </summary>
public interface IDrawTime
{
}

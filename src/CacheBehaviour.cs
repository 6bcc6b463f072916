/// <summary>
/// Contract for a type that builds a new instance of T each time it is asked.
/// </summary>
public interface CacheBehaviour<T>
{
	T CreateInstance();
}

/// <summary>
/// KERS input polled like a key: pressed, held, released.
/// </summary>
public interface KersInput
{
	bool isKeyDown();
	bool isKey();
	bool isKeyUp();
}

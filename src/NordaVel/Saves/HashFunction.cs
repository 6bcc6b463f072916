/*
 * A hashing contract over a byte range that reports its digest length through a separate call.
 */
namespace NordaVel.Saves
{
	public interface HashFunction
	{
		byte[] Compute( byte[] data, int offset = 0, int length = 0 );
		uint GetLength();
	}
}

/*
 * A pluggable contract for byte-array compression, with paired compress and decompress operations.
 */
namespace NordaVel.Saves
{
	public interface CompressFunction
	{
		byte[] Compress(byte[] data);
		byte[] Decompress(byte[] data);
	}

}

/*
 * Declares the ghost serialization contract and numbered compression tags, and deserialize can
 * start reading at a byte offset.
 */
namespace NordaVel.Saves
{
	public enum GhostFileCompression
	{
		NoCompression		= 0,
		LZ4					= 1
	}

	public interface GhostSerializer
	{
		byte[] serialize( CarDataCollection ghost );
		CarDataCollection deserialize( byte[] bytes, uint offset = 0 );
	}
}

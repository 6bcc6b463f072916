/*
 * Turns a base64 ghost string into a CarDataCollection, using serializers that Awake creates and
 * CheckDependencies verifies.
 */
using System;
using NordaVel.Engine;
using NordaVel.Saves;

namespace NordaVel {
  public class GhostDecoderBehaviour : BaseBehaviour {
    private CarDataCollectionSerializer collectionSerializer;
    private GhostFileSerializer fileSerializer;
    private byte[] bytes;

    protected override void Awake() {
      collectionSerializer = new CarDataCollectionSerializer();
      fileSerializer = GhostFileSerializer.Default();
      base.Awake();
    }

    protected override void CheckDependencies() {
      base.CheckDependencies();
      IsAssigned(collectionSerializer);
      IsAssigned(fileSerializer);
    }

    /// <summary>
    /// Invalid base64 throws before the try. If parsing as a ghost file fails, the same bytes are
    /// read again as a bare collection starting at offset 0.
    /// </summary>
    public CarDataCollection Decode(string base64ghost) {
      bytes = Convert.FromBase64String(base64ghost);
      CarDataCollection ghost;
      try {
        ghost = fileSerializer.deserialize(bytes).ghost;
      } catch (Exception) {
        ghost = collectionSerializer.deserialize(bytes, 0);
      }
      return ghost;
    }
  }
}

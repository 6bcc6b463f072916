namespace NordaVel.Saves
{
    /// <summary>
    /// A ghost together with the compression its file uses.
    /// </summary>
    public class GhostFile
    {
        public CarDataCollection ghost;
        public GhostFileCompression compression;

        public GhostFile(CarDataCollection ghost, bool compression)
        {
            this.ghost = ghost;
            this.compression = compression ? GhostFileCompression.LZ4 : GhostFileCompression.NoCompression;
        }
    }
}

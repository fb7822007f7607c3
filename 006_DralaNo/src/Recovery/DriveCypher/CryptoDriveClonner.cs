namespace Recovery.DriveCypher
{
    /// <summary>
    /// The clone of an encrypted drive. The scan forms keep a field of this type and never create
    /// one, so the class holds nothing.
    /// </summary>
    public class CryptoDriveClonner
    {
    }
}

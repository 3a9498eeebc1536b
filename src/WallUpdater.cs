/// <summary>
/// A wall piece's random material, picked as a brick's is.
/// </summary>
public class WallUpdater : BrickMaterial
{
}

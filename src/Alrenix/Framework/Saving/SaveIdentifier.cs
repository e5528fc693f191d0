namespace Alrenix.Framework.Saving
{
    /// <summary>
    /// Base of the classes that hold a component's save keys as SaveKeyPair fields.
    /// </summary>
    public abstract class SaveIdentifier
    {
    }
}

namespace Alrenix.Framework.Saving
{
    /// <summary>
    /// A save key and the type of value kept under it.
    /// </summary>
    public class SaveKeyPair
    {
        public string identifier;
        public SaveObjectType type;

        public SaveKeyPair(string identifier, SaveObjectType type)
        {
            this.identifier = identifier;
            this.type = type;
        }
    }
}

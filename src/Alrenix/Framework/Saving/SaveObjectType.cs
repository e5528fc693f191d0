/*
 * Kinds of value a SaveKeyPair key holds: integer or float.
 */
namespace Alrenix.Framework.Saving
{
    public enum SaveObjectType
    {
        Integer,
        Float
    }
}

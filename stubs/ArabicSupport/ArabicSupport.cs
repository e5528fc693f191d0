// Stand-in for the ArabicSupport library: src only imports the namespace.
namespace ArabicSupport
{
    internal static class NamespacePlaceholder
    {
    }
}

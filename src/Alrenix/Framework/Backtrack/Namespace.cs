// Namespace only: src imports it and uses none of its types.
namespace Alrenix.Framework.Backtrack
{
}

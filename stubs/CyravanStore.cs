// Stand-in for the CyravanStore package: only its namespace, which GameManager and HalloweenManager import.
namespace com.ralvetro.commerce.CyravanStore
{
    // A namespace exists only when it holds a type, so this empty class lets the using compile.
    internal class Placeholder
    {
    }
}

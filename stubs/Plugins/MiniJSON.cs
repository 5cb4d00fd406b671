// Stand-in for the Facebook SDK's MiniJSON namespace, which the scripts only name in a using
// directive. A namespace reaches other assemblies only through a type in it, hence the empty one.
namespace Facebook.MiniJSON
{
    internal static class Json
    {
    }
}

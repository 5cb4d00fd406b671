// Namespaces the scripts name only in using directives.
namespace AssemblyCSharp
{
}

namespace drasaria.data
{
}

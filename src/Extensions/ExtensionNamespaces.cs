// Namespaces imported by game scripts that hold no types yet.
namespace Extensions.Tuple
{
}

namespace Extensions.UFE
{
}

/*
 * Namespaces of the PSY UI that some files name in a using directive but take nothing from.
 */
namespace PSY
{
}

namespace PSY2
{
}

namespace PSYExtensions
{
}

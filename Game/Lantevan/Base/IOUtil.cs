/*
 * Declares an IOUtil class that has no members.
 */
namespace Lantevan.Base
{
    public class IOUtil
    {

    }
}

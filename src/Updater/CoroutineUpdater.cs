/*
 * A node holding one enumerator plus a link to the previous node.
 */
using System.Collections;

namespace Battle.Updater
{

class EnumeratorStack
{
    public EnumeratorStack previous_;
    public IEnumerator enumerator_;
}

} // namespace Battle.Updater

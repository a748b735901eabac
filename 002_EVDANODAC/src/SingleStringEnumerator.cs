/*
 * Enumerator over exactly one ISqlStringPart: MoveNext returns true on its first call and false
 * afterwards, until Reset sets the index back to zero. Current always yields the same item.
 */
using System.Collections;

namespace EVDANO.DAC
{
    internal class SingleStringEnumerator : IEnumerator
    {
        private ISqlStringPart _item;
        private int _index;
        public SingleStringEnumerator(ISqlStringPart item)
        {
            _item = item;
        }
        public bool MoveNext()
        {
            if (_index == 0)
            {
                _index++;
                return true;
            }
            return false;
        }
        public void Reset()
        {
            _index = 0;
        }
        public void Dispose()
        { }
        object IEnumerator.Current
        {
            get
            {
                return _item;
            }
        }
    }
}

// Stand-in for the openEHR ADL parser: the Eiffel base library types that the parser hands out.
// Eiffel lists are 1-based: i_th(1) to i_th(count()).
using System.Collections.Generic;
using EiffelSoftware.Library.Base.structures.access;

namespace EiffelSoftware.Library.Base.kernel
{
    public class ANY
    {
        public virtual STRING_8 @out()
        {
            return new STRING_8(ToString());
        }
    }

    public abstract class STRING_GENERAL : ANY
    {
        public abstract string to_cil();
    }

    /// <summary>
    /// A string that is equal to another by its text, so that it serves as a hash table key.
    /// </summary>
    public class STRING_8 : STRING_GENERAL
    {
        private readonly string _text;

        internal STRING_8(string text)
        {
            _text = text;
        }

        public override string to_cil()
        {
            return _text;
        }

        public override string ToString()
        {
            return _text;
        }

        public override bool Equals(object obj)
        {
            STRING_8 other = obj as STRING_8;
            return other != null && other._text == _text;
        }

        public override int GetHashCode()
        {
            return _text.GetHashCode();
        }
    }

    public static class Create
    {
        public static class STRING_8
        {
            public static global::EiffelSoftware.Library.Base.kernel.STRING_8 make_from_cil(string text)
            {
                return new global::EiffelSoftware.Library.Base.kernel.STRING_8(text);
            }
        }
    }

    public class ARRAY_REFERENCE
    {
        private readonly object[] _items;

        internal ARRAY_REFERENCE(object[] items)
        {
            _items = items;
        }

        public object[] internal_native_array()
        {
            return _items;
        }
    }
}

namespace EiffelSoftware.Library.Base.structures.list
{
    public class ARRAYED_LIST_REFERENCE
    {
        private readonly List<object> _items = new List<object>();

        public int count()
        {
            return _items.Count;
        }

        public object i_th(int i)
        {
            return _items[i - 1];
        }

        internal void extend(object item)
        {
            _items.Add(item);
        }
    }
}

namespace EiffelSoftware.Library.Base.structures.access
{
    public interface TABLE_REFERENCE_REFERENCE
    {
        object item(object key);
    }
}

namespace EiffelSoftware.Library.Base.structures.table
{
    using EiffelSoftware.Library.Base.kernel;

    /// <summary>
    /// A table in the order its keys were put; item gives null for a key that is not there.
    /// </summary>
    public class HASH_TABLE_REFERENCE_REFERENCE : TABLE_REFERENCE_REFERENCE
    {
        private readonly Dictionary<object, object> _items = new Dictionary<object, object>();

        public object item(object key)
        {
            object value;
            _items.TryGetValue(key, out value);
            return value;
        }

        public ARRAY_REFERENCE keys()
        {
            return new ARRAY_REFERENCE(new List<object>(_items.Keys).ToArray());
        }

        internal void put(object value, object key)
        {
            _items[key] = value;
        }

        internal object item(string key)
        {
            return item(new STRING_8(key));
        }
    }
}

/*
 * Two wrappers that expose an existing IGrouping as a public type by forwarding its Key and
 * enumeration to the wrapped grouping. PublicGrouping also defines equality by key, while
 * GroupingLayer keeps reference equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace i团购
{
    public class PublicGrouping<TKey, TElement> : IGrouping<TKey, TElement>
    {
        private readonly IGrouping<TKey, TElement> _internalGrouping;

        public PublicGrouping(IGrouping<TKey, TElement> internalGrouping)
        {
            _internalGrouping = internalGrouping;
        }

        /// <summary>
        /// Two PublicGroupings with equal keys compare equal whatever their elements; the static
        /// object.Equals also treats two null keys as equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            PublicGrouping<TKey, TElement> otherGrouping =
                                obj as PublicGrouping<TKey, TElement>;
            if (otherGrouping != null)
                return Equals(Key, otherGrouping.Key);
            return false;
        }

        public override int GetHashCode()
        {
            // Null keys hash to 0, so equal wrappers, including null-keyed ones, hash alike.
            return Key == null ? 0 : Key.GetHashCode();
        }

        public TKey Key
        {
            get { return _internalGrouping.Key; }
        }

        /// <summary>
        /// Each call enumerates the wrapped grouping afresh; the wrapper holds nothing besides that
        /// grouping.
        /// </summary>
        public IEnumerator<TElement> GetEnumerator()
        {
            return _internalGrouping.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _internalGrouping.GetEnumerator();
        }
    }

    public class GroupingLayer<TKey, TElement> : IGrouping<TKey, TElement>
    {
        private readonly IGrouping<TKey, TElement> grouping;

        public GroupingLayer(IGrouping<TKey, TElement> unit)
        {
            this.grouping = unit;
        }

        public TKey Key
        {
            get
            {
                return this.grouping.Key;
            }
        }

        public IEnumerator<TElement> GetEnumerator()
        {
            return this.grouping.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.grouping.GetEnumerator();
        }

    } 
}

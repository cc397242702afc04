/*
 * Sorted set of unique comparable keys built as a skip list. A header node acts as the sentinel at
 * both ends: every level's links start at it and end back at it, so traversal stops on reaching
 * the header rather than null. Search walks down from the highest level in use and records, in an
 * update array, the last node before the key on each level; Add and Remove then splice links
 * through those recorded nodes. Each change bumps version, which makes existing enumerators throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class SkipList<TKey> : ICollection
where TKey : IComparable<TKey> {
    private class Node : IDisposable {
        public Node[]
            forward;

        public TKey Key;

        public Node(int level) {
            forward = new Node[level];
        }
        public Node(int level, TKey key) {
            forward = new Node[level];
            Key = key;
        }

        public void Dispose() {
            for (int index = 0; index < forward.Length; ++index) forward[index] = null;
        }
    }

    private class SkipListEnumerator : IEnumerator {
        private SkipList<TKey> list;
        private Node current;
        private long version;
        private bool moveResult = true;

        public SkipListEnumerator(SkipList<TKey> list) {
            this.list = list;
            version = list.version;
            // Starts on the header, before the first key, so the first MoveNext moves onto the
            // first element.
            current = list.header;
        }

        public TKey Key {
            get {
                if (version != list.version)
                    throw new InvalidOperationException("SkipListEnumerator is no longer valid. The SkipList has been modified since the creation of this enumerator.");

                if (ReferenceEquals(current, list.header))
                    throw new InvalidOperationException("An attempt was made to access a SkipListEnumerator that is positioned before the first element of a SkipList or after the last element.");

                return current.Key;
            }
        }

        public object Current => Key;

        public bool MoveNext() {
            if (version != list.version) throw new InvalidOperationException("SkipListEnumerator is no longer valid. The SkipList has been modified since the creation of this enumerator.");
            if (moveResult) {
                current = current.forward[0];
                // Reaching the header again marks the end, and moveResult stays false so further
                // calls keep returning false.
                if (ReferenceEquals(current, list.header)) moveResult = false;
            }
            return moveResult;
        }

        public void Reset() {
            if (version != list.version)
                throw new InvalidOperationException(
                    "SkipListEnumerator is no longer valid. The SkipList has been modified since the creation of this enumerator.");

            current = list.header;
            moveResult = true;
        }
    }

    public TKey Head {
        get {
            // header.forward[0] is never null after Initialize; on an empty list it points to the
            // header, whose Key was never set, so the result is default either way.
            if (header.forward[0] != null) return header.forward[0].Key;
            return default(TKey);
        }
    }

    private const int MaxLevel = 32;
    private const double Probability = 0.5;
    private int listLevel, count;
    private Node header = new Node(MaxLevel);
    private Random random = new Random();
    private long version;

    public SkipList() {
        Initialize();
    }

    ~SkipList() {
        Clear();
    }

    private void Initialize() {
        listLevel = 1;
        count = 0;

        // Pointing every header link at the header itself makes each level an empty circular list.
        for (int index = 0; index < MaxLevel; ++index) header.forward[index] = header;
    }

    private int GetNewLevel() {
        int level = 1;

        while (random.NextDouble() < Probability && level < MaxLevel && level <= listLevel) ++level;

        return level;
    }

    private bool Search(TKey key) {
        Node curr;
        Node[] update = new Node[MaxLevel];
        return Search(key, out curr, update);
    }

    private bool Search(TKey key, out Node curr) {
        Node[] update = new Node[MaxLevel];
        return Search(key, out curr, update);
    }

    private bool Search(TKey key, Node[] update) {
        Node curr;
        return Search(key, out curr, update);
    }

    private bool Search(TKey key, out Node curr, Node[] update) {
        if (key == null) throw new ArgumentNullException("An attempt was made to pass a null key to a SkipList");

        return SearchWithComparable(key, out curr, update);
    }

    private bool SearchWithComparable(TKey key, out Node curr, Node[] update) {
        if (key == null) throw new ArgumentException("The SkipList was set to use the IComparable interface and an attempt was made to add a key that does not support this interface.");

        bool found = false;
        curr = header;

        for (int index = listLevel - 1; index >= 0; --index) {
            IComparable<TKey> value = curr.forward[index].Key;
            // The header test comes first, so the header's unset Key is never compared.
            while (curr.forward[index] != header && value.CompareTo(key) < 0) {
                curr = curr.forward[index];
                value = curr.forward[index].Key;
            }
            // update[index] is the last node with a key below the search key on this level, which
            // is where a new node would be linked in.
            update[index] = curr;
        }

        curr = curr.forward[0];
        IComparable<TKey> currValue = curr.Key;
        // After the walk, the level-0 successor is the first key not below the search key, so
        // equality there decides found.
        if (curr != header && currValue.CompareTo(key) == 0)
            found = true;

        return found;
    }

    private void Insert(TKey key, Node[] update) {
        int level = GetNewLevel();

        if (level > listLevel) {
            // Levels above the old height were not filled by the search, so the header becomes
            // their predecessor.
            for (int index = listLevel; index < level; ++index)
                update[index] = header;
            listLevel = level;
        }

        Node node = new Node(level, key);
        for (int index = 0; index < level; ++index) {
            // Splices the node in after each recorded predecessor, bottom level first.
            node.forward[index] = update[index].forward[index];
            update[index].forward[index] = node;
        }

        ++count;
        ++version;
    }

    public void Add(TKey key) {
        Node[] update = new Node[MaxLevel];

        if (Search(key, update))
            throw new ArgumentException("An attempt was made to add an element in which the key of the element already exists in the SkipList.");

        Insert(key, update);
    }

    public void Clear() {
        Node curr = header.forward[0];
        while (curr != header) {
            Node node = curr;
            curr = curr.forward[0];
            node.Dispose();
        }

        Initialize();
        version++;
    }

    public bool Contains(TKey key) {
        return Search(key);
    }

    public IEnumerator GetEnumerator() {
        return new SkipListEnumerator(this);
    }

    public bool Remove(TKey key) {
        Node[] update = new Node[MaxLevel];
        Node curr;

        if (Search(key, out curr, update)) {
            // Unlinks from the bottom up and stops at the first level where the predecessor no
            // longer points to the node, since the node's height ends there.
            for (int index = 0; index < listLevel && update[index].forward[index] == curr; ++index) update[index].forward[index] = curr.forward[index];

            curr.Dispose();

            while (listLevel > 1 && header.forward[listLevel - 1] == header) --listLevel;
            --count;
            ++version;
            return true;
        }

        return false;
    }

    public bool IsFixedSize => false;
    public bool IsReadOnly => false;

    /// <summary>
    /// Builds a fresh ArrayList snapshot of the keys in ascending order on each access.
    /// </summary>
    public ICollection Keys {
        get {
            Node curr = header.forward[0];
            ArrayList nodes = new ArrayList();
            while (curr != header) {
                nodes.Add(curr.Key);
                curr = curr.forward[0];
            }
            return nodes;
        }
    }

    public void CopyTo(Array array, int index) {
        if (array == null)
            throw new ArgumentNullException(
                "An attempt was made to pass a null array to the CopyTo method of a SkipList.");

        if (index < 0)
            throw new ArgumentException(
                "An attempt was made to pass an out of range index to the CopyTo method of a SkipList.");

        if (index >= array.Length)
            throw new ArgumentException(
                "An attempt was made to pass an out of range index to the CopyTo method of a SkipList.");

        // The array must have room for Count items from index onward.
        if ((array.Length - index) < Count)
            throw new ArgumentException(
                "An attempt was made to pass an out of range index to the CopyTo method of a SkipList.");

        Node curr = header.forward[0];
        while (curr != header) {
            array.SetValue(curr.Key, index);
            curr = curr.forward[0];
            ++index;
        }
    }

    public int Count => count;
    public bool IsSynchronized => false;
    public object SyncRoot => this;
}

/// <summary>
/// Holds a head Node; each Node stores a key, value, count, and lower and higher links.
/// </summary>
public class SortedLinkedList<T, C> {
    private Node head;

    public class Node {
        private T key;
        private C value;
        private int count;
        private Node lower;
        private Node higher;
    }

    public void Add() {

    }
}

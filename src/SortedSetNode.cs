/*
 * Binary tree node holding one comparable value, with left and right child links null at creation.
 */
using System;

public class SortedSetNode<T> where T : IComparable<T> {
    public T obj;
    public SortedSetNode<T> left;
    public SortedSetNode<T> right;

    public SortedSetNode(T obj) {
        this.obj = obj;
        left = null;
        right = null;
    }
}

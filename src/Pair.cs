/*
 * Holds two values of one type and counts how many have been set, so Add fills one, then two, and
 * ignores any later call.
 */
using System;

[Serializable]
public class Pair<T> {
    public T one;
    public T two;
    private byte state;

    public Pair(T one, T two) {
        this.one = one;
        this.two = two;
        state = 2;
    }
    public Pair() {
        this.one = default(T);
        this.two = default(T);
        state = 0;
    }

    public void Add(T obj) {
        if(state == 0) {
            one = obj;
            state++;
            return;
        }
        if(state == 1) {
            two = obj;
            state++;
        }
    }

    public bool Contains2() => state == 2;
}

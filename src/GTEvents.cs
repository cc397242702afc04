/*
 * Declares serializable subclasses of UnityEvent, one per argument signature (none, bool, Object,
 * int, Sprite, int plus Sprite, float, string), so events of these types can be serialized and
 * wired in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable] public class SimpleEvent : UnityEvent { }

[System.Serializable] public class BoolEvent : UnityEvent<bool> { }
[System.Serializable] public class ObjectEvent : UnityEvent<Object> { }
[System.Serializable] public class IntEvent : UnityEvent<int> { }
[System.Serializable] public class SpriteEvent : UnityEvent<Sprite> { }
[System.Serializable] public class IntSpriteEvent : UnityEvent<int, Sprite> { }
[System.Serializable] public class FloatEvent : UnityEvent<float> { }
[System.Serializable] public class StringEvent : UnityEvent<string> { }

/*
 * Serializable UnityEvent subclasses taking no arguments, one bool, and two ints.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventCommon : UnityEvent
{
}

[Serializable]
public class UnityEventBool : UnityEvent<bool>
{
}

[Serializable]
public class UnityEventIntInt : UnityEvent<int, int>
{
}

using UnityEngine;

/// <summary>
/// A prototype for the callback notification function.
/// </summary>

public delegate void Callback();
/// <summary>
/// Single-argument form of Callback; listeners receive one value of type T.
/// </summary>
public delegate void Callback<T> (T arg1);

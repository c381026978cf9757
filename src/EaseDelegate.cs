/*
 * Easing function signature over four doubles t, b, c, d, returning a double.
 */
using UnityEngine;

public delegate double EaseDelegate(double t, double b, double c, double d);

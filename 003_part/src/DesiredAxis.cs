/*
 * Serializable enum choosing one of X, Y or Z, valued 0 to 2.
 */
using System;

[Serializable]
public enum DesiredAxis {
    X,
    Y,
    Z,
}

/*
 * Serializable enum naming three mouse axis choices, numbered 0 to 2.
 */
using System;

[Serializable]
public enum Axes {
    MouseXandY,
    MouseX,
    MouseY,
}

/*
 * Serializable enum with MouseXAndY 0, MouseX 1 and MouseY 2.
 */
using System;

[Serializable]
public enum RotationAxes {
    MouseXAndY,
    MouseX,
    MouseY,
}

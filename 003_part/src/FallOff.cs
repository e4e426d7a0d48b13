/*
 * Serializable enum of three falloff shapes: Gauss 0, Linear 1, Needle 2.
 */
using System;

#pragma warning disable 0109

[Serializable]
public enum FallOff
{
    Gauss,
    Linear,
    Needle,
}

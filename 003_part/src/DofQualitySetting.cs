/*
 * Serializable enum starting at 1, so BackgroundAndForeground equals 2.
 */
using System;

#pragma warning disable 0109

[Serializable]
public enum DofQualitySetting {
    OnlyBackground = 1,
    BackgroundAndForeground,
}

/*
 * Serializable enum starting at 2, giving High 2, Medium 3, Low 4.
 */
using System;

#pragma warning disable 0109

[Serializable]
public enum DofResolution {
    High = 2,
    Medium,
    Low,
}

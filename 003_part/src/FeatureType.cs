/*
 * Serializable enum with Mountains 0, Hills 1 and Plateaus 2.
 */
using System;

[Serializable]
public enum FeatureType {
    Mountains,
    Hills,
    Plateaus,
}

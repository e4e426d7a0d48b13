/*
 * Serializable enum of steady and transitional states, ENABLED 0 to DISABLING 3.
 */
using System;

[Serializable]
public enum ObjectState {
    ENABLED,
    DISABLED,
    ENABLING,
    DISABLING,
}

/*
 * Serializable enum of four jump modes, None 0 through PermaLocked 3.
 */
using System;

[Serializable]
public enum FPSMovementTransferOnJump {
    None,
    InitTransfer,
    PermaTransfer,
    PermaLocked,
}
